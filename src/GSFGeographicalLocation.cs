/// <summary>
/// Adds a location name to a GSFAssetContainer for the GSF protocol. The base container's members
/// are written and read first, then the name string.
/// </summary>
public class GSFGeographicalLocation : GSFAssetContainer
{
	public string locationName;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(locationName);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		locationName = input.ReadString();
	}

}

/// <summary>
/// Describes a building for the GSF protocol as a GSFRuleContainer plus a position, dimensions, a
/// spawnPoint string and a zone identifier.
/// </summary>
public class GSFBuilding : GSFRuleContainer
{
	public GSFPosition position;
	public GSFDimensions dimensions;
	public string spawnPoint;
	public GSFOID zoneID;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		// This order must match DeserializeMembers: position, dimensions, spawnPoint, zoneID,
		// after the base class members.
		output.Write(position);
		output.Write(dimensions);
		output.Write(spawnPoint);
		output.Write(zoneID);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		position = (GSFPosition)input.ReadObject(typeof(GSFPosition));
		dimensions = (GSFDimensions)input.ReadObject(typeof(GSFDimensions));
		spawnPoint = input.ReadString();
		zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}

}

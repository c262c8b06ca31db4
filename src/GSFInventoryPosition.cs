/// <summary>
/// Carries an object position and a rotation string for the GSF protocol. Base members go first,
/// then objectPosition, then rotation, read back in that same order.
/// </summary>
public class GSFInventoryPosition : GSFTransportObject
{
	public GSFObjectPosition objectPosition;
	/// <summary>
	/// Kept as a string; nothing here parses it into numbers.
	/// </summary>
	public string rotation;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(objectPosition);
		output.Write(rotation);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		objectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
		rotation = input.ReadString();
	}

}

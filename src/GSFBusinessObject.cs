/// <summary>
/// A server record: its object id goes first on the wire, before the members of the record type.
/// </summary>
public class GSFBusinessObject : GSFTransportObject
{
	public GSFOID oid;

	public GSFBusinessObject()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(oid);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		oid = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

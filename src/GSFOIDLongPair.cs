/// <summary>
/// An object id with a count, as GSFGetRuleCountListSvc answers per item.
/// </summary>
public class GSFOIDLongPair : GSFTransportObject
{
	public GSFOID a;
	public long? b;

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(a);
		output.Write(b);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		a = (GSFOID)input.ReadObject(typeof(GSFOID));
		b = (long?)input.ReadObject(typeof(long?));
	}
}

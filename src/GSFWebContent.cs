/// <summary>
/// Extends GSFAssetContainer with ptag and section strings, written after the base members as ptag
/// then section and read back in that order.
/// </summary>
public class GSFWebContent : GSFAssetContainer 
{
	public string ptag;
	public string section;

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(ptag);
		output.Write(section);
	}

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		ptag = input.ReadString();
		section = input.ReadString();
	}
}

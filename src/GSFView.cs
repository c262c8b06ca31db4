/// <summary>
/// Adds a ptag string to GSFAssetContainer, written and read after the base members in matching
/// order.
/// </summary>
public class GSFView : GSFAssetContainer 
{
	public string ptag;

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(ptag);
	}

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		ptag = input.ReadString();
	}
}

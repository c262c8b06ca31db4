/// <summary>
/// Carries one word string on top of MelsaVoObject, written and read after the base members in the
/// same order.
/// </summary>
public class GSFWhiteWord : MelsaVoObject 
{
	public string word;

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(word);
	}

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		word = input.ReadString();
	}
}

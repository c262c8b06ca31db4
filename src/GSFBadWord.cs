/// <summary>
/// Wraps a single word string on top of the base MelsaVoObject members, and both methods write and
/// read it in the same order.
/// </summary>
public class GSFBadWord : MelsaVoObject {
    public string word;
    public GSFBadWord() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(word);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        word = input.ReadString();
    }
}

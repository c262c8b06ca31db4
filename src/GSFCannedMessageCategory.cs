/// <summary>
/// An asset container for a canned message category that adds one string, ptags, which is
/// serialized after the base members.
/// </summary>
public class GSFCannedMessageCategory : GSFAssetContainer {
    public string ptags;
    public GSFCannedMessageCategory() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(ptags);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        ptags = input.ReadString();
    }
}

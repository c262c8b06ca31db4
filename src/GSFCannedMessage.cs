/// <summary>
/// A canned message asset container that adds a reference to its GSFCannedMessageCategory. The
/// reference is written after the base members and read back as an object of that type.
/// </summary>
public class GSFCannedMessage : GSFAssetContainer {
    public GSFCannedMessageCategory cannedMessageCategory;
    public GSFCannedMessage() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(cannedMessageCategory);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        cannedMessageCategory = (GSFCannedMessageCategory)input.ReadObject(typeof(GSFCannedMessageCategory));
    }
}

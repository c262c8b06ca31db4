/// <summary>
/// Wraps a nullable chat channel enum value.
/// </summary>
public class GSFChatChannelType : MelsaVoObject {
    public System.Nullable<GSFChatChannelType.GSFValue> v;
    public GSFChatChannelType() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(v, typeof(GSFChatChannelType.GSFValue));
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        // The wire value is stored as read, null included, so values outside PRIVATE,
        // PRIVATE_GROUP and LOCAL are still stored.
        v = (System.Nullable<GSFChatChannelType.GSFValue>)input.ReadEnum(typeof(GSFChatChannelType.GSFValue));
    }
    public enum GSFValue : int {
        PRIVATE = 0,
        PRIVATE_GROUP = 1,
        LOCAL = 2,
    }
}

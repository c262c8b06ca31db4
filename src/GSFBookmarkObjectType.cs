/// <summary>
/// Wraps a nullable enum value; VILLAGE is currently the only defined member.
/// </summary>
public class GSFBookmarkObjectType : GSFTransportObject {
    public System.Nullable<GSFBookmarkObjectType.GSFValue> v;
    public GSFBookmarkObjectType() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(v, typeof(GSFBookmarkObjectType.GSFValue));
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        // The enum is stored as read, null included, so any value the server sends is stored even
        // if it is not defined in GSFValue.
        v = (System.Nullable<GSFBookmarkObjectType.GSFValue>)input.ReadEnum(typeof(GSFBookmarkObjectType.GSFValue));
    }
    public enum GSFValue : int {
        VILLAGE = 0,
    }
}

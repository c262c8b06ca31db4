/// <summary>
/// Pairs a craftable item id with an optional ordinal for transport.
/// </summary>
public class GSFBraceletCraftableObject : GSFTransportObject {
    public GSFOID craftableItemID;
    public System.Nullable<int> ordinal;
    public GSFBraceletCraftableObject() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(craftableItemID);
        output.Write(ordinal);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        craftableItemID = (GSFOID)input.ReadObject(typeof(GSFOID));
        // ordinal is read as an object typed Nullable<int>, so unlike a plain ReadInt field it can
        // hold null.
        ordinal = (System.Nullable<int>)input.ReadObject(typeof(System.Nullable<int>));
    }
}

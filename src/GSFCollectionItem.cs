/// <summary>
/// Links a GSFItem to a collection by id. The item is written as a whole GSFItem object after the
/// collection id and read back with ReadObject typed to GSFItem.
/// </summary>
public class GSFCollectionItem : MelsaVoObject {
    public GSFOID collectionId;
    public GSFItem item;
    public GSFCollectionItem() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(collectionId);
        output.Write(item);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        collectionId = (GSFOID)input.ReadObject(typeof(GSFOID));
        item = (GSFItem)input.ReadObject(typeof(GSFItem));
    }
}

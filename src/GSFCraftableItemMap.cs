/// <summary>
/// Serializable pairing of an ID and a GSFItem on top of MelsaVoObject; the ID is written and read
/// before the item, both after the base members.
/// </summary>
public class GSFCraftableItemMap : MelsaVoObject
{
    public GSFOID craftableItemId;
    public GSFItem item;

    public GSFCraftableItemMap (): base()
    {
    }

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (craftableItemId);
        output.Write (item);
    }

    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        craftableItemId = (GSFOID)input.ReadObject (typeof (GSFOID));
        item = (GSFItem)input.ReadObject (typeof (GSFItem));
    }
}

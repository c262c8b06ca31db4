
/// <summary>
/// Extends the player inventory object with an item, a collection identifier and a quantity,
/// serialized after the inherited members in that order.
/// </summary>
public class GSFPlayerCollectionObject : GSFPlayerInventoryObject
{
    public GSFItem item;
    public GSFOID collectionID;
    /// <summary>
    /// Plain int read with ReadInt; no bounds are enforced here.
    /// </summary>
    public int quantity;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (item);
        output.Write (collectionID);
        output.Write (quantity);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        item = (GSFItem)input.ReadObject (typeof(GSFItem));
        collectionID = (GSFOID)input.ReadObject (typeof(GSFOID));
        quantity = input.ReadInt ();
    }
}

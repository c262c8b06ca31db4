/// <summary>
/// Serializable record built on GSFRuleContainer holding a resulting item, a list of item maps, a
/// type ID and an optional difficulty level, written after the base members and read back in the
/// same order.
/// </summary>
public class GSFCraftableItem : GSFRuleContainer
{
    public GSFItem resultingItem;
    public System.Collections.Generic.List<GSFCraftableItemMap> craftableItemMaps;
    public GSFOID craftableTypeID;

    public System.Nullable<int> difficultyLevel;

    public GSFCraftableItem () : base()
    {
    }

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (resultingItem);
        output.Write (craftableItemMaps);
        output.Write (craftableTypeID);
        output.Write (difficultyLevel);
    }

    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        resultingItem = (GSFItem)input.ReadObject (typeof (GSFItem));
        craftableItemMaps = input.ReadObjectList<GSFCraftableItemMap> ();
        craftableTypeID = (GSFOID)input.ReadObject (typeof (GSFOID));
        // The cast to int? lets a null from ReadObject stand as no level, where unboxing null to a
        // plain int would throw.
        difficultyLevel = (System.Nullable<int>)input.ReadObject (typeof (System.Nullable<int>));
    }
}

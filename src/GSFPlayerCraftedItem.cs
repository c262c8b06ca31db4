
/// <summary>
/// Pairs a player identifier with a craftable item, serialized after the base members as the
/// identifier followed by the nested craftable item object.
/// </summary>
public class GSFPlayerCraftedItem : MelsaVoObject
{
    public GSFOID playerId;
    public GSFCraftableItem craftableItem;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (playerId);
        output.Write (craftableItem);
    }
    /// <summary>
    /// Reads playerId before craftableItem to match the write order.
    /// </summary>
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        playerId = (GSFOID)input.ReadObject (typeof(GSFOID));
        craftableItem = (GSFCraftableItem)input.ReadObject (typeof(GSFCraftableItem));
    }
}

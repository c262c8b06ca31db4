/// <summary>
/// Batch form of crafting by ID: the request sends a list of object IDs, and the response returns a
/// list of player items together with three lists of IDs. Every field is a list written by one
/// Write call and read back with ReadObjectList of the matching element type. Each message
/// serializes base members first, and reading mirrors the write order.
/// </summary>
public class GSFCraftItemsByCraftableItemIdsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public System.Collections.Generic.List<GSFOID> craftedItemIDs;
        public GSFRequest (System.Collections.Generic.List<GSFOID> craftedItemIDs) : base ()
        {
            this.craftedItemIDs = craftedItemIDs;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (craftedItemIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            craftedItemIDs = input.ReadObjectList<GSFOID> ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public System.Collections.Generic.List<GSFPlayerItem> craftedItems;
        public System.Collections.Generic.List<GSFOID> playerItems;
        public System.Collections.Generic.List<GSFOID> invalidCraftedItemIDs;
        public System.Collections.Generic.List<GSFOID> outOfStockCraftedItemIDs;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            // Order is craftedItems, playerItems, invalidCraftedItemIDs, outOfStockCraftedItemIDs;
            // the last three are all GSFOID lists, so a mismatch with DeserializeMembers would
            // read without error and put the IDs in the wrong lists.
            output.Write (craftedItems);
            output.Write (playerItems);
            output.Write (invalidCraftedItemIDs);
            output.Write (outOfStockCraftedItemIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            craftedItems = input.ReadObjectList<GSFPlayerItem> ();
            playerItems = input.ReadObjectList<GSFOID> ();
            invalidCraftedItemIDs = input.ReadObjectList<GSFOID> ();
            outOfStockCraftedItemIDs = input.ReadObjectList<GSFOID> ();
        }
    }
    public GSFCraftItemsByCraftableItemIdsSvc() {
    }
}

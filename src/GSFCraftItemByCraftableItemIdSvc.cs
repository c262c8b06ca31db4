/// <summary>
/// Request and response messages for crafting by a single ID: the request sends one object ID and
/// the response returns a player item and a list of object IDs. Both messages chain to the base
/// serialization before their own fields, and each Deserialize method mirrors the write order of
/// its Serialize partner.
/// </summary>
public class GSFCraftItemByCraftableItemIdSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID craftedItemID;
        public GSFRequest (GSFOID craftedItemID) : base ()
        {
            this.craftedItemID = craftedItemID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (craftedItemID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            craftedItemID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerItem craftedItem;
        public System.Collections.Generic.List<GSFOID> playerItems;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (craftedItem);
            output.Write (playerItems);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            craftedItem = (GSFPlayerItem)input.ReadObject (typeof (GSFPlayerItem));
            // Read as a list of GSFOID, matching the List<GSFOID> written in SerializeMembers, so
            // this field holds IDs rather than item objects.
            playerItems = input.ReadObjectList<GSFOID> ();
        }
    }
    public GSFCraftItemByCraftableItemIdSvc() {
    }
}

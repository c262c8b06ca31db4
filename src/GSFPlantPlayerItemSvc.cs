
/// <summary>
/// Defines the messages for planting a player item: the request sends one inventory identifier, and
/// the response returns a planted flag together with a GSFPlayerItem. Each message writes base
/// members before its own fields, and deserialization reads them back in the same order.
/// </summary>
public class GSFPlantPlayerItemSvc : GSFClientService
{
    public GSFPlantPlayerItemSvc ()
    {
    }
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID inventoryID;
        public GSFRequest (GSFOID inventoryID)
        {
            this.inventoryID = inventoryID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (inventoryID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            inventoryID = (GSFOID)input.ReadObject (typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Written before playerItem, so the response stream holds the bool first and then the item
        /// object.
        /// </summary>
        public bool isPlanted;
        public GSFPlayerItem playerItem;
        public GSFResponse ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (isPlanted);
            output.Write (playerItem);
        }
        /// <summary>
        /// Reads isPlanted and then playerItem, mirroring SerializeMembers; swapping them would
        /// read the item bytes as a bool.
        /// </summary>
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            isPlanted = input.ReadBool ();
            playerItem = (GSFPlayerItem)input.ReadObject (typeof(GSFPlayerItem));
        }
    }
}

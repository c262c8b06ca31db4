
/// <summary>
/// Defines the request and response messages for placing an item into a village. The request sends
/// village and item identifiers, a GSFPosition and a rotation string, and the response returns one
/// identifier for the placed village item. Both messages serialize their base members first and
/// then their own fields in a fixed order that the paired Deserialize method reads back
/// identically.
/// </summary>
public class GSFPlaceVillageItemSvc : GSFClientService
{
    public GSFPlaceVillageItemSvc ()
    {
    }
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID villageID;
        public GSFOID itemID;
        /// <summary>
        /// Typed as GSFPosition, whereas the maze and yard placement requests in this set send a
        /// GSFObjectPosition.
        /// </summary>
        public GSFPosition position;
        public string rotation;
        public GSFRequest (GSFOID villageID,
                           GSFOID itemID,
                           GSFPosition position,
                           string rotation)
        {
            this.villageID = villageID;
            this.itemID = itemID;
            this.position = position;
            this.rotation = rotation;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (villageID);
            output.Write (itemID);
            output.Write (position);
            output.Write (rotation);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            // Reads villageID, itemID, position, rotation in the same order SerializeMembers
            // writes them; any mismatch misaligns every value after it.
            base.DeserializeMembers (protocol, input);
            villageID = (GSFOID)input.ReadObject (typeof(GSFOID));
            itemID = (GSFOID)input.ReadObject (typeof(GSFOID));
            position = (GSFPosition)input.ReadObject (typeof(GSFPosition));
            rotation = input.ReadString ();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse
    {
        /// <summary>
        /// Taken from the stream on deserialization; the client does not compute it.
        /// </summary>
        public GSFOID villageItemID;
        public GSFResponse ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (villageItemID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            villageItemID = (GSFOID)input.ReadObject (typeof(GSFOID));
        }
    }
}

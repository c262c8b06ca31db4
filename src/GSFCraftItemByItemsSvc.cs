/// <summary>
/// Messages for a call that sends a list of object IDs and gets back a single player item. The
/// request's list is written whole by one Write call and rebuilt by ReadObjectList, and each
/// message handles base members before its own.
/// </summary>
public class GSFCraftItemByItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public System.Collections.Generic.List<GSFOID> itemIDs;
        public GSFRequest (System.Collections.Generic.List<GSFOID> itemIDs) : base ()
        {
            // Keeps the caller's list by reference, so changes made to it before serialization
            // show up in the written message.
            this.itemIDs = itemIDs;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (itemIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            itemIDs = input.ReadObjectList<GSFOID> ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerItem playerItem;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerItem);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerItem = (GSFPlayerItem)input.ReadObject (typeof (GSFPlayerItem));
        }
    }
    public GSFCraftItemByItemsSvc() {
    }
}

/// <summary>
/// Messages for a call whose request has no fields of its own and inherits the base serialization
/// unchanged, and whose response returns one crafted player item plus two lists of object IDs.
/// </summary>
public class GSFCraftBraceletSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {

        public GSFRequest () : base ()
        {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerItem braceletCraftedItem;
        public System.Collections.Generic.List<GSFOID> invalidCraftedItemIDs;
        public System.Collections.Generic.List<GSFOID> deletedCraftedItemIDs;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            // The fields go out as item, invalid IDs, deleted IDs; the two lists share a type, so
            // swapping them on one side only would not fail but would silently exchange their
            // contents.
            base.SerializeMembers (protocol, output);
            output.Write (braceletCraftedItem);
            output.Write (invalidCraftedItemIDs);
            output.Write (deletedCraftedItemIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            braceletCraftedItem = (GSFPlayerItem)input.ReadObject (typeof (GSFPlayerItem));
            invalidCraftedItemIDs = input.ReadObjectList<GSFOID> ();
            deletedCraftedItemIDs = input.ReadObjectList<GSFOID> ();
        }
    }
    public GSFCraftBraceletSvc() {
    }
}

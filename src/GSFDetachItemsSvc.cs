/// <summary>
/// Messages for a call whose request sends a parent ID and a list of child item IDs and whose
/// response adds no fields. The request writes base members, then parentID, then the list, and
/// reads them back in that order.
/// </summary>
public class GSFDetachItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID parentID;
        public System.Collections.Generic.List<GSFOID> childItems;
        public GSFRequest (GSFOID parentID, System.Collections.Generic.List<GSFOID> childItems) : base ()
        {
            this.parentID = parentID;
            this.childItems = childItems;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (parentID);
            output.Write (childItems);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            parentID = (GSFOID)input.ReadObject (typeof (GSFOID));
            // The child list comes back through ReadObjectList<GSFOID>, the reader paired with the
            // single list Write.
            childItems = input.ReadObjectList<GSFOID> ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse () : base ()
        {
        }
    }
    public GSFDetachItemsSvc() {
    }
}

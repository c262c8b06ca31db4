/// <summary>
/// Defines the wire messages for a service call: the request carries one inventory object ID and
/// the response carries one boolean. Each message writes its base class's members first and then
/// its own field, and reads them back in that same order, so the two sides of each message must
/// stay in step.
/// </summary>
public class GSFConsumeInventoryItemSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID inventoryID;
        public GSFRequest (GSFOID inventoryID) : base ()
        {
            this.inventoryID = inventoryID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            // Written after the base members; DeserializeMembers reads it at the same point with
            // ReadObject and a GSFOID cast.
            output.Write (inventoryID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            inventoryID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public bool isConsumed;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (isConsumed);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            isConsumed = input.ReadBool ();
        }
    }
    public GSFConsumeInventoryItemSvc() {
    }
}

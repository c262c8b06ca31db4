/// <summary>
/// Messages for a call whose request sends a container ID and a list of inventory IDs and whose
/// response has no fields beyond the base response. The request writes base members, then the ID,
/// then the list, and reads them back in that order.
/// </summary>
public class GSFDecorateUserStoreSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerContainerID;
        public System.Collections.Generic.List<GSFOID> inventoryIDs;
        public GSFRequest (GSFOID playerContainerID, System.Collections.Generic.List<GSFOID> inventoryIDs) : base ()
        {
            this.playerContainerID = playerContainerID;
            // The list is kept by reference, so it is serialized as it stands when
            // SerializeMembers runs.
            this.inventoryIDs = inventoryIDs;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerContainerID);
            output.Write (inventoryIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerContainerID = (GSFOID)input.ReadObject (typeof (GSFOID));
            inventoryIDs = input.ReadObjectList<GSFOID> ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {

        public GSFResponse () : base ()
        {
        }
    }
    public GSFDecorateUserStoreSvc() {
    }
}

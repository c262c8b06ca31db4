/// <summary>
/// Messages for a call whose request sends two ID lists with one avatar ID between them and whose
/// response returns a single updated flag. Each message writes base members before its own fields,
/// and the Deserialize methods read the same fields in the same order.
/// </summary>
public class GSFDressAvatarItemsSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public System.Collections.Generic.List<GSFOID> inventoryIDs;
        public GSFOID playerAvatarID;
        public System.Collections.Generic.List<GSFOID> slotIDs;
        /// <summary>
        /// Both lists are kept by reference exactly as passed, and the avatar ID sits between them
        /// in the field order.
        /// </summary>
        public GSFRequest (System.Collections.Generic.List<GSFOID> inventoryIDs, GSFOID playerAvatarID, System.Collections.Generic.List<GSFOID> slotIDs) : base ()
        {
            this.inventoryIDs = inventoryIDs;
            this.playerAvatarID = playerAvatarID;
            this.slotIDs = slotIDs;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (inventoryIDs);
            output.Write (playerAvatarID);
            // inventoryIDs and slotIDs are both GSFOID lists separated by the avatar ID, so
            // reading must follow the list, ID, list order exactly; swapping the lists on one side
            // only would exchange their contents without error.
            output.Write (slotIDs);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            inventoryIDs = input.ReadObjectList<GSFOID> ();
            playerAvatarID = (GSFOID)input.ReadObject (typeof (GSFOID));
            slotIDs = input.ReadObjectList<GSFOID> ();
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public bool isUpdated;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (isUpdated);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            isUpdated = input.ReadBool ();
        }
    }
    public GSFDressAvatarItemsSvc() {
    }
}

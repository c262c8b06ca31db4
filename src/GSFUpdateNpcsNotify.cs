/*
 * Client notification of NPC_MOVEMENT type that carries a zone id and a list of GSFSyncNPC
 * entries. Both constructors set the header type after passing the request to the base. The
 * request writes zoneID and then the list, and reads them back in that order.
 */
using System.Collections.Generic;

public class GSFUpdateNpcsNotify : GSFClientNotify
{
    public GSFUpdateNpcsNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.NPC_MOVEMENT;
    }
	
    public GSFUpdateNpcsNotify(GSFOID zoneID, List<GSFSyncNPC> npcs) : base(new GSFRequest(zoneID, npcs))
    {
        Header.msgType = (int)NotifyType.NPC_MOVEMENT;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID zoneID;
        public List<GSFSyncNPC> npcs;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID zoneID, List<GSFSyncNPC> npcs)
        {
            this.zoneID = zoneID;
            // The caller's list is kept by reference, so any later changes the caller makes to it
            // are seen by this request.
            this.npcs = npcs;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(zoneID);
            output.Write(npcs);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
            npcs = input.ReadObjectList<GSFSyncNPC>();
        }
    }
}

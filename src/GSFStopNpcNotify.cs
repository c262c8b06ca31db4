/// <summary>
/// Client notification of NPC_STOP type that carries npcID then vid. They are written after the
/// base members and read back in that order. Its layout of two ids in a row resembles the pause and
/// resume messages, but the second id is vid here, and the header type set in both constructors
/// tells it apart.
/// </summary>
public class GSFStopNpcNotify : GSFClientNotify
{
    public GSFStopNpcNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.NPC_STOP;
    }
	
    public GSFStopNpcNotify(GSFOID npcID, GSFOID vid) : base(new GSFRequest(npcID, vid))
    {
        Header.msgType = (int)NotifyType.NPC_STOP;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID npcID;
        public GSFOID vid;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID npcID, GSFOID vid)
        {
            this.npcID = npcID;
            this.vid = vid;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(npcID);
            output.Write(vid);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
            vid = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}

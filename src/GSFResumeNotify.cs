/// <summary>
/// Client notification of SERVICE_RESUME type that carries npcID then pauserID. They are written
/// after the base members and read back in that order. Its payload layout matches GSFPauseNotify
/// exactly, so only the header type set in the two constructors tells the two messages apart.
/// </summary>
public class GSFResumeNotify : GSFClientNotify
{
    public GSFResumeNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.SERVICE_RESUME;
    }
	
    public GSFResumeNotify(GSFOID npcID, GSFOID pauserID) : base(new GSFRequest(npcID, pauserID))
    {
        Header.msgType = (int)NotifyType.SERVICE_RESUME;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID npcID;
        public GSFOID pauserID;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID npcID, GSFOID pauserID)
        {
            this.npcID = npcID;
            this.pauserID = pauserID;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(npcID);
            output.Write(pauserID);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
            pauserID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}

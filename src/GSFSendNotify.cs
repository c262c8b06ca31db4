/// <summary>
/// Client notification of SEND_NOTIFY type whose whole payload is one id, nid. It is written after
/// the base members and read back as a GSFOID. Both constructors set the header type after passing
/// the request to the base, and the parameterless one leaves nid at its default.
/// </summary>
public class GSFSendNotify : GSFClientNotify
{
    public GSFSendNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.SEND_NOTIFY;
    }
	
    public GSFSendNotify(GSFOID nid) : base(new GSFRequest(nid))
    {
        Header.msgType = (int)NotifyType.SEND_NOTIFY;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID nid;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID nid)
        {
            this.nid = nid;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(nid);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            nid = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}

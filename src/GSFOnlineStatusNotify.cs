/// <summary>
/// Client notification of ONLINE type that carries a player id and an integer status. The nested
/// request writes pid then status after the base members and reads them back in that order. Both
/// constructors set the header's message type after passing the request to the base.
/// </summary>
public class GSFOnlineStatusNotify : GSFClientNotify
{
    public GSFOnlineStatusNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.ONLINE;
    }
	
    public GSFOnlineStatusNotify(GSFOID pid, int status) : base(new GSFRequest(pid, status))
    {
        Header.msgType = (int)NotifyType.ONLINE;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID pid;
        public int status;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID pid, int status)
        {
            this.pid = pid;
            this.status = status;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(pid);
            output.Write(status);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            status = input.ReadInt();
        }
    }
}

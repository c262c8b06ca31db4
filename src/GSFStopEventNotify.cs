/// <summary>
/// Client notification of STOP_VE type whose payload is a single id, oid. It is written after the
/// base members and read back as a GSFOID. Unlike GSFStartEventNotify it carries no ver field, and
/// both constructors set the header type after passing the request to the base.
/// </summary>
public class GSFStopEventNotify : GSFClientNotify
{
    public GSFStopEventNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.STOP_VE;
    }
	
    public GSFStopEventNotify(GSFOID oid) : base(new GSFRequest(oid))
    {
        Header.msgType = (int)NotifyType.STOP_VE;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID oid;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID oid)
        {
            this.oid = oid;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(oid);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            oid = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
}

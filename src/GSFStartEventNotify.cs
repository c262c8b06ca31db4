/// <summary>
/// Client notification of START_VE type that carries an id and an integer ver. They are written in
/// that order after the base members and read back the same way. Both constructors stamp the header
/// type after passing the request to the base, so every instance carries this type.
/// </summary>
public class GSFStartEventNotify : GSFClientNotify
{
    public GSFStartEventNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.START_VE;
    }
	
    public GSFStartEventNotify(GSFOID id, int ver) : base(new GSFRequest(id, ver))
    {
        Header.msgType = (int)NotifyType.START_VE;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID id;
        public int ver;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID id, int ver)
        {
            this.id = id;
            this.ver = ver;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(id);
            output.Write(ver);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            id = (GSFOID)input.ReadObject(typeof(GSFOID));
            ver = input.ReadInt();
        }
    }
}

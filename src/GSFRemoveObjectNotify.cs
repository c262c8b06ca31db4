/// <summary>
/// Client notification of WORLD_OBJECT_DESTROY type that carries five ids and an integer ver. The
/// nested request writes instanceId, templateId, pid, vid, lid and ver after the base members and
/// reads them back in that exact order. All five ids share one type, so reordering them on one side
/// would not fail but would silently swap ids. Both constructors set the header type after passing
/// the request to the base.
/// </summary>
public class GSFRemoveObjectNotify : GSFClientNotify
{
    public GSFRemoveObjectNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.WORLD_OBJECT_DESTROY;
    }
	
    public GSFRemoveObjectNotify(GSFOID instanceId, GSFOID templateId, GSFOID pid, GSFOID vid, GSFOID lid, int ver) : base(new GSFRequest(instanceId, templateId, pid, vid, lid, ver))
    {
        Header.msgType = (int)NotifyType.WORLD_OBJECT_DESTROY;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID instanceId;
        public GSFOID templateId;
        public GSFOID pid;
        public GSFOID vid;
        public GSFOID lid;
        public int ver;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID instanceId, GSFOID templateId, GSFOID pid, GSFOID vid, GSFOID lid, int ver)
        {
            this.instanceId = instanceId;
            this.templateId = templateId;
            this.pid = pid;
            this.vid = vid;
            this.lid = lid;
            this.ver = ver;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(instanceId);
            output.Write(templateId);
            output.Write(pid);
            output.Write(vid);
            output.Write(lid);
            output.Write(ver);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            // Each read returns an object that is cast to GSFOID, and the cast throws if the
            // stream yields a different type at that point.
            instanceId = (GSFOID)input.ReadObject(typeof(GSFOID));
            templateId = (GSFOID)input.ReadObject(typeof(GSFOID));
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            vid = (GSFOID)input.ReadObject(typeof(GSFOID));
            lid = (GSFOID)input.ReadObject(typeof(GSFOID));
            ver = input.ReadInt();
        }
    }
}

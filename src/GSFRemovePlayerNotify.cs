/// <summary>
/// Client notification of PLAYER_MOVEMENT_REMOVE type that carries a player id, a second id, a flag
/// and an integer type. Both constructors set the header type after passing the request to the
/// base. The request writes and reads its four fields in the same order, after the base members.
/// </summary>
public class GSFRemovePlayerNotify : GSFClientNotify
{
    public GSFRemovePlayerNotify() : base(new GSFRequest())
    {
        Header.msgType = (int)NotifyType.PLAYER_MOVEMENT_REMOVE;
    }
	
    public GSFRemovePlayerNotify(GSFOID pid, GSFOID playerVillagerId, bool lcp, int type) : base(new GSFRequest(pid, playerVillagerId, lcp, type))
    {
        Header.msgType = (int)NotifyType.PLAYER_MOVEMENT_REMOVE;
    }
	
    public class GSFRequest : GSFNotifyMsg.GSFRequest
    {
        public GSFOID pid;
        public GSFOID playerVillagerId;
        public bool lcp;
        /// <summary>
        /// This is passed through as a plain integer, and nothing here checks its range before it
        /// is written.
        /// </summary>
        public int type;
		
        public GSFRequest(){}
		
        public GSFRequest(GSFOID pid, GSFOID playerVillagerId, bool lcp, int type)
        {
            this.pid = pid;
            this.playerVillagerId = playerVillagerId;
            this.lcp = lcp;
            this.type = type;
        }
		
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            output.Write(pid);
            output.Write(playerVillagerId);
            output.Write(lcp);
            output.Write(type);
        }
		
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            pid = (GSFOID)input.ReadObject(typeof(GSFOID));
            playerVillagerId = (GSFOID)input.ReadObject(typeof(GSFOID));
            lcp = input.ReadBool();
            type = input.ReadInt();
        }
    }
}

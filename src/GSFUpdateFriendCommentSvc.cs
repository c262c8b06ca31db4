 
/// <summary>
/// Client side Stub for service: UpdateFriendCommentSvc
/// </summary>
public class GSFUpdateFriendCommentSvc : GSFClientService
{
	public GSFUpdateFriendCommentSvc() {}

    /// <summary>
    /// Request message whose wire layout is the base request members, then the friend's GSFOID,
    /// then the comment string.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID friendPlayerID;
		public string comment;

        public GSFRequest(GSFOID friendPlayerID, string comment)
        {
            this.friendPlayerID = friendPlayerID;
			this.comment = comment;
        }

        public override void SerializeMembers(
            ProtocolType protocol,
            GSFIProtocolOutput output)
        {
            // Base members are written first because DeserializeMembers reads the base part before
            // these fields; reordering the writes without the reads would misalign everything
            // after them.
            base.SerializeMembers(protocol, output);
            output.Write(this.friendPlayerID);
			output.Write(this.comment);
        }

        public override void DeserializeMembers(
            ProtocolType protocol,
            GSFIProtocolInput input)
        {
            base.DeserializeMembers(protocol, input);
            this.friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.comment = input.ReadString();
        }
    }

    /// <summary>
    /// Declares no fields, so only the base response members travel on the wire.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFResponse() {}
    }
}

/// <summary>
/// Messages for a call whose request sends one playerFriendID after the base members; the response
/// defines no fields and inherits the base serialization unchanged.
/// </summary>
public class GSFDeleteFriendByPlayerFriendIdSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerFriendID;
        public GSFRequest (GSFOID playerFriendID) : base ()
        {
            this.playerFriendID = playerFriendID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerFriendID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            // Cast from ReadObject to GSFOID, mirroring the single Write in SerializeMembers.
            playerFriendID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {

        public GSFResponse () : base ()
        {
        }
    }
    public GSFDeleteFriendByPlayerFriendIdSvc() {
    }
}

/// <summary>
/// Messages for a call whose request sends a chat group ID and a player ID and whose response
/// carries no fields of its own. The request writes base members, then both IDs, and reads them
/// back in that order.
/// </summary>
public class GSFDeclinePrivateChatGroupInviteSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerChatGroupId;
        public GSFOID playerID;
        public GSFRequest (GSFOID playerChatGroupId, GSFOID playerID) : base ()
        {
            this.playerChatGroupId = playerChatGroupId;
            this.playerID = playerID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerChatGroupId);
            output.Write (playerID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerChatGroupId = (GSFOID)input.ReadObject (typeof (GSFOID));
            playerID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    /// <summary>
    /// No SerializeMembers override here, so this response sends and reads only what the base
    /// response class handles.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse
    {

        public GSFResponse () : base ()
        {
        }
    }
    public GSFDeclinePrivateChatGroupInviteSvc() {
    }
}

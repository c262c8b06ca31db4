/// <summary>
/// Messages for a call whose request sends one invite ID after the base members and whose response
/// adds nothing to the base response, keeping its inherited serialization.
/// </summary>
public class GSFDeclineQuestInviteSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID playerQuestInviteID;
        public GSFRequest (GSFOID playerQuestInviteID) : base ()
        {
            this.playerQuestInviteID = playerQuestInviteID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerQuestInviteID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            // Read with ReadObject and cast to GSFOID, matching the single Write in
            // SerializeMembers.
            playerQuestInviteID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {

        public GSFResponse () : base ()
        {
        }
    }
    public GSFDeclineQuestInviteSvc() {
    }
}

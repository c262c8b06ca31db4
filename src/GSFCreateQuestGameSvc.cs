/// <summary>
/// Messages for a call whose request sends a quest ID and a parent player quest ID and whose
/// response returns a whole GSFPlayerQuest object. Each message writes base members first, then its
/// own fields, and reads them back in the same order.
/// </summary>
public class GSFCreateQuestGameSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID questID;
        public GSFOID parentPlayerQuestId;
        public GSFRequest (GSFOID questID, GSFOID parentPlayerQuestId) : base ()
        {
            this.questID = questID;
            this.parentPlayerQuestId = parentPlayerQuestId;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (questID);
            // Both request fields are GSFOID values written back to back, so DeserializeMembers
            // must read questID first; swapping them on one side would pass without error.
            output.Write (parentPlayerQuestId);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            questID = (GSFOID)input.ReadObject (typeof (GSFOID));
            parentPlayerQuestId = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFPlayerQuest playerQuest;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerQuest);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerQuest = (GSFPlayerQuest)input.ReadObject (typeof (GSFPlayerQuest));
        }
    }
    public GSFCreateQuestGameSvc() {
    }
}

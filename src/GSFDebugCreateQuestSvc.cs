/// <summary>
/// Messages for a call whose request sends a quest ID and a parent player quest ID and whose
/// response returns a player quest ID, a full GSFQuest object and a string-keyed map of object IDs.
/// Each message handles base members first and its own fields after, in matching order on write and
/// read.
/// </summary>
public class GSFDebugCreateQuestSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID questID;
        public GSFOID parentPlayerQuestID;
        public GSFRequest (GSFOID questID, GSFOID parentPlayerQuestID) : base ()
        {
            this.questID = questID;
            this.parentPlayerQuestID = parentPlayerQuestID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (questID);
            // Both IDs are GSFOID and written back to back, so only their order tells them apart
            // when read.
            output.Write (parentPlayerQuestID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            questID = (GSFOID)input.ReadObject (typeof (GSFOID));
            parentPlayerQuestID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFOID playerQuestId;
        public GSFQuest quest;
        public System.Collections.Generic.Dictionary<string, GSFOID> subQuestMap;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerQuestId);
            output.Write (quest);
            output.Write (subQuestMap);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerQuestId = (GSFOID)input.ReadObject (typeof (GSFOID));
            quest = (GSFQuest)input.ReadObject (typeof (GSFQuest));
            // Rebuilt with ReadObjectDictionary<GSFOID>, the reader paired with the single Write
            // of the string-keyed map.
            subQuestMap = input.ReadObjectDictionary<GSFOID> ();
        }
    }
    public GSFDebugCreateQuestSvc() {
    }
}

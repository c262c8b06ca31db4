/// <summary>
/// Messages for a call whose request sends one quest ID and whose response returns a player quest
/// ID, a location flag, a parent location ID and a map from string keys to object IDs. Each message
/// serializes base members before its own fields and deserializes them in that same order.
/// </summary>
public class GSFCreateQuestSvc : GSFClientService
{
    public class GSFRequest : GSFClientService.GSFRequest
    {
        public GSFOID questID;
        public GSFRequest (GSFOID questID) : base ()
        {
            this.questID = questID;
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (questID);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            questID = (GSFOID)input.ReadObject (typeof (GSFOID));
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse
    {
        public GSFOID playerQuestId;
        public bool isLocation;
        public GSFOID parentLocationId;
        public System.Collections.Generic.Dictionary<string, GSFOID> subQuestMap;
        public GSFResponse () : base ()
        {
        }
        public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers (protocol, output);
            output.Write (playerQuestId);
            output.Write (isLocation);
            output.Write (parentLocationId);
            output.Write (subQuestMap);
        }
        public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
        {
            base.DeserializeMembers (protocol, input);
            playerQuestId = (GSFOID)input.ReadObject (typeof (GSFOID));
            isLocation = input.ReadBool ();
            parentLocationId = (GSFOID)input.ReadObject (typeof (GSFOID));
            // The map is written by a single Write call and rebuilt with ReadObjectDictionary,
            // whose type argument gives the value type; keys are strings, as the field declares.
            subQuestMap = input.ReadObjectDictionary<GSFOID> ();
        }
    }
    public GSFCreateQuestSvc() {
    }
}

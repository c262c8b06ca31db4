/// <summary>
/// Defines a quest completion call. The request sends three GSFOIDs for the player quest, the quest
/// and a location. The response returns a completion flag, a gift box and a list of quest award
/// elements. Request ids go in the order player quest, quest, location, and response fields in the
/// order isCompleted, giftBox, awardSet, on both the write and the read side.
/// </summary>
public class GSFCompleteQuestSvc : GSFClientService {
    public GSFCompleteQuestSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerQuestId;
        public GSFOID questId;
        public GSFOID locationId;
        public GSFRequest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId) {
            this.playerQuestId = playerQuestId;
            this.questId = questId;
            this.locationId = locationId;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // playerQuestId and questId are both GSFOIDs, so swapping their order on one side
            // would still read without error but would put each id in the other field.
            output.Write(playerQuestId);
            output.Write(questId);
            output.Write(locationId);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
            questId = (GSFOID)input.ReadObject(typeof(GSFOID));
            locationId = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public bool isCompleted;
        public GSFGiftBox giftBox;
        public System.Collections.Generic.List<GSFQuestAwardElement> awardSet;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(isCompleted);
            output.Write(giftBox);
            output.Write(awardSet);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            isCompleted = input.ReadBool();
            // giftBox is read through ReadObject typed to GSFGiftBox, between the bool and the
            // award list.
            giftBox = (GSFGiftBox)input.ReadObject(typeof(GSFGiftBox));
            awardSet = input.ReadObjectList<GSFQuestAwardElement>();
        }
    }
}

/// <summary>
/// Defines a call that completes or withdraws a player vote. The request sends an isWithdraw flag
/// and the vote's GSFOID, and the response returns a count of votes received and an award set. Each
/// side writes its base members first and then its own fields, and DeserializeMembers reads them
/// back in the same order.
/// </summary>
public class GSFCompletePlayerVotedSvc : GSFClientService {
    public GSFCompletePlayerVotedSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public bool isWithdraw;
        public GSFOID playerVoteID;
        public GSFRequest(bool isWithdraw, GSFOID playerVoteID) {
            this.isWithdraw = isWithdraw;
            this.playerVoteID = playerVoteID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // isWithdraw goes before the id because the reader takes a bool and then an object.
            // Swapping the order on one side would misread both values.
            output.Write(isWithdraw);
            output.Write(playerVoteID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            isWithdraw = input.ReadBool();
            playerVoteID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public int votesReceived;
        public System.Collections.Generic.List<GSFQuestAwardElement> awardSet;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(votesReceived);
            output.Write(awardSet);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // votesReceived is a plain int, so every read reply yields a number, zero included,
            // before the award list.
            votesReceived = input.ReadInt();
            awardSet = input.ReadObjectList<GSFQuestAwardElement>();
        }
    }
}

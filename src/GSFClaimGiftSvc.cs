/// <summary>
/// Defines a gift claim. The request names a player gift by GSFOID, and the response returns that
/// player gift id again together with an awards list of GSFAssetContainer objects. Base members go
/// first in every message, then the message's own fields in the order shown, with
/// DeserializeMembers mirroring SerializeMembers.
/// </summary>
public class GSFClaimGiftSvc : GSFClientService {
    public GSFClaimGiftSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerGiftID;
        public GSFRequest(GSFOID playerGiftID) {
            this.playerGiftID = playerGiftID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerGiftID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerGiftID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOID playerGiftID;
        public System.Collections.Generic.List<GSFAssetContainer> awards;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerGiftID);
            output.Write(awards);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerGiftID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // The awards list follows the id in the stream, so it is read second to match the
            // write order.
            awards = input.ReadObjectList<GSFAssetContainer>();
        }
    }
}

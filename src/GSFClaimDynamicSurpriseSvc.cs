/// <summary>
/// Defines a claim call for a dynamic surprise. The request sends the surprise's GSFOID, and the
/// response returns a separate player-specific GSFOID and a list of GSFAssetContainer awards. Base
/// members go first in each message, then the fields in the order shown on both the write and read
/// side.
/// </summary>
public class GSFClaimDynamicSurpriseSvc : GSFClientService {
    public GSFClaimDynamicSurpriseSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID dynamicSurpriseID;
        public GSFRequest(GSFOID dynamicSurpriseID) {
            this.dynamicSurpriseID = dynamicSurpriseID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(dynamicSurpriseID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            dynamicSurpriseID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOID playerDynamicSurpriseID;
        public System.Collections.Generic.List<GSFAssetContainer> awards;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // playerDynamicSurpriseID is written before awards and must be read first. It is a
            // separate field from the request's dynamicSurpriseID.
            output.Write(playerDynamicSurpriseID);
            output.Write(awards);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerDynamicSurpriseID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // ReadObjectList fixes the element type as GSFAssetContainer, matching the list
            // written in SerializeMembers.
            awards = input.ReadObjectList<GSFAssetContainer>();
        }
    }
}

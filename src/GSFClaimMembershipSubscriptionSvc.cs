/// <summary>
/// Defines a membership subscription claim. The request sends the subscription's GSFOID, and the
/// response returns an optional expiry date.
/// </summary>
public class GSFClaimMembershipSubscriptionSvc : GSFClientService {
    public GSFClaimMembershipSubscriptionSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID membershipSubscriptionID;
        public GSFRequest(GSFOID membershipSubscriptionID) {
            this.membershipSubscriptionID = membershipSubscriptionID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(membershipSubscriptionID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Only this one id follows the base members, so it stays the sole read after the base
            // call.
            membershipSubscriptionID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// expiryDate is nullable and is filled through ReadUtcDate, so it can hold null.
        /// </summary>
        public System.Nullable<System.DateTime> expiryDate;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(expiryDate);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            expiryDate = input.ReadUtcDate();
        }
    }
}

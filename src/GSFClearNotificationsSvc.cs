/// <summary>
/// Defines a notification clear call that names a notification category by GSFOID in the request.
/// The response adds no fields.
/// </summary>
public class GSFClearNotificationsSvc : GSFClientService {
    public GSFClearNotificationsSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID notificationCategoryID;
        public GSFRequest(GSFOID notificationCategoryID) {
            this.notificationCategoryID = notificationCategoryID;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(notificationCategoryID);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // The category id is the only field after the base members. It is read as a GSFOID
            // object, just as SerializeMembers writes it.
            notificationCategoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFResponse() {
        }
    }
}

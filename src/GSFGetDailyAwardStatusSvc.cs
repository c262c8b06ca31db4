/// <summary>
/// Request and response pair for asking the daily award status. The request has no fields, and the
/// response carries a single boolean flag.
/// </summary>
public class GSFGetDailyAwardStatusSvc : GSFClientService {
    public class GSFRequest : GSFClientService.GSFRequest {

        public GSFRequest() {
        }
    }

    public class GSFResponse : GSFClientService.GSFResponse {
        public bool completeTodayDailyActivity;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(completeTodayDailyActivity);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadBool pairs with the Write of the bool in SerializeMembers, and this response has
            // no other fields of its own.
            completeTodayDailyActivity = input.ReadBool();
        }
    }
}

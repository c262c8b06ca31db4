/// <summary>
/// Defines a notification clear call whose request and response add no fields, so only base members
/// go on the wire.
/// </summary>
public class GSFClearNotificationsByPlayerIdSvc : GSFClientService {
    public GSFClearNotificationsByPlayerIdSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFRequest() {
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFResponse() {
        }
    }
}

/// <summary>
/// Defines a daily activity completion call whose request and response carry no fields beyond their
/// bases.
/// </summary>
public class GSFCompleteDailyActivitySvc : GSFClientService {
    public GSFCompleteDailyActivitySvc() {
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

/// <summary>
/// Defines a findable confirmation call whose request and response add no fields, so only base
/// members are sent.
/// </summary>
public class GSFConfirmFindableSvc : GSFClientService {
    public GSFConfirmFindableSvc() {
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

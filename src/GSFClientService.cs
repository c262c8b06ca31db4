/// <summary>
/// Base pair for client service calls. Its GSFRequest and GSFResponse add nothing to
/// GSFUserService's, and each service here nests subclasses of them.
/// </summary>
public class GSFClientService : GSFUserService {
    public GSFClientService() {
    }
    public class GSFRequest : GSFUserService.GSFRequest {
        public GSFRequest() {
        }
    }
    public class GSFResponse : GSFUserService.GSFResponse {
        public GSFResponse() {
        }
    }
}


/// <summary>
/// Logout exchange whose request and response add no fields to their user-service base types.
/// </summary>
public class GSFLogoutSvc : GSFClientService {	
	public class GSFRequest : GSFUserService.GSFRequest {

		public GSFRequest() {
		}
	}

	public class GSFResponse : GSFUserService.GSFResponse {
		
		public GSFResponse() {	
		}
	}
}

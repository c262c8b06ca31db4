#if RELEASE
using System;
public class ConnectionResult {
	private ConnectionResultStatus status;
	private string error;
	
	public ConnectionResult (ConnectionResultStatus status, string error) {
		this.status = status;
		this.error = error != null ? error : String.Empty;
	}
	
	public ConnectionResultStatus Status {
		get { return this.status;	}
	}
	
	public String Error {
		get { return this.error; }
	}
}
#endif

#if RELEASE
using static GSFService;

public class GSFTimeoutErrorMessage : GSFErrorMessage {
	public GSFTimeoutErrorMessage (int requestId) : base(new MessageHeader()) {
		this.header.resultCode = 45;
		this.header.requestId = requestId;
	}
	
	public override string ToString () {
		return "Timeout(requestId=" + this.RequestId + ")";
	}
}
#endif

#if RELEASE
using static GSFService;

public class GSFNotifyMsg : GSFRequestMessage {
	public GSFNotifyMsg (GSFService.GSFRequest body) : this (new MessageHeader (), body) {
		header.flags |= (int) Flag.NOT_SERVICE;
	}

	public GSFNotifyMsg (MessageHeader header, GSFService.GSFRequest body) : this (header, body, false) {
		header.flags |= (int) Flag.NOT_SERVICE;
	}

	public GSFNotifyMsg (MessageHeader header, GSFService.GSFRequest body, bool discardable) : base (header, body) {
		header.flags |= (int) Flag.NOT_SERVICE;
		header.IsDiscardable = discardable;
	}
	
	public class GSFRequest : GSFService.GSFRequest {
		public GSFRequest () {
		}
	}
}
#endif

#if RELEASE

public class GSFMessage : GSFTransportObject {
	protected MessageHeader header;

	public GSFMessage () : base() {
	}

	public GSFMessage (MessageHeader header) : base () {
		this.header = header;
	}

	public int RequestId {
		get {
			return this.header.requestId;
		}
	}

	public int ResultCode {
		get {
			return this.header.resultCode;
		}
	}

	public int AppCode {
		get {
			return this.header.appCode;
		}
	}

	public MessageHeader Header {
		get {
			return this.header;
		}
		set {
			this.header = value;
		}
	}
	
	public bool IsDiscardable {
		get {
		   return Header.IsDiscardable;
		}
	}

	public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers (protocol, output);
		output.Write (header);
	}

	public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers (protocol, input);
		if (this.header == null) {
			this.header = (MessageHeader) input.ReadObject (typeof (MessageHeader));
		}
	}
}
#endif

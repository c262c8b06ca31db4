#if RELEASE
using System;
using System.Threading;
using static GSFService;


public class GSFRequestMessage : GSFMessage {
	private static int callCount = 0;
	protected GSFRequest body;
	private Type bodyType;

	public static TimeSpan DefaultTimeout = TimeSpan.FromTicks (50000000L);

	public TimeSpan Timeout; 
	
	public GSFRequestMessage () : base() {
	}
	
	public GSFRequestMessage (MessageHeader header, Type bodyType) : base(header) {
		this.bodyType = bodyType;
	}

	protected GSFRequestMessage (MessageHeader header, GSFRequest body) : base (header) {
		this.body = body;
		this.bodyType = body.GetType ();
	}

	public GSFRequestMessage (ServiceClass serviceClass, int messageType, GSFRequest body) : this (serviceClass, messageType, body, DefaultTimeout) {
	}

	public GSFRequestMessage (ServiceClass serviceClass, int messageType, GSFRequest body, TimeSpan timeout) : this (serviceClass, messageType, body, timeout, false)
	{
	}

	public GSFRequestMessage (ServiceClass serviceClass, int messageType, GSFRequest body, TimeSpan timeout, bool discardable) : base (new MessageHeader (Interlocked.Increment (ref callCount))) {
		header.svcClass  = (int) serviceClass;
		header.msgType = messageType;
		header.IsDiscardable = discardable;
		this.body = body;
		bodyType = body.GetType();
		Timeout = timeout;
	}

	public GSFRequest Body {
		get {
			return this.body;
		}
	}

	protected Type requestBodyType {
		get {
			return this.bodyType;
		}
	}

	public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers (protocol, output);
		output.Write (body);
	}

	public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers (protocol, input);
		body = (GSFRequest) input.ReadObject (bodyType);
	}
}
#endif

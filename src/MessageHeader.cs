#if RELEASE
using System;
using System.Collections.Generic;

public class MessageHeader : GSFIExternalizable {
	public int flags = 0;
	public int priority = 30;
	public int svcClass = (int) ServiceClass.UserServer;
	public int msgType = -1;
	public int requestId = -1;
	public int resultCode = 0;
	public int appCode = 0;
	public string appString = null;
	public string logCorrelator = string.Empty;
	public List<GSFAppCode> appCodeArray = null;

	public MessageHeader () {
	}

	public MessageHeader (int requestId) {
		this.requestId = requestId;
	}

	public bool IsService {
		get {
			return (this.flags & (int) Flag.NOT_SERVICE) == 0;
		}
	}

	public bool IsResponse {
		get {
			return ((this.flags & (int) Flag.NOT_SERVICE) == 0) && (this.flags & (int) Flag.RESPONSE) > 0;
		}
	}

	public bool IsRequest {
		get {
			return ((this.flags & (int) Flag.NOT_SERVICE) == 0) && !IsResponse;
		}
	}

	public bool IsNotify {
		get {
			return !((this.flags & (int) Flag.NOT_SERVICE) == 0);
		}
	}

	public bool IsDiscardable {
		get {
			return !((this.flags & (int) Flag.DISCARDABLE) == 0);
		}
		set {       
			if (value) {
				this.flags |= (int) Flag.DISCARDABLE;
			} else {
				this.flags &= (~(int) Flag.DISCARDABLE);
			}
		}
	}

	public void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output) {
		if (protocol != ProtocolType.BIN_PROTOCOL) {
			output.Write (priority);
		}
		output.Write (flags);
		output.Write (svcClass);
		output.Write (msgType);
		if (IsService) {
			output.Write (requestId);
		}
		if (IsRequest) {
			output.Write (logCorrelator);
		}
	}
	
	public void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input) {
		
		if (protocol != ProtocolType.BIN_PROTOCOL) {
			priority = input.ReadInt ();
		}
		flags = input.ReadInt ();
		svcClass = input.ReadInt ();
		msgType = input.ReadInt ();
		if (IsService) {
			requestId = input.ReadInt ();
		}
		if (IsRequest) {
			logCorrelator = input.ReadString ();
		}
		if (IsResponse) {
			resultCode = input.ReadInt ();
			appCode = input.ReadInt ();
			if (appCode != 0) {
				appString = input.ReadString ();
			}
			if (appCode == 17) {
				deserializeAppCodes (protocol, input);
			}
		}
		
	}

	private void deserializeAppCodes (ProtocolType protocol, GSFIProtocolInput input) {
		int length = input.ReadInt ();
		appCodeArray = new List<GSFAppCode>(length);
		for (int lcv = 0; lcv < length; lcv++) {
			GSFAppCode appCode = new GSFAppCode (input.ReadInt (), input.ReadString ());
			appCodeArray.Add (appCode);
		}

	}
	
	public virtual void OnDeserialized (ProtocolType protocol) {
		
	}

	public override string ToString () {
		return String.Format ("MessageHeader(rc={0}, ac={1}, appString={2})", resultCode, appCode, appString ?? "null");
	}
}
#endif

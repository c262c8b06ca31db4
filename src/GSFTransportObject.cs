#if RELEASE

public class GSFTransportObject : GSFCommsObject, GSFIExternalizable {
	public GSFTransportObject () {
	}

	public virtual void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output) {
	}

	public virtual void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input) {
	}

	public virtual void OnDeserialized (ProtocolType protocol) {
	}
}
#endif

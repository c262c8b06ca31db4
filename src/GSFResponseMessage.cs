#if RELEASE
using System;
using static GSFService;

public class GSFResponseMessage : GSFMessage {
    private GSFResponse body;
    private Type bodyType;

    public GSFResponseMessage () : base () {
    }

    public GSFResponseMessage (MessageHeader header, Type bodyType) : base (header) {
        this.bodyType = bodyType;
    }

    public GSFResponse Body {
        get {
            return this.body;
        }
        set {
            this.body = value;
        }
    }

    public Type BodyType {
        get {
            return this.bodyType;
        }
    }

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output) {
        throw LogError ("Responses do not support serialization");
    }

    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers (protocol, input);
        body = (GSFResponse) input.ReadObject (bodyType);
    }

    public override string ToString () {
        return String.Format ("ResponseMessage(Body={0})", body);
    }
}
#endif

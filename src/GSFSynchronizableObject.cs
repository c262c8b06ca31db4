/*
 * Serializes an object instance: instance and template identifiers, a unique name, a version
 * number, an integer position, a GSFQth value and a string state map. pos and qth delegate to
 * their own classes. Because of that, GSFQth's sign-and-16-bit packing applies to every object
 * sent this way, so qth comes back only approximately equal to what was written.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GSFSynchronizableObject : GSFTransportObject {
	public GSFOID instanceID;
	public GSFOID templateID;
	public String uniqueName;
	public int version;
	public GSFPosition pos;
	public GSFQth qth;
	public Dictionary<String, String> state;

	public GSFSynchronizableObject(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.instanceID);
		output.Write(this.templateID);
		output.Write(this.uniqueName);
		output.Write(this.version);
		output.Write(this.pos);
		output.Write(this.qth);
		output.Write(this.state);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.templateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.uniqueName = input.ReadString();
		this.version = input.ReadInt();
		this.pos = (GSFPosition)input.ReadObject(typeof(GSFPosition));
		this.qth = (GSFQth)input.ReadObject(typeof(GSFQth));
		this.state = input.ReadObjectDictionary<String>();
	}
}

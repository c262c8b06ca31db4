/*
 * Serializes a state record whose three numeric identifiers are nullable longs, together with a
 * UTC timestamp and a name.
 */
using System;

public class GSFStateObject : MelsaVoObject {
	public Nullable<long> stateObjectId;
	public Nullable<DateTime> createTS;
	public Nullable<long> parentId;
	public Nullable<long> objectId;
	public String name;

	public GSFStateObject(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.stateObjectId);
		output.Write(this.createTS);
		output.Write(this.parentId);
		output.Write(this.objectId);
		output.Write(this.name);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		// Nullable longs come back through ReadObject with typeof(Nullable<long>) and a cast. If
		// ReadObject yields null, the field becomes an empty nullable rather than zero.
		this.stateObjectId = (Nullable<long>)input.ReadObject(typeof(Nullable<long>));
		this.createTS = input.ReadUtcDate();
		this.parentId = (Nullable<long>)input.ReadObject(typeof(Nullable<long>));
		this.objectId = (Nullable<long>)input.ReadObject(typeof(Nullable<long>));
		this.name = input.ReadString();
	}
}

/*
 * Serializes a name string and an integer value after the base object's members, reading them back
 * in the same order.
 */
using System;

public class GSFVerb : MelsaVoObject {
	public String name;
	public int value;

	public GSFVerb(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.name);
		output.Write(this.value);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.name = input.ReadString();
		this.value = input.ReadInt();
	}
}

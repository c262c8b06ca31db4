/*
 * Serializes a single ptag string after the base object's members, written with Write and read
 * with ReadString in that same slot.
 */
using System;

public class GSFQuestType : MelsaVoObject {
	public String ptag;

	public GSFQuestType(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.ptag);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.ptag = input.ReadString();
	}
}

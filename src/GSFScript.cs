/*
 * Serializes an ordered list of script actions after the base members; the whole list is written
 * as one value and read back as a List of GSFScriptAction.
 */
using System.Collections;
using System.Collections.Generic;

public class GSFScript : GSFTransportObject {
	public List<GSFScriptAction> actions;

	public GSFScript(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.actions);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.actions = input.ReadObjectList<GSFScriptAction>();
	}
}

/*
 * An asset container that adds one ptag string, written after the inherited members and read back
 * with ReadString.
 */
using System;

public class GSFVillageFlag : GSFAssetContainer {
	public String ptag;

	public GSFVillageFlag(): base() {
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

/*
 * Serializes a segment number and a generated name string after the asset container's members,
 * reading them back in the same order.
 */
using System;

public class GSFVillageNameGenerator : GSFAssetContainer {
	public int segment;
	public String generatedName;

	public GSFVillageNameGenerator(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.segment);
		output.Write(this.generatedName);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.segment = input.ReadInt();
		this.generatedName = input.ReadString();
	}
}

/*
 * Serializes one spawned item: an instance UUID string, the item identifier, a spawn point string,
 * its position and a collected sequence number. The fields follow the base members in this order
 * on both the write side and the read side.
 */
using System;

public class GSFSpawnedItem : GSFTransportObject {
	public String instanceUUID;
	public GSFOID itemID;
	public String spawnPoint;
	public GSFObjectPosition position;
	public int collectedSequence;

	public GSFSpawnedItem(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.instanceUUID);
		output.Write(this.itemID);
		output.Write(this.spawnPoint);
		output.Write(this.position);
		output.Write(this.collectedSequence);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.instanceUUID = input.ReadString();
		this.itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.spawnPoint = input.ReadString();
		this.position = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
		this.collectedSequence = input.ReadInt();
	}
}

/*
 * Serializes a village item record: a player identifier, integer x, y and z coordinates, a
 * rotation string, an ordinal, the item identifier and an integer item type, and the village
 * identifier, all in that order after the base members.
 */
using System;

public class GSFVillageItem : MelsaVoObject {
	public GSFOID playerID;
	public int x;
	public int y;
	public int z;
	/// <summary>
	/// rotation travels as a string rather than numbers, so it is read with ReadString between z
	/// and ordinal.
	/// </summary>
	public String rotation;
	public int ordinal;
	public GSFOID itemID;
	public int itemType;
	public GSFOID villageID;

	public GSFVillageItem(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.playerID);
		output.Write(this.x);
		output.Write(this.y);
		output.Write(this.z);
		output.Write(this.rotation);
		output.Write(this.ordinal);
		output.Write(this.itemID);
		output.Write(this.itemType);
		output.Write(this.villageID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.x = input.ReadInt();
		this.y = input.ReadInt();
		this.z = input.ReadInt();
		this.rotation = input.ReadString();
		this.ordinal = input.ReadInt();
		this.itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.itemType = input.ReadInt();
		this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

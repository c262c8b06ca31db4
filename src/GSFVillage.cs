/*
 * Serializes a village: six identifiers, its theme, lists of plots, role players and items, two
 * flags, a name, an optional shard number and a rating. nextVillageID and prevVillageID hold only
 * identifiers, so linked villages are not nested in the stream, while the three lists carry full
 * objects. Everything follows the base members in declaration order and is read back the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GSFVillage : MelsaVoObject {
	public GSFOID nextVillageID;
	public GSFOID prevVillageID;
	public GSFOID villageShardID;
	public GSFOID villageTemplateID;
	public GSFOID villageFlagID;
	public GSFOID mayorPlayerID;
	public GSFVillageTheme villageTheme;
	public List<GSFVillagePlot> villagePlots;
	public List<GSFVillageRolePlayer> villageRolePlayers;
	public List<GSFVillageItem> villageItems;
	public bool isOpen;
	public bool isPublic;
	public String villageName;
	public Nullable<int> shardNo;
	public int rating;

	public GSFVillage(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.nextVillageID);
		output.Write(this.prevVillageID);
		output.Write(this.villageShardID);
		output.Write(this.villageTemplateID);
		output.Write(this.villageFlagID);
		output.Write(this.mayorPlayerID);
		output.Write(this.villageTheme);
		// Each list is written as one value. On reading, ReadObjectList is given the element type,
		// so entries come back as GSFVillagePlot, GSFVillageRolePlayer or GSFVillageItem.
		output.Write(this.villagePlots);
		output.Write(this.villageRolePlayers);
		output.Write(this.villageItems);
		output.Write(this.isOpen);
		output.Write(this.isPublic);
		output.Write(this.villageName);
		output.Write(this.shardNo);
		output.Write(this.rating);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.nextVillageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.prevVillageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageShardID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageTemplateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageFlagID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.mayorPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageTheme = (GSFVillageTheme)input.ReadObject(typeof(GSFVillageTheme));
		this.villagePlots = input.ReadObjectList<GSFVillagePlot>();
		this.villageRolePlayers = input.ReadObjectList<GSFVillageRolePlayer>();
		this.villageItems = input.ReadObjectList<GSFVillageItem>();
		this.isOpen = input.ReadBool();
		this.isPublic = input.ReadBool();
		this.villageName = input.ReadString();
		// shardNo is nullable, while rating that follows is a plain int.
		this.shardNo = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
		this.rating = input.ReadInt();
	}
}

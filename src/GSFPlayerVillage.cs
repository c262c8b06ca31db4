/*
 * Adds a creation date, four identifiers, an ordinal, a player identifier and a village identifier
 * to the base object's members. DeserializeMembers must read them in the same sequence that
 * SerializeMembers writes them.
 */
using System;

public class GSFPlayerVillage : MelsaVoObject {
	public Nullable<DateTime> createDate;
	public GSFOID homeVillagePlotID;
	public GSFOID storeVillagePlotID;
	public GSFOID playerContainerID;
	public GSFOID playerMazeID;
	public int ordinal;
	public GSFOID playerID;
	public GSFOID villageID;

	public GSFPlayerVillage(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.createDate);
		output.Write(this.homeVillagePlotID);
		output.Write(this.storeVillagePlotID);
		output.Write(this.playerContainerID);
		output.Write(this.playerMazeID);
		output.Write(this.ordinal);
		output.Write(this.playerID);
		output.Write(this.villageID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.createDate = input.ReadUtcDate();
		this.homeVillagePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.storeVillagePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// ordinal sits between playerMazeID and playerID in the stream. Moving it in one method
		// but not the other shifts every later read.
		this.ordinal = input.ReadInt();
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

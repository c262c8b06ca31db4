/*
 * Serializes a quest definition on top of the rule container: session and history flags, points,
 * player limits, an optional difficulty, its item list, a parent identifier and child quests.
 * children holds full GSFQuest objects, so writing and reading recurse through this same class for
 * each nested quest. Fields go out after the base members in the order shown and are read back in
 * that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GSFQuest : GSFRuleContainer {
	public bool singleSession;
	public bool retainHistory;
	public int epoints;
	public String spawnPoint;
	public int ordinal;
	public GSFOID questTypeID;
	public int minPlayers;
	public int maxPlayers;
	public Nullable<int> difficultyLevel;
	public List<GSFQuestItem> questItems;
	public GSFOID parentId;
	public List<GSFOID> childrenIds;
	public List<GSFQuest> children;
	public GSFOID playerQuestId;

	public GSFQuest(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.singleSession);
		output.Write(this.retainHistory);
		output.Write(this.epoints);
		output.Write(this.spawnPoint);
		output.Write(this.ordinal);
		output.Write(this.questTypeID);
		output.Write(this.minPlayers);
		output.Write(this.maxPlayers);
		output.Write(this.difficultyLevel);
		output.Write(this.questItems);
		output.Write(this.parentId);
		output.Write(this.childrenIds);
		output.Write(this.children);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.singleSession = input.ReadBool();
		this.retainHistory = input.ReadBool();
		this.epoints = input.ReadInt();
		this.spawnPoint = input.ReadString();
		this.ordinal = input.ReadInt();
		this.questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.minPlayers = input.ReadInt();
		this.maxPlayers = input.ReadInt();
		// difficultyLevel is read through ReadObject as a nullable int, so a null from the stream
		// leaves it without a value, unlike the plain ints read with ReadInt.
		this.difficultyLevel = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
		this.questItems = input.ReadObjectList<GSFQuestItem>();
		this.parentId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.childrenIds = input.ReadObjectList<GSFOID>();
		this.children = input.ReadObjectList<GSFQuest>();
	}
}

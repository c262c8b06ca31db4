/*
 * Relationship record between a player and an NPC. It holds creation, last-interaction and unlock
 * dates, a level, points, a friend flag, an ordinal, minimum and maximum point bounds and a new
 * flag. The twelve fields are read back in exactly the order they are written.
 */
using System;
using UnityEngine;

public class GSFNpcRelationship : MelsaVoObject
{
	public Nullable<DateTime> createDate;
	public GSFOID playerID;
	public GSFOID npcID;
	public short level;
	public int points;
	public Nullable<DateTime> lastInteraction;
	public Nullable<DateTime> unlockDate;
	public bool friend;
	public int ordinal;
	public int minPoints;
	public int maxPoints;
	public bool isNew;
	
	public GSFNpcRelationship()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(createDate);
		output.Write(playerID);
		output.Write(npcID);
		output.Write(level);
		output.Write(points);
		output.Write(lastInteraction);
		output.Write(unlockDate);
		output.Write(friend);
		output.Write(ordinal);
		output.Write(minPoints);
		output.Write(maxPoints);
		output.Write(isNew);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		createDate = input.ReadUtcDate();
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// level is a short here, while GSFNpcRelationshipLevel stores its level as an int; each
		// class keeps its own width on the wire.
		level = input.ReadShort();
		points = input.ReadInt();
		lastInteraction = input.ReadUtcDate();
		unlockDate = input.ReadUtcDate();
		friend = input.ReadBool();
		ordinal = input.ReadInt();
		minPoints = input.ReadInt();
		maxPoints = input.ReadInt();
		isNew = input.ReadBool();
	}
	
}

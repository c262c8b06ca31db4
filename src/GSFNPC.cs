/*
 * NPC record built on a rule container. It holds a zone id, a spawn point name, starting quest
 * ids, relationship points, a friend flag, an ordinal, an optional creation date and an attached
 * player item. Fields are written and read back in declaration order after the base fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GSFNPC : GSFRuleContainer
{
	public GSFOID zoneId;
	public string spawnPoint;
	public List<GSFOID> startQuestIds;
	public int relationshipPoints;
	public bool friend;
	public int ordinal;
	public Nullable<DateTime> pnrCreatedDate;
	public GSFPlayerItem playerItem;
	
	public GSFNPC()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(zoneId);
		output.Write(spawnPoint);
		output.Write(startQuestIds);
		output.Write(relationshipPoints);
		output.Write(friend);
		output.Write(ordinal);
		output.Write(pnrCreatedDate);
		output.Write(playerItem);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
		spawnPoint = input.ReadString();
		startQuestIds = input.ReadObjectList<GSFOID>();
		relationshipPoints = input.ReadInt();
		friend = input.ReadBool();
		ordinal = input.ReadInt();
		// Dates use ReadUtcDate instead of ReadObject, so this field has to stay a nullable
		// DateTime to match the write side.
		pnrCreatedDate = input.ReadUtcDate();
		playerItem = (GSFPlayerItem)input.ReadObject(typeof(GSFPlayerItem));
	}
	
}

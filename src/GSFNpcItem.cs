/*
 * Item placed for an NPC: NPC id, item, integer x, y and z coordinates, a rotation string, a
 * system maze id, an interaction state and an optional last-interaction date. All are written
 * after the base fields and read back in the same order.
 */
using System;
using UnityEngine;

public class GSFNpcItem : MelsaVoObject
{
	public GSFOID npcID;
	public GSFItem item;
	public int x;
	public int y;
	public int z;
	public string rotation;
	public GSFOID systemMazeID;
	public int interactionState;
	public Nullable<DateTime> dateLastInteraction;
	
	public GSFNpcItem()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(npcID);
		output.Write(item);
		output.Write(x);
		output.Write(y);
		output.Write(z);
		output.Write(rotation);
		output.Write(systemMazeID);
		output.Write(interactionState);
		output.Write(dateLastInteraction);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
		item = (GSFItem)input.ReadObject(typeof(GSFItem));
		// The three coordinates are ints read one after another; swapping any two on one side only
		// would exchange the axes without an error.
		x = input.ReadInt();
		y = input.ReadInt();
		z = input.ReadInt();
		rotation = input.ReadString();
		systemMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		interactionState = input.ReadInt();
		dateLastInteraction = input.ReadUtcDate();
	}
	
}

/*
 * Holds an int level, an int relationship value and an NPC id, written after the base fields in
 * that order and read back the same way.
 */
using UnityEngine;

public class GSFNpcRelationshipLevel : MelsaVoObject
{
	public int level;
	public int relationshipValue;
	public GSFOID npcID;
	
	public GSFNpcRelationshipLevel()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(level);
		output.Write(relationshipValue);
		output.Write(npcID);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		// Two ints come before the id, so ReadInt is called twice before ReadObject.
		level = input.ReadInt();
		relationshipValue = input.ReadInt();
		npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
	
}

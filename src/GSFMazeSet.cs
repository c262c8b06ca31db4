/*
 * A maze set with an ordinal, a completion flag, a drop list id, a completion count and a list of
 * system mazes; the list is written last and read back with ReadObjectList.
 */
using System.Collections.Generic;
using UnityEngine;

public class GSFMazeSet : MelsaVoObject
{
	public short ordinal;
	public bool isComplete;
	public GSFOID dropListId;
	public short completeCount;
	public List<GSFSystemMaze> mazes;
	
	public GSFMazeSet()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(ordinal);
		output.Write(isComplete);
		output.Write(dropListId);
		output.Write(completeCount);
		output.Write(mazes);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		// ordinal and completeCount are shorts, so both are read with ReadShort to keep the stream
		// widths aligned.
		ordinal = input.ReadShort();
		isComplete = input.ReadBool();
		dropListId = (GSFOID)input.ReadObject(typeof(GSFOID));
		completeCount = input.ReadShort();
		mazes = input.ReadObjectList<GSFSystemMaze>();
	}
	
}

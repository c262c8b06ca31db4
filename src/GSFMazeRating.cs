/*
 * Holds a rating, a vote count and a ranking; rating and ranking travel as shorts and votes as an
 * int, so each width must agree between write and read.
 */
using UnityEngine;

public class GSFMazeRating : MelsaVoObject
{
	public short rating;
	public int votes;
	public short ranking;
	
	public GSFMazeRating()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(rating);
		output.Write(votes);
		output.Write(ranking);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		rating = input.ReadShort();
		votes = input.ReadInt();
		ranking = input.ReadShort();
	}
	
}

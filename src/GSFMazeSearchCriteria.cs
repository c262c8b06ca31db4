/*
 * Search filter for maze lookups: an int maze type, an optional result count, optional boolean
 * filters, a name string and three ids. The filters are nullable, so each can be left unset. All
 * fields are written and read in one fixed order after the base fields.
 */
using System;
using UnityEngine;

public class GSFMazeSearchCriteria : GSFTransportObject
{
	/// <summary>
	/// Holds ten; as a constant it is not one of the serialized fields.
	/// </summary>
	public const int DEFAULT_RESULT_NUMBER = 10;
	public int mazeType;
	public Nullable<int> howMany;
	public Nullable<bool> highestRanking;
	public Nullable<bool> mostPlayed;
	public Nullable<bool> mostRecent;
	public Nullable<bool> myMazes;
	public string nameSearch;
	public GSFOID playerID;
	public Nullable<bool> fromFriends;
	public GSFOID questID;
	public GSFOID zoneID;
	
	public GSFMazeSearchCriteria()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(mazeType);
		output.Write(howMany);
		output.Write(highestRanking);
		output.Write(mostPlayed);
		output.Write(mostRecent);
		output.Write(myMazes);
		output.Write(nameSearch);
		output.Write(playerID);
		output.Write(fromFriends);
		output.Write(questID);
		output.Write(zoneID);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		mazeType = input.ReadInt();
		howMany = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
		highestRanking = (Nullable<bool>)input.ReadObject(typeof(Nullable<bool>));
		mostPlayed = (Nullable<bool>)input.ReadObject(typeof(Nullable<bool>));
		mostRecent = (Nullable<bool>)input.ReadObject(typeof(Nullable<bool>));
		myMazes = (Nullable<bool>)input.ReadObject(typeof(Nullable<bool>));
		nameSearch = input.ReadString();
		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		fromFriends = (Nullable<bool>)input.ReadObject(typeof(Nullable<bool>));
		questID = (GSFOID)input.ReadObject(typeof(GSFOID));
		zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
	
	/// <summary>
	/// Members take the default values 0 to 3 in declaration order, so inserting or reordering
	/// members changes the integers they stand for.
	/// </summary>
	public enum GSFMazeType {
		PLAYER,
		COMMUNITY,
		QUEST,
		ZONE,
	}
}

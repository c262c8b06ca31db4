/*
 * Profile snapshot of another player. It holds an avatar, clothing items, player and world names,
 * a tier id, counters for avatars, level, xp, token, energy and friends, a findable flag with its
 * duration, and external site entries. Everything is written after the base fields and read back
 * in the same order, with the two lists handled by the list methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class GSFOtherPlayerDetails : GSFTransportObject
{
	public GSFPlayerAvatar playerAvatar;
	public List<GSFPlayerItem> clothing;
	public string playerName;
	public string worldName;
	public GSFOID tierID;
	public int playerAvatarCount;
	public int level;
	public int xp;
	public int token;
	public int energy;
	public int playerFriendCount;
	public bool findable;
	public int findableDuration;
	public List<GSFPlayerExternalSite> externalSites;
	
	public GSFOtherPlayerDetails()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(playerAvatar);
		output.Write(clothing);
		output.Write(playerName);
		output.Write(worldName);
		output.Write(tierID);
		output.Write(playerAvatarCount);
		output.Write(level);
		output.Write(xp);
		output.Write(token);
		output.Write(energy);
		output.Write(playerFriendCount);
		output.Write(findable);
		output.Write(findableDuration);
		output.Write(externalSites);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		playerAvatar = (GSFPlayerAvatar)input.ReadObject(typeof(GSFPlayerAvatar));
		clothing = input.ReadObjectList<GSFPlayerItem>();
		playerName = input.ReadString();
		worldName = input.ReadString();
		tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// Six ints run back to back from playerAvatarCount to playerFriendCount; since all have
		// the same width, reordering on one side would shift values between counters without
		// raising any error.
		playerAvatarCount = input.ReadInt();
		level = input.ReadInt();
		xp = input.ReadInt();
		token = input.ReadInt();
		energy = input.ReadInt();
		playerFriendCount = input.ReadInt();
		findable = input.ReadBool();
		findableDuration = input.ReadInt();
		externalSites = input.ReadObjectList<GSFPlayerExternalSite>();
	}
	
}

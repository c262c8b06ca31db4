/*
 * Carries IDs, three strings and two ID lists for one avatar registration call, and returns a
 * player avatar object with two integer counters. Each message writes its base members and then
 * its own fields in declaration order. DeserializeMembers reads them in that same order and reads
 * the lists through ReadObjectList of GSFOID.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFRegisterAvatarForRegistrationSvc : GSFClientService
{
	public GSFRegisterAvatarForRegistrationSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerID;
	public string secretCode;
	public string name;
	public string bio;
	public GSFOID avatarID;
	/// <summary>
	/// The two ID lists share an element type. Swapping their order in just one method would still
	/// read without error but would exchange their contents.
	/// </summary>
	public List<GSFOID> givenInventoryIds;
	public List<GSFOID> givenItemSlotIds;

	/// <summary>
	/// This is the request's only constructor, so all seven values have to be supplied;
	/// DeserializeMembers overwrites all of them on read.
	/// </summary>
	public GSFRequest
		(GSFOID playerID, string secretCode, string name, string bio, GSFOID avatarID,
		List<GSFOID> givenInventoryIds, List<GSFOID> givenItemSlotIds)
	{
		this.playerID = playerID;
		this.secretCode = secretCode;
		this.name = name;
		this.bio = bio;
		this.avatarID = avatarID;
		this.givenInventoryIds = givenInventoryIds;
		this.givenItemSlotIds = givenItemSlotIds;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerID);
		output.Write(secretCode);
		output.Write(name);
		output.Write(bio);
		output.Write(avatarID);
		output.Write(givenInventoryIds);
		output.Write(givenItemSlotIds);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		secretCode = input.ReadString();
		name = input.ReadString();
		bio = input.ReadString();
		avatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
		givenInventoryIds = input.ReadObjectList<GSFOID>();
		givenItemSlotIds = input.ReadObjectList<GSFOID>();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public GSFPlayerAvatar playerAvatar;
	public int invalidCodeCount;
	public int invalidCodeThreshold;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerAvatar);
		output.Write(invalidCodeCount);
		output.Write(invalidCodeThreshold);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerAvatar = (GSFPlayerAvatar)input.ReadObject(typeof(GSFPlayerAvatar));
		invalidCodeCount = input.ReadInt();
		invalidCodeThreshold = input.ReadInt();
	}
}
#endregion
}

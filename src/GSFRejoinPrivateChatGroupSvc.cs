/*
 * Sends one chat group ID and receives a list of group members. The using directive supplies List
 * for the response field, which is read with ReadObjectList of GSFPlayerGroupMember after the base
 * members.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFRejoinPrivateChatGroupSvc : GSFClientService
{
	public GSFRejoinPrivateChatGroupSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerChatGroupId;

	public GSFRequest(GSFOID playerChatGroupId)
	{
		this.playerChatGroupId = playerChatGroupId;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerChatGroupId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// The list is null on a new response and is set only by DeserializeMembers; SerializeMembers
	/// writes whatever it currently holds.
	/// </summary>
	public List<GSFPlayerGroupMember> playerChatGroupMembers;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerChatGroupMembers);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerChatGroupMembers = input.ReadObjectList<GSFPlayerGroupMember>();
	}
}
#endregion
}

/*
 * Sends a token string and a numeric player ID, and gets back a player, a player account and a
 * list of player avatars. The request writes its base members, then gasToken, then playerID. The
 * response reads its two objects and the list in the order SerializeMembers writes them.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFRegistrationRecordSvc : GSFClientService
{
	public GSFRegistrationRecordSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public string gasToken;
	/// <summary>
	/// Here the player ID is a long that goes through the long write and ReadLong, unlike the
	/// GSFOID player IDs used by the other services.
	/// </summary>
	public long playerID;

	public GSFRequest(string gasToken, long playerID)
	{
		this.gasToken = gasToken;
		this.playerID = playerID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(gasToken);
		output.Write(playerID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		gasToken = input.ReadString();
		playerID = input.ReadLong();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public GSFPlayer player;
	public GSFPlayerAccount playerAccount;
	public List<GSFPlayerAvatar> playerAvatars;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(player);
		output.Write(playerAccount);
		output.Write(playerAvatars);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		player = (GSFPlayer)input.ReadObject(typeof(GSFPlayer));
		playerAccount = (GSFPlayerAccount)input.ReadObject(typeof(GSFPlayerAccount));
		playerAvatars = input.ReadObjectList<GSFPlayerAvatar>();
	}
}
#endregion
}

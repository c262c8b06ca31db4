/*
 * Sends a chat group ID and then a player ID after the base fields, and expects a response
 * carrying only the base response members.
 */
using System.Data.Common;

public class GSFSendPrivateChatGroupInviteSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerChatGroupId;
		public GSFOID playerId;

		public GSFRequest(GSFOID playerChatGroupId, GSFOID playerId)
		{
			this.playerChatGroupId = playerChatGroupId;
			this.playerId = playerId;
		}

		/// <summary>
		/// Both fields are GSFOIDs, so changing this order without the read order would silently
		/// swap group and player.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerChatGroupId);
			output.Write(playerId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}

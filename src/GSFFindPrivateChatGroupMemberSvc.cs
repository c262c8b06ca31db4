/// <summary>
/// Sends a chat-group ID and a player ID and receives one GSFPlayerGroupMember. Each class writes
/// its base members before its own fields and reads them back in the same order.
/// </summary>
public class GSFFindPrivateChatGroupMemberSvc : GSFClientService
{
	public GSFFindPrivateChatGroupMemberSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerChatGroupId;
		public GSFOID playerId;

		public GSFRequest( GSFOID playerChatGroupId, GSFOID playerId ) : base()
		{
			this.playerChatGroupId = playerChatGroupId;
			this.playerId = playerId;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerChatGroupId );
			output.Write( playerId );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
			// Both request fields are GSFOID, so reading them in reverse order would still succeed
			// and would simply swap the group ID and the player ID.
			playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerGroupMember playerChatGroupMember;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerChatGroupMember );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerChatGroupMember = (GSFPlayerGroupMember)input.ReadObject(typeof(GSFPlayerGroupMember));
		}
	}
}

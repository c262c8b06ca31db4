/*
 * Carries a list of player ids and three flags for a home-invitation call; the response adds
 * nothing beyond its base fields.
 */
using System.Collections.Generic;

public class GSFManageHomeInvitationsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> playerIDs;
		public bool isInviteOrAccept;
		public bool isHost;
		public bool permanent;
		
		public GSFRequest(List<GSFOID> playerIDs, bool isInviteOrAccept, bool isHost, bool permanent)
		{
			this.playerIDs = playerIDs;
			this.isInviteOrAccept = isInviteOrAccept;
			this.isHost = isHost;
			this.permanent = permanent;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerIDs);
			output.Write(isInviteOrAccept);
			output.Write(isHost);
			output.Write(permanent);
		}
		
		/// <summary>
		/// The three booleans are read by position, so swapping isInviteOrAccept, isHost and
		/// permanent on one side only would silently exchange their values without any error.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerIDs = input.ReadObjectList<GSFOID>();
			isInviteOrAccept = input.ReadBool();
			isHost = input.ReadBool();
			permanent = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		
		public GSFResponse()
			: base()
		{
		}
		
		
	}
	
}

/*
 * Sends a list of invitee player IDs and a player quest ID. The response adds nothing to the base
 * response.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Send a quest invitation to a player.
/// </summary>
public class GSFSendQuestInviteSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> inviteePlayerIDs;
		public GSFOID playerQuestID;

		public GSFRequest(List<GSFOID> inviteePlayerIDs, GSFOID playerQuestID)
		{
			this.inviteePlayerIDs = inviteePlayerIDs;
			this.playerQuestID = playerQuestID;
		}

		/// <summary>
		/// The list is written before the quest ID. DeserializeMembers reads a GSFOID list first
		/// and then a single GSFOID, so both methods must keep this order.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(inviteePlayerIDs);
			output.Write(playerQuestID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			inviteePlayerIDs = input.ReadObjectList<GSFOID>();
			playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}

/*
 * Sends a village ID and a receiver player ID, and gets back two invite IDs, one for the sender
 * side and one for the receiver side. Each class writes its two GSFOID fields after the base
 * members and reads them back in the same order.
 */
using System.Data.Common;

/// <summary>
/// Send a village invitation to a player.
/// </summary>
public class GSFSendVillageInviteSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID villageID;
		public GSFOID receiverPlayerID;

		public GSFRequest(GSFOID villageID, GSFOID receiverPlayerID)
		{
			this.villageID = villageID;
			this.receiverPlayerID = receiverPlayerID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(villageID);
			output.Write(receiverPlayerID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
			receiverPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID senderVillageInviteID;
		public GSFOID receiverVillageInviteID;

		/// <summary>
		/// The sender invite ID goes first. Both fields are GSFOIDs, so a mismatch between this
		/// order and the read order would swap the two IDs with no type error.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(senderVillageInviteID);
			output.Write(receiverVillageInviteID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			senderVillageInviteID = (GSFOID)input.ReadObject(typeof(GSFOID));
			receiverVillageInviteID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

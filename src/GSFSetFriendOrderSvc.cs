/*
 * Sends two ID lists, one for player friends and one for NPC friends. It receives five lists:
 * player friend records, player IDs that are not friends, NPC records, invalid NPC IDs and NPC IDs
 * that are not friends. Every field is a list, written whole and read back with ReadObjectList of
 * its element type in declaration order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Set the friends order.
/// </summary>
public class GSFSetFriendOrderSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> friendPlayerIDs;
		public List<GSFOID> friendNpcIDs;

		public GSFRequest(List<GSFOID> friendPlayerIDs, List<GSFOID> friendNpcIDs)
		{
			this.friendPlayerIDs = friendPlayerIDs;
			this.friendNpcIDs = friendNpcIDs;
		}

		/// <summary>
		/// Both request lists are GSFOID lists, so writing them in a different order than
		/// DeserializeMembers reads them would swap players and NPCs.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(friendPlayerIDs);
			output.Write(friendNpcIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			friendPlayerIDs = input.ReadObjectList<GSFOID>();
			friendNpcIDs = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFPlayerFriend> playerFriends;
		public List<GSFOID> nonfriendPlayerIDs;
		public List<GSFNPC> friendNPCs;
		public List<GSFOID> invalidNpcIDs;
		public List<GSFOID> nonfriendNpcIDs;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerFriends);
			output.Write(nonfriendPlayerIDs);
			output.Write(friendNPCs);
			output.Write(invalidNpcIDs);
			output.Write(nonfriendNpcIDs);
		}

		/// <summary>
		/// Three of these lists share the GSFOID element type, so these reads must match
		/// SerializeMembers exactly, or the non-friend and invalid IDs would be silently exchanged.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerFriends = input.ReadObjectList<GSFPlayerFriend>();
			nonfriendPlayerIDs = input.ReadObjectList<GSFOID>();
			friendNPCs = input.ReadObjectList<GSFNPC>();
			invalidNpcIDs = input.ReadObjectList<GSFOID>();
			nonfriendNpcIDs = input.ReadObjectList<GSFOID>();
		}
	}
}

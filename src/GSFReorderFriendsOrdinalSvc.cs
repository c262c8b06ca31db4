/// <summary>
/// Sends an ordered list of friend identifiers and receives five lists back: player friend records,
/// player IDs reported as non-friends, NPC records, NPC IDs marked invalid and NPC IDs reported as
/// non-friends. Each message serializes base fields first, then its own in a fixed sequence the
/// reading side repeats.
/// </summary>
public class GSFReorderFriendsOrdinalSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		/// <summary>
		/// The list is sent in the order given; nothing here sorts or deduplicates it.
		/// </summary>
		public System.Collections.Generic.List<GSFOID> friendIDs;

		public GSFRequest(System.Collections.Generic.List<GSFOID> friendIDs)
		{
			this.friendIDs = friendIDs;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(friendIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			friendIDs = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFPlayerFriend> playerFriends;
		public System.Collections.Generic.List<GSFOID> nonfriendPlayerIDs;
		public System.Collections.Generic.List<GSFNPC> friendNPCs;
		public System.Collections.Generic.List<GSFOID> invalidNpcIDs;
		public System.Collections.Generic.List<GSFOID> nonfriendNpcIDs;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerFriends);
			output.Write(nonfriendPlayerIDs);
			output.Write(friendNPCs);
			output.Write(invalidNpcIDs);
			output.Write(nonfriendNpcIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Three of the five lists share the element type GSFOID, so a reordered read would not
			// fail but would put IDs into the wrong list.
			playerFriends = input.ReadObjectList<GSFPlayerFriend>();
			nonfriendPlayerIDs = input.ReadObjectList<GSFOID>();
			friendNPCs = input.ReadObjectList<GSFNPC>();
			invalidNpcIDs = input.ReadObjectList<GSFOID>();
			nonfriendNpcIDs = input.ReadObjectList<GSFOID>();
		}
	}
}

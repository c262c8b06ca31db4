/*
 * Request and response for an NPC friend-request call. The request names an NPC, a player item and
 * a flag, and the response returns a list of player items. Each side writes its base fields and
 * then its own in a fixed order, and reads them back the same way.
 */
using System.Collections.Generic;

public class GSFManageNpcFriendRequestSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID npcID;
		public GSFOID playerItemID;
		public bool friendRequest;
		
		public GSFRequest(GSFOID npcID, GSFOID playerItemID, bool friendRequest)
		{
			this.npcID = npcID;
			this.playerItemID = playerItemID;
			this.friendRequest = friendRequest;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(npcID);
			output.Write(playerItemID);
			output.Write(friendRequest);
		}
		
		/// <summary>
		/// Both ids come through ReadObject with a cast, so the stream must hold a GSFOID at each
		/// of those positions.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerItemID = (GSFOID)input.ReadObject(typeof(GSFOID));
			friendRequest = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Only DeserializeMembers fills this, through ReadObjectList; the constructor leaves it
		/// unset.
		/// </summary>
		public List<GSFPlayerItem> playerItems;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerItems);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerItems = input.ReadObjectList<GSFPlayerItem>();
		}
	}
	
}

/*
 * Request and response pair for an inventory query. The request sends an optional containerID and
 * two optional GSFOID lists, itemCategoryIDs and playerItemIDs, and the response returns a list of
 * GSFPlayerItem. Every field follows the base members on the wire in declaration order and is read
 * back in that order.
 */
using System.Collections.Generic;

public class GSFGetInventoryObjectsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID containerID;
		public List<GSFOID> itemCategoryIDs;
		public List<GSFOID> playerItemIDs;
		
		/// <summary>
		/// Each argument defaults to null, so a caller can name only the filters it needs, for
		/// example new GSFRequest(itemCategoryIDs: ids). SerializeMembers still passes all three
		/// fields to output.Write, in their fixed slots.
		/// </summary>
		public GSFRequest(GSFOID containerID = null, List<GSFOID> itemCategoryIDs = null, List<GSFOID> playerItemIDs = null) {
			this.containerID = containerID;
			this.itemCategoryIDs = itemCategoryIDs;
			this.playerItemIDs = playerItemIDs;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(containerID);
			output.Write( itemCategoryIDs );
			output.Write( playerItemIDs );
		}
		
		/// <summary>
		/// The two lists share the element type GSFOID, so only their position separates them;
		/// reading them in the other order would silently swap categories and items.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			containerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
			itemCategoryIDs = input.ReadObjectList<GSFOID>();
			playerItemIDs = input.ReadObjectList<GSFOID>();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerItem> playerItems;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerItems );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerItems = input.ReadObjectList<GSFPlayerItem>();
		}
	}
}

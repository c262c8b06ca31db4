/*
 * Defines the request and response messages for a client service call. The request carries two
 * GSFOID values, playerContainerID and then playerID, and the response carries a list of
 * GSFPlayerItem. Each nested message writes its base members first and then its own fields, and
 * reads them back in that same order, so the two methods must change together.
 */
using System.Collections.Generic;

public class GSFGetDecoratedUserStoreItemsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerContainerID;
		public GSFOID playerID;
		
		public GSFRequest(GSFOID playerContainerID, GSFOID playerID) {
			this.playerContainerID = playerContainerID;
			this.playerID = playerID;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerContainerID);
			output.Write(playerID);
		}
		
		/// <summary>
		/// Both values are GSFOID, so only their position tells them apart; swapping these two
		/// reads would silently exchange the container and the player.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerContainerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerItem> decoratedItems;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( decoratedItems );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			decoratedItems = input.ReadObjectList<GSFPlayerItem>();
		}
	}
}

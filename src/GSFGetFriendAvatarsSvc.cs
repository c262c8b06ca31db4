/*
 * Request and response pair that looks up avatars for one friend: the request sends
 * friendPlayerID, and the response returns a list of GSFPlayerAvatar followed by activeAvatarId.
 * Each message writes its base members first, then its fields in declaration order, and reads them
 * back in that order.
 */
using System.Collections.Generic;

public class GSFGetFriendAvatarsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID friendPlayerID;
		
		public GSFRequest(GSFOID friendPlayerID) {
			this.friendPlayerID = friendPlayerID;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(friendPlayerID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			friendPlayerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerAvatar> avatars;
		public GSFOID activeAvatarId;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( avatars );
			output.Write(activeAvatarId);
		}
		
		/// <summary>
		/// The list is read before the GSFOID because SerializeMembers writes avatars first, and
		/// both methods must keep that order.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			avatars = input.ReadObjectList<GSFPlayerAvatar>();
			activeAvatarId = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
}

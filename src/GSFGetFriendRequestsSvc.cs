/*
 * Request and response pair whose request adds no fields of its own. The response returns the
 * friend requests as a list of GSFPlayerFriend, serialized after the base response members and
 * read back from that same position.
 */
using System.Collections.Generic;

public class GSFGetFriendRequestsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerFriend> friendRequests;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( friendRequests );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			friendRequests = input.ReadObjectList<GSFPlayerFriend>();
		}
	}
}

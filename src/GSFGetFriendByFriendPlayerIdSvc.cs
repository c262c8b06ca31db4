/// <summary>
/// Request and response pair that fetches one friend record by the friend's player GSFOID. The
/// request sends friendPlayerID, and the response returns a GSFPlayerFriend and an onlineStatus
/// value, which is itself typed as GSFOID. Each message writes its base members, then its fields in
/// declaration order, and reads them back in that same order.
/// </summary>
public class GSFGetFriendByFriendPlayerIdSvc : GSFClientService {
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
		public GSFPlayerFriend playerFriend;
		public GSFOID onlineStatus;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerFriend );
			output.Write(onlineStatus);
		}
		
		/// <summary>
		/// Each ReadObject result is cast to the type passed in, and the two reads follow the write
		/// order of SerializeMembers.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerFriend = (GSFPlayerFriend) input.ReadObject( typeof(GSFPlayerFriend) );
			onlineStatus = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
}

/*
 * Request and response pair that sends a list of friend GSFOID values and receives a list of
 * GSFPlayerVoted. Each side carries one list field, placed after the base members and read back
 * with ReadObjectList from that same position.
 */
using System.Collections.Generic;

public class GSFGetFriendsPlayerVotedsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public List<GSFOID> friendOIDs;
		
		/// <summary>
		/// The list is stored by reference, not copied, so any change the caller makes to it before
		/// serialization is what gets sent.
		/// </summary>
		public GSFRequest(List<GSFOID> friendOIDs) {
			this.friendOIDs = friendOIDs;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( friendOIDs );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			friendOIDs = input.ReadObjectList<GSFOID>();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerVoted> playerVoteList;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerVoteList );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerVoteList = input.ReadObjectList<GSFPlayerVoted>();
		}
	}
}

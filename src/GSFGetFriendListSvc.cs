/*
 * Request and response pair for a paged friend listing: the request sends findableFlag, page and
 * pageSize, and the response returns one page as a list of GSFPlayerFriend. The fields go on the
 * wire after the base members, in declaration order, and are read back in that same order.
 */
using System.Collections.Generic;

public class GSFGetFriendListSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public bool findableFlag;
		public int page;
		public int pageSize;
		
		public GSFRequest(bool findableFlag, int page, int pageSize) {
			this.findableFlag = findableFlag;
			this.page = page;
			this.pageSize = pageSize;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(findableFlag);
			output.Write(page);
			output.Write(pageSize);
		}
		
		/// <summary>
		/// A bool is read first and then two ints, mirroring SerializeMembers. The two ints are
		/// told apart only by position: if one side swapped page and pageSize, a request for page 2
		/// with a page size of 20 would arrive as page 20 with a page size of 2, and nothing would
		/// fail.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			findableFlag = input.ReadBool();
			page = input.ReadInt();
			pageSize = input.ReadInt();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerFriend> playerFriends;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerFriends );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerFriends = input.ReadObjectList<GSFPlayerFriend>();
		}
	}
}

/*
 * Looks up player accounts by a list of Facebook IDs, and the response splits the results into two
 * account lists. Each nested class writes its members after the base class's members and reads
 * them back in exactly that order, so the write and read sequences must change together.
 */
using System.Collections.Generic;

public class GSFListPlayerAccountsByFacebookIDsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public List<string> facebookIDs;

		public GSFRequest( List<string> facebookIDs ) {
			this.facebookIDs = facebookIDs;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(facebookIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			facebookIDs = input.ReadObjectList<string>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerAccount> friendPlayerAccounts;
		public List<GSFPlayerAccount> nonfriendPlayerAccounts;
		
		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(friendPlayerAccounts);
			output.Write(nonfriendPlayerAccounts);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// The friend list is read first because it was written first; swapping either side
			// alone would put each list into the other field.
			friendPlayerAccounts = input.ReadObjectList<GSFPlayerAccount>();
			nonfriendPlayerAccounts = input.ReadObjectList<GSFPlayerAccount>();
		}
	}
}

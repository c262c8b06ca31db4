/*
 * Request and response pair for a home-invitation query on one player. The request sends playerID
 * followed by two flags, isHost and isStatusPending, and the response returns a list of
 * GSFPlayerHomeInvite. On both write and read, the fields follow the base members in declaration
 * order.
 */
using System.Collections.Generic;

public class GSFGetHomeInvitationsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerID;
		public bool isHost;
		public bool isStatusPending;
		
		public GSFRequest(GSFOID playerID, bool isHost, bool isStatusPending) {
			this.playerID = playerID;
			this.isHost = isHost;
			this.isStatusPending = isStatusPending;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerID);
			output.Write(isHost);
			output.Write(isStatusPending);
		}
		
		/// <summary>
		/// The two bools are read in write order, isHost then isStatusPending. Because both are
		/// bools, a swap on one side would raise no error but would exchange the two flags.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
			isHost = input.ReadBool();
			isStatusPending = input.ReadBool();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerHomeInvite> playerHomeInvites;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerHomeInvites );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerHomeInvites = input.ReadObjectList<GSFPlayerHomeInvite>();
		}
	}
}

/*
 * Request and response pair that sends a list of message GSFOID values and receives a list of
 * GSFPlayerEmailMessage. Each side puts its one list after the base members and reads it back from
 * that position with ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetInboxMessageSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public List<GSFOID> playerMessageIDs;
		
		/// <summary>
		/// The caller's list is stored by reference, so any change the caller makes to it before
		/// serialization is what gets sent.
		/// </summary>
		public GSFRequest(List<GSFOID> playerMessageIDs) {
			this.playerMessageIDs = playerMessageIDs;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerMessageIDs );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerMessageIDs = input.ReadObjectList<GSFOID>();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerEmailMessage> messages;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( messages );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			messages = input.ReadObjectList<GSFPlayerEmailMessage>();
		}
	}
}

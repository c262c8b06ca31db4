/*
 * Asks for the player items tied to sending attachments to one friend player, who is identified by
 * object ID. Each side serializes its base members first and then its single field, and reads them
 * back in the same order.
 */
using System.Collections.Generic;

public class GSFListSendingPlayerAttachmentItemsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID friendPlayerID;

		public GSFRequest( GSFOID friendPlayerID ) {
			this.friendPlayerID = friendPlayerID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(friendPlayerID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerItem> playerItems;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
		    // Writes the whole item list as one value, which DeserializeMembers reads back with
		    // ReadObjectList using the same element type.
		    output.Write(playerItems);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
		    playerItems = input.ReadObjectList<GSFPlayerItem>();
		}
	}
}

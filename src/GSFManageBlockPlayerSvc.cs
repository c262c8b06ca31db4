
/// <summary>
/// Sends a friend player's object ID and an integer status to manage blocking that player, and the
/// response adds no fields. The request writes the ID and then the status after the base members,
/// and reads them back in that order.
/// </summary>
public class GSFManageBlockPlayerSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID friendPlayerID;
		public int status;

		public GSFRequest( GSFOID friendPlayerID, int status ) {
			this.friendPlayerID = friendPlayerID;
			this.status = status;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(friendPlayerID);
			output.Write(status);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			status = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {

		public GSFResponse() {	
		}
	}
}

/*
 * Lists the players in one village. The request sends the village ID and the response returns the
 * players as one list, with base members first on both write and read, followed by the class's own
 * field.
 */
using System.Collections.Generic;

public class GSFListVillageUsersSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID villageID;

		public GSFRequest( GSFOID villageID ) {
			this.villageID = villageID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(villageID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayer> villageUsers;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(villageUsers);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// The GSFPlayer element type matches the declared list, so the result assigns without
			// conversion.
			villageUsers = input.ReadObjectList<GSFPlayer>();
		}
	}
}

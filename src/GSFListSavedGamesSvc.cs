/*
 * Lists saved games. The request adds no fields and no serialization overrides, so only base-class
 * members are sent, and the response adds one list of game info records.
 */
using System.Collections.Generic;

public class GSFListSavedGamesSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {

		public GSFRequest() {
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFGameInfo> listSavedGames;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(listSavedGames);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			listSavedGames = input.ReadObjectList<GSFGameInfo>();
		}
	}
}


/// <summary>
/// Loads one saved game state, which the request names by object ID, and the response returns one
/// game info record. Both classes write their base members first, then their field, and read them
/// back in that order.
/// </summary>
public class GSFLoadGameSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerGameStateID;

		public GSFRequest( GSFOID playerGameStateID ) {
			this.playerGameStateID = playerGameStateID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(playerGameStateID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			playerGameStateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFGameInfo gameStateInfo;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(gameStateInfo);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Reads a single object rather than a list, matching the single Write of
			// gameStateInfo, and the cast fixes its type to GSFGameInfo.
			gameStateInfo = (GSFGameInfo)input.ReadObject(typeof(GSFGameInfo));
		}
	}
}

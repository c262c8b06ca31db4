/// <summary>
/// Request and response pair that fetches one player's GSFPlayerMaze: the request sends a single
/// playerID and the response carries one maze object. Each message writes its base members and then
/// its one field, and deserialization reads them back in the same order, casting each ReadObject
/// result to the type it asked for.
/// </summary>
public class GSFGetHomeMazeSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerID;
		
		public GSFRequest(GSFOID playerID) {
			this.playerID = playerID;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerID = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFPlayerMaze maze;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( maze );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			maze = (GSFPlayerMaze) input.ReadObject( typeof(GSFPlayerMaze) );
		}
	}
}

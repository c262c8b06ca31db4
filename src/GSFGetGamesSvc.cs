/*
 * Request and response pair whose request adds no fields and whose response returns a list of
 * GSFGame, written after the base response members and read back from the same position.
 */
using System.Collections.Generic;

public class GSFGetGamesSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFGame> games;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( games );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			games = input.ReadObjectList<GSFGame>();
		}
	}
}

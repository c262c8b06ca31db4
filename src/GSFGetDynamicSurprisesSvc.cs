/*
 * Request and response pair for a call keyed by one zone: the request sends a single zoneId and
 * the response returns a list of GSFDynamicSurprise. Both nested types extend the shared client
 * request and response bases. Each calls the base serialize or deserialize step before handling
 * its own field, so the base members always come first on the wire.
 */
using System.Collections.Generic;

public class GSFGetDynamicSurprisesSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID zoneId;
		
		public GSFRequest(GSFOID zoneId) {
			this.zoneId = zoneId;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(zoneId);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			zoneId = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFDynamicSurprise> dynamicSurprises;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( dynamicSurprises );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			dynamicSurprises = input.ReadObjectList<GSFDynamicSurprise>();
		}
	}
}

/*
 * Request and response pair whose request carries only the base request members and whose response
 * returns a list of GSFGeographicalLocation, serialized right after the base response members and
 * read back in that same order.
 */
using System.Collections.Generic;

public class GSFGetGeographicalLocationsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFGeographicalLocation> locations;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( locations );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			locations = input.ReadObjectList<GSFGeographicalLocation>();
		}
	}
}

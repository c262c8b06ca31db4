/*
 * Request and response pair that returns a list of GSFHomeTheme. Its request adds no fields, and
 * both nested types extend GSFService's request and response bases instead of GSFClientService's.
 */
using System.Collections.Generic;

public class GSFGetHomeThemesSvc : GSFClientService {
	public class GSFRequest : GSFService.GSFRequest{
	}
	
	public class GSFResponse : GSFService.GSFResponse {
		public List<GSFHomeTheme> homeThemes;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( homeThemes );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			homeThemes = input.ReadObjectList<GSFHomeTheme>();
		}
	}
}

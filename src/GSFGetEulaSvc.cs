/// <summary>
/// Request and response pair for fetching a GSFEula: the request sends an int version and the
/// response reads back one GSFEula object. Each side writes its base members first, then its own
/// field, and reads them in the same order.
/// </summary>
public class GSFGetEulaSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public int version;
		
		public GSFRequest(int version) {
			this.version = version;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(version);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			// ReadInt must match the int written by output.Write(version), so changing the field's
			// type means changing both methods.
			version = input.ReadInt();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFEula eula;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( eula );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			eula = (GSFEula) input.ReadObject( typeof(GSFEula) );
		}
	}
}

/*
 * Request and response pair for fetching GSFCrispAction entries with no request parameters, so
 * only the base request members go on the wire. The response holds a list read back with
 * ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetCrispActionsSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		
		public GSFRequest(){
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFCrispAction> crispActions;
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(crispActions);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			crispActions = input.ReadObjectList<GSFCrispAction>();
		}
	}
}

/*
 * Request and response pair for listing craftable types. The request has no fields of its own, so
 * only its base members are serialized, and the response carries a list of GSFCraftableType.
 */
using System.Collections.Generic;

public class GSFGetCraftableTypesSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		
		public GSFRequest(){
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFCraftableType> craftedTypes;
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(craftedTypes);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			craftedTypes = input.ReadObjectList<GSFCraftableType>();
		}
	}
}

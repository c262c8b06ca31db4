/*
 * Request and response pair for listing currencies. The request adds nothing to its base members,
 * and the response writes its currency list after the base response members and reads it back from
 * that position.
 */
using System.Collections.Generic;

public class GSFGetCurrenciesSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		
		public GSFRequest(){
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFCurrency> currencies;
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(currencies);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			currencies = input.ReadObjectList<GSFCurrency>();
		}
	}
}

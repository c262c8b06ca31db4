/// <summary>
/// Request and response pair whose request adds no fields and whose response returns a list of
/// GSFPlayerAccount. Both nested types derive from GSFService's request and response bases rather
/// than GSFClientService's, so the request serializes only what that base writes.
/// </summary>
public class GSFGetFriendAccountsByBirthdaySvc : GSFClientService {
	public class GSFRequest : GSFService.GSFRequest{
	}
	
	public class GSFResponse : GSFService.GSFResponse {
		public System.Collections.Generic.List<GSFPlayerAccount> friendAccounts;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( friendAccounts );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			friendAccounts = input.ReadObjectList<GSFPlayerAccount>();
		}
	}
}

/// <summary>
/// Request and response pair whose request adds no fields and whose response carries two ints,
/// sentCount and then receivedCount. They are written after the base members and read back in that
/// same order; because both are ints, only their position tells them apart.
/// </summary>
public class GSFGetFriendshipRequestCountsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public int sentCount;
		public int receivedCount;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(sentCount);
			output.Write(receivedCount);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			sentCount = input.ReadInt();
			receivedCount = input.ReadInt();
		}
	}
}


/// <summary>
/// Sends two boolean options, named flag and evict, for locking a home and receives a boolean
/// status back. Each class writes its base members first, then its own fields in declaration order,
/// and reads them back in that order.
/// </summary>
public class GSFLockHomeSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		
		public bool flag;
		public bool evict;

		public GSFRequest( bool flag, bool evict ) {
			this.flag = flag;
			this.evict = evict;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(flag);
			output.Write(evict);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// flag is read before evict to match the write order. Both are bools, so swapping them
			// would not fail but would exchange their meanings.
			flag = input.ReadBool();
			evict = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public bool status;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(status);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			status = input.ReadBool();
		}
	}
}

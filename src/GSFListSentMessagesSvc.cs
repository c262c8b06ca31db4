/*
 * Paged listing of sent messages. The request carries a subject-only flag, a page number and a
 * page size, and the response holds one list of email message records. Fields are written after
 * the base members in declaration order and read back in that order.
 */
using System.Collections.Generic;

public class GSFListSentMessagesSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public bool subjectOnly;
		public int pageNo;
		public int pageSize;

		public GSFRequest( bool subjectOnly, int pageNo, int pageSize ) {
			this.subjectOnly = subjectOnly;
			this.pageNo = pageNo;
			this.pageSize = pageSize;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(subjectOnly);
			output.Write(pageNo);
			output.Write(pageSize);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Reads a bool, an int and an int in the order they were written. For a request built
			// as (true, 2, 20), the stream after the base members holds true, 2, 20, and the same
			// values are restored.
			subjectOnly = input.ReadBool();
			pageNo = input.ReadInt();
			pageSize = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerEmailMessage> messages;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(messages);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			messages = input.ReadObjectList<GSFPlayerEmailMessage>();
		}
	}
}

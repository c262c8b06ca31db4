/*
 * Lists the item categories of one store. The request sends the store ID and the response returns
 * a list of item category records, with each side serializing its base members first and its own
 * field after them.
 */
using System.Collections.Generic;

public class GSFListStoreCategoriesSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID storeID;

		public GSFRequest(GSFOID storeID) {
			this.storeID = storeID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(storeID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Restores storeID from the object written by SerializeMembers, and the explicit cast
			// ties the read to the GSFOID type.
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {

		public List<GSFItemCategory> categories;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(categories);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			categories = input.ReadObjectList<GSFItemCategory>();
		}
	}
}

/*
 * Lists a store's inventory. The request names only the store, with no category, and the response
 * returns the store items as one list. On both write and read, each class's field follows the base
 * members.
 */
using System.Collections.Generic;

public class GSFListStoreInventorySvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID storeID;

		public GSFRequest( GSFOID storeID ) {
			this.storeID = storeID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(storeID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFStoreItem> storeItems;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(storeItems);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Reads the list with the element type the response declares, matching the single
			// Write call in SerializeMembers.
			storeItems = input.ReadObjectList<GSFStoreItem>();
		}
	}
}

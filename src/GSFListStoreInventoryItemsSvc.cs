/*
 * Lists the store items of one category within one store. The request writes the store ID and then
 * the category ID after the base members, and the response carries a single list of store items.
 * Each read sequence mirrors its write sequence.
 */
using System.Collections.Generic;

public class GSFListStoreInventoryItemsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID storeID;
		public GSFOID categoryID;

		public GSFRequest( GSFOID storeID, GSFOID categoryID ) {
			this.storeID = storeID;
			this.categoryID = categoryID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(storeID);
			output.Write(categoryID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Both IDs share a type, so reading them in the wrong order would not fail; it would
			// silently swap store and category.
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			categoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
			storeItems = input.ReadObjectList<GSFStoreItem>();
		}
	}
}

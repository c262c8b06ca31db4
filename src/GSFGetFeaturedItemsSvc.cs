/*
 * Request and response pair for a store-item query: the request sends storeID and then the getAll
 * flag, and the response returns a list of GSFStoreItem. Serialization writes the base members
 * first and then the fields in declaration order. Deserialization reads them back in that same
 * order.
 */
using System.Collections.Generic;

public class GSFGetFeaturedItemsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID storeID;
		public bool getAll;
		
		public GSFRequest(GSFOID storeID, bool getAll) {
			this.storeID = storeID;
			this.getAll = getAll;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(storeID);
			output.Write(getAll);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			storeID = (GSFOID) input.ReadObject( typeof(GSFOID) );
			// The bool is read after the GSFOID to match the write order; reversing either side
			// would misalign every later value in the stream.
			getAll = input.ReadBool();
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFStoreItem> storeItems;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( storeItems );
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			storeItems = input.ReadObjectList<GSFStoreItem>();
		}
	}
}

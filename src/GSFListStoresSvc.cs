/*
 * Lists stores for a zone and an NPC, both given as object IDs in the request, and the response
 * returns a list of store records. Serialization appends the fields after the base members, and
 * deserialization takes them back in the same order.
 */
using System.Collections.Generic;

public class GSFListStoresSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		
		public GSFOID zoneID;
        public GSFOID npcID;

        public GSFRequest(GSFOID zoneID, GSFOID npcID) {
			this.zoneID = zoneID;
            this.npcID = npcID;
        }

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(zoneID);
            output.Write(npcID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// zoneID is read first because it was written first. Both fields are GSFOID, so
			// reversing one side alone would exchange them without raising an error.
			zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
            npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFStore> stores;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(stores);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			stores = input.ReadObjectList<GSFStore>();
		}
	}
}

/*
 * Lists the spawn entries of a quest. The request sends two object IDs, and the response returns
 * the player quest ID with a spawned-item list and an item list. Base members are written first,
 * then fields in declaration order, and deserialization reads the same sequence.
 */
using System.Collections.Generic;

public class GSFListQuestSpawnIDsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerQuestID;
		public GSFOID questID;

		public GSFRequest( GSFOID playerQuestID, GSFOID questID ) {
			this.playerQuestID = playerQuestID;
			this.questID = questID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(playerQuestID);
			output.Write(questID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Both fields are GSFOID, so reading them in the wrong order would not fail; it would
			// silently exchange the two IDs.
			playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
			questID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFOID playerQuestID;
        public List<GSFSpawnedItem> spawnIDs;
        public List<GSFItem> items;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(playerQuestID);
		    output.Write(spawnIDs);
		    output.Write(items);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
		    spawnIDs = input.ReadObjectList<GSFSpawnedItem>();
		    items = input.ReadObjectList<GSFItem>();
		}
	}
}

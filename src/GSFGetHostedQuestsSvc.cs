/*
 * Request and response pair that sends one questStateID and receives a list of GSFOID values named
 * playerQuestIDs. The request writes its GSFOID after the base request members, and the response
 * writes its list after the base response members. Each DeserializeMembers reads back in that same
 * order.
 */
using System.Collections.Generic;

public class GSFGetHostedQuestsSvc : GSFClientService {
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID questStateID;
		
		public GSFRequest(GSFOID questStateID) {
			this.questStateID = questStateID;
		}																			
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(questStateID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			questStateID = (GSFOID) input.ReadObject( typeof(GSFOID) );
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFOID> playerQuestIDs;
		
		public GSFResponse() {}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write( playerQuestIDs );
		}
		
		/// <summary>
		/// The response holds only ids, not quest objects, so it is read with ReadObjectList of
		/// GSFOID.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);
			playerQuestIDs = input.ReadObjectList<GSFOID>();
		}
	}
}

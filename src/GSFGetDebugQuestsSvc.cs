/*
 * Request and response pair for fetching the quests of one quest type, returning a list of
 * GSFQuest. Each message writes its own field after its base members and reads it back in the same
 * order.
 */
using System.Collections.Generic;

public class GSFGetDebugQuestsSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID questTypeID;
		
		public GSFRequest(GSFOID questTypeID){
			this.questTypeID = questTypeID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(questTypeID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			// The cast is needed because ReadObject receives the type as a Type value rather than
			// as a generic parameter.
			questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFQuest> quests;
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(quests);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			quests = input.ReadObjectList<GSFQuest>();
		}
	}
}

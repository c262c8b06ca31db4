/*
 * Lists the plots of one village. The request carries the village ID and the response a list of
 * plot records; each class writes its base members first and reads its own field back in the same
 * position.
 */
using System.Collections.Generic;

public class GSFListVillagePlotsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID villageID;

		public GSFRequest( GSFOID villageID ) {
			this.villageID = villageID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(villageID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFVillagePlot> plotList;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(plotList);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Reads plotList with the GSFVillagePlot element type the field declares, matching the
			// single Write in SerializeMembers.
			plotList = input.ReadObjectList<GSFVillagePlot>();
		}
	}
}

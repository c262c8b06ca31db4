/*
 * Paged listing of a village's items. The request sends the village ID plus an optional page and
 * page size, and the response returns the items with an optional page, page count and total count.
 * The nullable ints are read through ReadObject and cast to int?, which accepts a null reference
 * as well as a boxed int.
 */
using System.Collections.Generic;

public class GSFListVillageItemsSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID villageID;
		public int? page;
		public int? pageSize;

		public GSFRequest( GSFOID villageID, int? page, int? pageSize ) {
			this.villageID = villageID;
			this.page = page;
			this.pageSize = pageSize;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(villageID);
			output.Write(page);
			output.Write(pageSize);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// The cast to int? yields null for a null object and unboxes a boxed int otherwise, so
			// a page written as 3 comes back as 3. This same pattern repeats for every nullable
			// int in both classes.
			page = (int?)input.ReadObject(typeof(int?));
			pageSize = (int?)input.ReadObject(typeof(int?));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFVillageItem> villageItems;
		public int? page;
		public int? pageCount;
		public int? totalCount;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(villageItems);
			output.Write(page);
			output.Write(pageCount);
			output.Write(totalCount);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			villageItems = input.ReadObjectList<GSFVillageItem>();
			page = (int?)input.ReadObject(typeof(int?));
			pageCount = (int?)input.ReadObject(typeof(int?));
			totalCount = (int?)input.ReadObject(typeof(int?));
		}
	}
}

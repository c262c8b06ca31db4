/*
 * Request and response pair for listing the craftable items of one crafted type. The request sends
 * a type ID, and the response carries a list of GSFCraftableItem that is written with Write and
 * read back with ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetCraftableItemsSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		/// <summary>
		/// The null initializer is overwritten by the only constructor and again by
		/// DeserializeMembers, so it never reaches the wire.
		/// </summary>
		public GSFOID craftedTypeID = null;
		
		public GSFRequest(GSFOID craftedTypeID){
            this.craftedTypeID = craftedTypeID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
            output.Write(craftedTypeID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			craftedTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFCraftableItem> craftedItems;
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(craftedItems);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			craftedItems = input.ReadObjectList<GSFCraftableItem>();
		}
	}
}

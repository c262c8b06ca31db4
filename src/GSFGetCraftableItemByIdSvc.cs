/// <summary>
/// Request and response pair for looking up one craftable item by ID. The request serializes a
/// single object ID after its base members, and the response reads one GSFCraftableItem from the
/// same position it was written.
/// </summary>
public class GSFGetCraftableItemByIdSvc : GSFClientService{
	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID craftedItemID;

		public GSFRequest(GSFOID craftedItemID){
			this.craftedItemID = craftedItemID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(craftedItemID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			craftedItemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	
	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFCraftableItem craftedItem;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output){
			base.SerializeMembers(protocol, output);
			output.Write(craftedItem);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input){
			base.DeserializeMembers(protocol, input);
			// The type passed to ReadObject and the cast both name GSFCraftableItem, so changing
			// the field type means changing both.
			craftedItem = (GSFCraftableItem)input.ReadObject(typeof(GSFCraftableItem));
		}
	}
}

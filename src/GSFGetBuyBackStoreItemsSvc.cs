/// <summary>
/// Wraps a buy-back store request and its reply: the request sends a store identifier plus item
/// identifiers, and the response brings back store items. Each nested type writes its base members
/// first, then its own fields, and reads them back in the same order.
/// </summary>
public class GSFGetBuyBackStoreItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID storeID;

		public System.Collections.Generic.List<GSFOID> itemIDs;

		public GSFRequest(GSFOID storeID, System.Collections.Generic.List<GSFOID> itemIDs)
		{
			this.storeID = storeID;
			this.itemIDs = itemIDs;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeID);
			// The list follows storeID here and is read second below, so the two methods must keep
			// the same field order.
			output.Write(this.itemIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.itemIDs = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFStoreItem> storeItems;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeItems);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeItems = input.ReadObjectList<GSFStoreItem>();
		}
	}
}

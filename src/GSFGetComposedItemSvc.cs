/// <summary>
/// Defines the request and response messages for fetching one composed item. The request carries
/// two object IDs and the response carries a single GSFComposedItem. Each message writes its base
/// members first, then its own fields, and reads them back in the same order, so its two methods
/// must change together.
/// </summary>
public class GSFGetComposedItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID object_id;
		public GSFOID friendPlayerID;

		public GSFRequest(GSFOID object_id, GSFOID friendPlayerID)
		{
			this.object_id = object_id;
			this.friendPlayerID = friendPlayerID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(object_id);
			output.Write(friendPlayerID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Reads must mirror the write order, object_id and then friendPlayerID, or the two IDs
			// would come back swapped.
			object_id = (GSFOID)input.ReadObject(typeof(GSFOID));
			friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFComposedItem composedItem;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(composedItem);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			composedItem = (GSFComposedItem)input.ReadObject(typeof(GSFComposedItem));
		}
	}
}

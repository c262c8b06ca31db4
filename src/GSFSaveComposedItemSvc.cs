/// <summary>
/// Uploads a composed item: an inventory identifier, a name, a byte blob with a separate size
/// value, a list of consumed item identifiers, two type identifiers and a style point total, and
/// gets back two identifiers. Both messages serialize base fields first and then their own fields
/// in declaration order, which the read side repeats.
/// </summary>
public class GSFSaveComposedItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID inventoryObjectID;
		public string objectName;
		public byte[] objectBlob;
		/// <summary>
		/// Sent as its own int right after the blob; the constructor stores it as given without
		/// deriving it from objectBlob.Length.
		/// </summary>
		public int blobSize;
		public System.Collections.Generic.List<GSFOID> consumedItemList;
		public GSFOID mimeTypeID;
		public GSFOID objectTypeID;
		public int totalStylePoint;

		public GSFRequest(GSFOID inventoryObjectID, string objectName, byte[] objectBlob, int blobSize, System.Collections.Generic.List<GSFOID> consumedItemList, GSFOID mimeTypeID, GSFOID objectTypeID, int totalStylePoint)
		{
			this.inventoryObjectID = inventoryObjectID;
			this.objectName = objectName;
			this.objectBlob = objectBlob;
			this.blobSize = blobSize;
			this.consumedItemList = consumedItemList;
			this.mimeTypeID = mimeTypeID;
			this.objectTypeID = objectTypeID;
			this.totalStylePoint = totalStylePoint;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(inventoryObjectID);
			output.Write(objectName);
			output.Write(objectBlob);
			output.Write(blobSize);
			output.Write(consumedItemList);
			output.Write(mimeTypeID);
			output.Write(objectTypeID);
			output.Write(totalStylePoint);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			inventoryObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			objectName = input.ReadString();
			objectBlob = input.ReadByteArray();
			blobSize = input.ReadInt();
			consumedItemList = input.ReadObjectList<GSFOID>();
			// mimeTypeID and objectTypeID are both GSFOID, as blobSize and totalStylePoint are
			// both int, so reordering either pair would mix values without failing.
			mimeTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			objectTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			totalStylePoint = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Underscore names are kept as they stand; only their order in the two methods below ties
		/// each to its value in the stream.
		/// </summary>
		public GSFOID player_object_blob_id;
		public GSFOID object_id;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(player_object_blob_id);
			output.Write(object_id);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			player_object_blob_id = (GSFOID)input.ReadObject(typeof(GSFOID));
			object_id = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

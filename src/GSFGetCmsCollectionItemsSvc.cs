/// <summary>
/// Requests the items of one collection by identifier and returns them as a list of collection
/// items. Each nested type writes its base members before its field and reads them in the same
/// order, so a new field must be added at the same position in both methods.
/// </summary>
public class GSFGetCmsCollectionItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID collectionID;

		public GSFRequest(GSFOID collectionID)
		{
			this.collectionID = collectionID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.collectionID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// ReadObject is given the target type, but its result still has to be cast back to
			// GSFOID.
			this.collectionID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFCollectionItem> collectionItems;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.collectionItems);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.collectionItems = input.ReadObjectList<GSFCollectionItem>();
		}
	}
}

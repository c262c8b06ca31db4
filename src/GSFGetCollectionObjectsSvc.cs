/// <summary>
/// Takes a collection identifier and returns a list of player collection objects; it differs from
/// the collection items lookup only in its response list. Each nested type writes its base members,
/// then its own field, and reads them back in that order.
/// </summary>
public class GSFGetCollectionObjectsSvc : GSFClientService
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
			this.collectionID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFPlayerCollectionObject> playerCollectionObjects;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.playerCollectionObjects);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// ReadObjectList must be given the element type that was written, here player
			// collection objects.
			this.playerCollectionObjects = input.ReadObjectList<GSFPlayerCollectionObject>();
		}
	}
}

/// <summary>
/// Sends one collection-item ID in the request and returns one bool in the response. Each class
/// writes its base members before its own field and reads them back in the same sequence.
/// </summary>
public class GSFDropCollectionItemSvc : GSFClientService
{
	public GSFDropCollectionItemSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerCollectionItemID;

		public GSFRequest( GSFOID playerCollectionItemID ) : base()
		{
			this.playerCollectionItemID = playerCollectionItemID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerCollectionItemID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// ReadObject returns an object that is cast to GSFOID here; if it returns an object of
			// another type, the cast throws InvalidCastException.
			playerCollectionItemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isDropped;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( isDropped );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			isDropped = input.ReadBool();
		}
	}
}

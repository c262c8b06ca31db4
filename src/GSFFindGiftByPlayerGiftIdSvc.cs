/// <summary>
/// Sends one gift ID and receives one GSFPlayerGift. Each class writes its base members first and
/// its own field after them.
/// </summary>
public class GSFFindGiftByPlayerGiftIdSvc : GSFClientService
{
	public GSFFindGiftByPlayerGiftIdSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerGiftID;

		public GSFRequest( GSFOID playerGiftID ) : base()
		{
			this.playerGiftID = playerGiftID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerGiftID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// Read in the position SerializeMembers wrote it, directly after the base members, and
			// cast to GSFOID from the object ReadObject returns.
			playerGiftID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerGift playerGift;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerGift );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerGift = (GSFPlayerGift)input.ReadObject(typeof(GSFPlayerGift));
		}
	}
}

/// <summary>
/// Sends one store ID, with the same request layout as GSFEnterStoreSvc. The response declares
/// nothing and serializes only its base-class members.
/// </summary>
public class GSFExitStoreSvc : GSFClientService
{
	public GSFExitStoreSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID storeID;

		public GSFRequest( GSFOID storeID ) : base()
		{
			this.storeID = storeID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( storeID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse() : base()
		{ }
	}
}

/// <summary>
/// Sends one string in the request and receives one bool in the response. Each value is written
/// after its class's base members and read back in the same order.
/// </summary>
public class GSFFilterBadWordSvc : GSFClientService
{
	public GSFFilterBadWordSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string word;

		public GSFRequest( string word ) : base()
		{
			this.word = word;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( word );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// word is read with ReadString, so it travels as a plain string value rather than
			// through ReadObject.
			word = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isBadWord;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( isBadWord );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			isBadWord = input.ReadBool();
		}
	}
}

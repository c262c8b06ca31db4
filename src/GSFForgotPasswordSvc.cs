/// <summary>
/// Sends two strings, loginID and emailAddress, and receives one bool named notificationSent. Each
/// class writes its base members first and reads its own fields back in the order written.
/// </summary>
public class GSFForgotPasswordSvc : GSFClientService
{
	public GSFForgotPasswordSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string loginID;
		public string emailAddress;

		public GSFRequest( string loginID, string emailAddress ) : base()
		{
			this.loginID = loginID;
			this.emailAddress = emailAddress;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( loginID );
			output.Write( emailAddress );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			loginID = input.ReadString();
			// Both values are strings read with ReadString, loginID first and then emailAddress. A
			// swapped read would not fail; it would exchange the two values.
			emailAddress = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool notificationSent;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( notificationSent );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			notificationSent = input.ReadBool();
		}
	}
}

/// <summary>
/// Sends one friend ID and receives a GSFPlayerFriend object. Each class serializes its base
/// members before its single field and reads them back in that order.
/// </summary>
public class GSFFindFriendByPlayerFriendIdSvc : GSFClientService
{
	public GSFFindFriendByPlayerFriendIdSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerFriendID;

		public GSFRequest( GSFOID playerFriendID ) : base()
		{
			this.playerFriendID = playerFriendID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerFriendID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerFriendID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerFriend playerFriend;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerFriend );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// This one object is the response's whole payload beyond its base members. If
			// ReadObject returns another type, the cast throws InvalidCastException.
			playerFriend = (GSFPlayerFriend)input.ReadObject(typeof(GSFPlayerFriend));
		}
	}
}

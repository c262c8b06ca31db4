/// <summary>
/// The request declares no fields and overrides no serialization, so it carries only its base
/// members. The response carries one chat-group ID.
/// </summary>
public class GSFFindPrivateChatGroupIdSvc : GSFClientService
{
	public GSFFindPrivateChatGroupIdSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{

		public GSFRequest() : base()
		{ }
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID privateChatGroupId;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( privateChatGroupId );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			privateChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

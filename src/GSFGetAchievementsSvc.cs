/// <summary>
/// The request has no fields of its own, so only its base members are sent. The response carries a
/// list of GSFAchievement objects, read with ReadObjectList.
/// </summary>
public class GSFGetAchievementsSvc : GSFClientService
{
	public GSFGetAchievementsSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{

		public GSFRequest() : base()
		{ }
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFAchievement> achievements;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( achievements );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			achievements = input.ReadObjectList<GSFAchievement>();
		}
	}
}

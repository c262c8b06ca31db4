/// <summary>
/// Sends one achievement ID and receives one GSFAchievement. Each class writes its base members
/// first and reads its own field back after them.
/// </summary>
public class GSFGetAchievementByIdSvc : GSFClientService
{
	public GSFGetAchievementByIdSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID achievementId;

		public GSFRequest( GSFOID achievementId ) : base()
		{
			this.achievementId = achievementId;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( achievementId );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			achievementId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFAchievement achievement;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( achievement );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// Read as a single GSFAchievement object, the same type that GSFGetAchievementsSvc
			// returns as a list.
			achievement = (GSFAchievement)input.ReadObject(typeof(GSFAchievement));
		}
	}
}

/// <summary>
/// Sends a game ID, a flag, an optional score and a list of GSFGameStage records, and receives one
/// bool in the response. Each class writes its base members first, then its own fields, and reads
/// them back in that same order.
/// </summary>
public class GSFEndGameSvc : GSFClientService
{
	public GSFEndGameSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID gameId;
		public bool isComplete;
		public System.Nullable<short> score;
		public System.Collections.Generic.List<GSFGameStage> gameStages;

		public GSFRequest( GSFOID gameId, bool isComplete, System.Nullable<short> score, System.Collections.Generic.List<GSFGameStage> gameStages ) : base()
		{
			this.gameId = gameId;
			this.isComplete = isComplete;
			this.score = score;
			this.gameStages = gameStages;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( gameId );
			output.Write( isComplete );
			output.Write( score );
			output.Write( gameStages );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			gameId = (GSFOID)input.ReadObject(typeof(GSFOID));
			isComplete = input.ReadBool();
			// score is read as an object of type Nullable<short> and cast back, so the field can
			// hold a missing value. The plain bool before it is read with ReadBool instead.
			score = (System.Nullable<short>)input.ReadObject(typeof(System.Nullable<short>));
			// The stage list is the last value in the request and is read as a list of
			// GSFGameStage objects.
			gameStages = input.ReadObjectList<GSFGameStage>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isCompleted;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( isCompleted );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			isCompleted = input.ReadBool();
		}
	}
}

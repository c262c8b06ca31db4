/// <summary>
/// Sends a player ID, a maze ID, a list of collectibles, a time, a race-mode ID and a rating. The
/// response declares no fields of its own and carries only what its base class serializes. The
/// request writes its base members first and reads its six fields back in the order written.
/// </summary>
public class GSFEndMazePlaySvc : GSFClientService
{
	public GSFEndMazePlaySvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerID;
		public GSFOID mazeID;
		public System.Collections.Generic.List<GSFPlayerCollectible> playerCollectibles;
		public int mazeTime;
		public GSFOID raceModeID;
		public int rating;

		public GSFRequest( GSFOID playerID, GSFOID mazeID, System.Collections.Generic.List<GSFPlayerCollectible> playerCollectibles, int mazeTime, GSFOID raceModeID, int rating ) : base()
		{
			this.playerID = playerID;
			this.mazeID = mazeID;
			this.playerCollectibles = playerCollectibles;
			this.mazeTime = mazeTime;
			this.raceModeID = raceModeID;
			this.rating = rating;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerID );
			output.Write( mazeID );
			output.Write( playerCollectibles );
			// mazeTime and rating are ints placed between object-typed fields, so both sides must
			// agree on where they sit. Inserting a field anywhere in this sequence shifts every
			// later read.
			output.Write( mazeTime );
			output.Write( raceModeID );
			output.Write( rating );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerCollectibles = input.ReadObjectList<GSFPlayerCollectible>();
			mazeTime = input.ReadInt();
			raceModeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			rating = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse() : base()
		{ }
	}
}

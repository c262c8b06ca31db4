/// <summary>
/// Sends four object IDs, for a player maze, a maze piece, a system maze and a player, and receives
/// a GSFPlayerMaze in the response. Each class writes its base members first and reads its own
/// fields back in the order written.
/// </summary>
public class GSFEnterMazeSvc : GSFClientService
{
	public GSFEnterMazeSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerMazeID;
		public GSFOID playerMazePieceID;
		public GSFOID systemMazeID;
		public GSFOID playerID;

		public GSFRequest( GSFOID playerMazeID, GSFOID playerMazePieceID, GSFOID systemMazeID, GSFOID playerID ) : base()
		{
			this.playerMazeID = playerMazeID;
			this.playerMazePieceID = playerMazePieceID;
			this.systemMazeID = systemMazeID;
			this.playerID = playerID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerMazeID );
			output.Write( playerMazePieceID );
			output.Write( systemMazeID );
			output.Write( playerID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// All four fields are GSFOID, so the casts cannot catch a misordered read. The order
			// of these reads must match SerializeMembers exactly, or IDs end up in the wrong
			// fields.
			playerMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerMazePieceID = (GSFOID)input.ReadObject(typeof(GSFOID));
			systemMazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerMaze playerMaze;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerMaze );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerMaze = (GSFPlayerMaze)input.ReadObject(typeof(GSFPlayerMaze));
		}
	}
}

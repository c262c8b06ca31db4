/// <summary>
/// Sends a GSFPlayerMaze in the request and receives a GSFPlayerMaze back in the response. In both
/// classes the maze is serialized as a single object after the base members.
/// </summary>
public class GSFEndMazeEditSvc : GSFClientService
{
	public GSFEndMazeEditSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFPlayerMaze playerMaze;

		public GSFRequest( GSFPlayerMaze playerMaze ) : base()
		{
			this.playerMaze = playerMaze;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerMaze );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// Request and response read their maze with the same ReadObject call, so both have the
			// same wire layout for their own field.
			playerMaze = (GSFPlayerMaze)input.ReadObject(typeof(GSFPlayerMaze));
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

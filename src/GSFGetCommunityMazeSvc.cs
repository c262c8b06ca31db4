/// <summary>
/// Fetches one community maze by identifier, and the response holds a single maze object rather
/// than a list. Both types write their base members before the field and read them in that order.
/// </summary>
public class GSFGetCommunityMazeSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID mazeID;

		public GSFRequest(GSFOID mazeID)
		{
			this.mazeID = mazeID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.mazeID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFCommunityMaze maze;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.maze);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// The maze comes back through ReadObject and a cast, the single-object counterpart of
			// the ReadObjectList calls that list-returning services use.
			this.maze = (GSFCommunityMaze)input.ReadObject(typeof(GSFCommunityMaze));
		}
	}
}

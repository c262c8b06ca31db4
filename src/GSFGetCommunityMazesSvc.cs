/// <summary>
/// Uses the same criteria request as the thumbnail service but returns full community maze objects
/// in a list. Request and response each write their base members, then their field, and read them
/// back in the same order.
/// </summary>
public class GSFGetCommunityMazesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFCommunityMazeCriteria searchCriteria;

		public GSFRequest(GSFCommunityMazeCriteria searchCriteria)
		{
			this.searchCriteria = searchCriteria;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.searchCriteria);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.searchCriteria = (GSFCommunityMazeCriteria)input.ReadObject(typeof(GSFCommunityMazeCriteria));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFCommunityMaze> mazes;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			// Each entry is a full community maze, the same type the single-maze lookup returns as
			// one object.
			output.Write(this.mazes);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.mazes = input.ReadObjectList<GSFCommunityMaze>();
		}
	}
}

/// <summary>
/// Requests the rating of one maze by its ID and receives a single maze rating object in a field
/// named stat. Each side writes its base members first, then its one field, and reads them back in
/// that order, casting the ReadObject result to the expected type.
/// </summary>
public class GSFGetSystemMazeRatingSvc : GSFClientService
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
		public GSFMazeRating stat;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.stat);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.stat = (GSFMazeRating)input.ReadObject(typeof(GSFMazeRating));
		}
	}
}

/// <summary>
/// Fetches one player weekly award record by its ID. The request writes the award ID after its base
/// members and reads it back as a cast ReadObject result, and the response does the same with a
/// single player weekly award object. Keeping write and read order identical in each class is what
/// lets each value reach the right field, since this code pairs them only by position.
/// </summary>
public class GSFGetWeeklyAwardStatusByPlayerWeeklyAwardIdSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerWeeklyAwardId;
		public GSFRequest(GSFOID playerWeeklyAwardId)
		{
			this.playerWeeklyAwardId = playerWeeklyAwardId;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.playerWeeklyAwardId);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.playerWeeklyAwardId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFPlayerWeeklyAward playerWeeklyAward;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.playerWeeklyAward);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.playerWeeklyAward = (GSFPlayerWeeklyAward)input.ReadObject(typeof(GSFPlayerWeeklyAward));
		}
	}
}

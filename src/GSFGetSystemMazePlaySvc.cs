/// <summary>
/// Requests the system maze play record for a player, an avatar and a maze, sent as three IDs, and
/// receives one maze play object. The request writes playerID, playerAvatarID and mazeID after its
/// base members and reads them back in that order. All three share one type, so the casts would not
/// catch a reordering on one side; the IDs would simply land in the wrong fields.
/// </summary>
public class GSFGetSystemMazePlaySvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerID;
		public GSFOID playerAvatarID;
		public GSFOID mazeID;
		public GSFRequest(GSFOID playerID, GSFOID playerAvatarID, GSFOID mazeID)
		{
			this.playerID = playerID;
			this.playerAvatarID = playerAvatarID;
			this.mazeID = mazeID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.playerID);
			output.Write(this.playerAvatarID);
			output.Write(this.mazeID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFSystemMazePlay mazePlay;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.mazePlay);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.mazePlay = (GSFSystemMazePlay)input.ReadObject(typeof(GSFSystemMazePlay));
		}
	}
}

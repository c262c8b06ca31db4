/*
 * Asks for the player stats types with a request that adds nothing to its base members. The
 * response appends one list of player stats types after its base members, and the receiving side
 * rebuilds it with ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetStatsTypeSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFPlayerStatsType> playerStatsTypes;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.playerStatsTypes);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.playerStatsTypes = input.ReadObjectList<GSFPlayerStatsType>();
		}
	}
}

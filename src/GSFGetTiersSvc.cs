/*
 * Fetches the list of tiers. Both messages extend GSFService's bases; the request adds nothing,
 * and the response writes and reads one tier list after its base members.
 */
using System.Collections.Generic;

public class GSFGetTiersSvc : GSFClientService
{
	public class GSFRequest : GSFService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFService.GSFResponse
	{
		public List<GSFTier> tiers;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.tiers);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.tiers = input.ReadObjectList<GSFTier>();
		}
	}
}

/*
 * Carries a request with no fields of its own and a response holding an invalid-code count, a
 * threshold and an optional block expiry. The response writes these three after its base members
 * and reads them back in the same order, so its two methods must change together.
 */
using System;

public class GSFGetCALLARELInvalidCodeStatusSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public int invalidCodeCount;
		public int invalidCodeThreshold;
		public DateTime? invalidCodeBlockExpiry;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.invalidCodeCount);
			output.Write(this.invalidCodeThreshold);
			output.Write(this.invalidCodeBlockExpiry);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.invalidCodeCount = input.ReadInt();
			this.invalidCodeThreshold = input.ReadInt();
			this.invalidCodeBlockExpiry = input.ReadUtcDate();
		}
	}
}

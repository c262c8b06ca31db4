/*
 * Sends one bool setting, written after the base request fields and read with ReadBool, and
 * expects only the base response members back.
 */
using System.Data.Common;

public class GSFSetPlayerFindableSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public bool findable;

		public GSFRequest(bool findable)
		{
			this.findable = findable;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(findable);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			findable = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}

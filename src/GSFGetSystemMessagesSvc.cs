/*
 * Retrieves the system messages. The request has no fields of its own, so only its base members go
 * on the wire, and the response returns one list of system messages rebuilt by ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetSystemMessagesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFSystemMessage> systemMessages;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.systemMessages);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.systemMessages = input.ReadObjectList<GSFSystemMessage>();
		}
	}
}

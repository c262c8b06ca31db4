/*
 * Requests views matching a filter string and receives a list of views. The request writes its
 * filter after the base members and reads it with ReadString. The response writes its view list
 * and rebuilds it through ReadObjectList, in the same order on both sides.
 */
using System.Collections.Generic;

public class GSFGetViewsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string filter;
		public GSFRequest(string filter)
		{
			this.filter = filter;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.filter);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.filter = input.ReadString();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFView> views;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.views);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.views = input.ReadObjectList<GSFView>();
		}
	}
}

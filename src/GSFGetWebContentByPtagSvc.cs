/*
 * Requests web content by a ptag string and receives a list of web content entries, the same
 * element type GSFGetWebContentSvc returns. The request writes and reads its one string after the
 * base members. The response does the same with its list, through Write and ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetWebContentByPtagSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string ptag;
		public GSFRequest(string ptag)
		{
			this.ptag = ptag;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.ptag);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.ptag = input.ReadString();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFWebContent> webContents;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.webContents);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.webContents = input.ReadObjectList<GSFWebContent>();
		}
	}
}

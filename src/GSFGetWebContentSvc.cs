/*
 * Requests web content for a named section and returns a list of web content entries. The section
 * string is written after the base members and read back with ReadString. The response list
 * follows its base members and is rebuilt with ReadObjectList, matching the ptag-based lookup
 * except for the key sent.
 */
using System.Collections.Generic;

public class GSFGetWebContentSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string section;
		public GSFRequest(string section)
		{
			this.section = section;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.section);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.section = input.ReadString();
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

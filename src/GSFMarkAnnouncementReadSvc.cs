/*
 * Message pair for setting an announcement's read flag: the request sends the announcement id and
 * a boolean, and the response carries only its base fields.
 */
using UnityEngine;

public class GSFMarkAnnouncementReadSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID announcementID;
		public bool read;
		
		public GSFRequest(GSFOID announcementID, bool read)
		{
			this.announcementID = announcementID;
			this.read = read;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(announcementID);
			output.Write(read);
		}
		
		/// <summary>
		/// Reads the id before the flag, mirroring the write order in SerializeMembers.
		/// </summary>
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			announcementID = (GSFOID)input.ReadObject(typeof(GSFOID));
			read = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		
		public GSFResponse()
			: base()
		{
		}
		
		
	}
	
}

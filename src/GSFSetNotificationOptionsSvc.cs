/*
 * Sends a list of GSFPlayerNotificationOption entries, written whole after the base fields and
 * read back with ReadObjectList. The response has no fields beyond the base response.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

public class GSFSetNotificationOptionsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFPlayerNotificationOption> playerNotificationOptions;

		/// <summary>
		/// The caller's list reference is kept, so edits to that list before the request is
		/// serialized are included.
		/// </summary>
		public GSFRequest(List<GSFPlayerNotificationOption> playerNotificationOptions)
		{
			this.playerNotificationOptions = playerNotificationOptions;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerNotificationOptions);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerNotificationOptions = input.ReadObjectList<GSFPlayerNotificationOption>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}

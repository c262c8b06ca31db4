/*
 * Retrieves system notifications with a request that adds no members. The response appends a
 * single list of notifications after its base members and reads it back with ReadObjectList of the
 * same element type.
 */
using System.Collections.Generic;

public class GSFGetSystemNotificationsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFSystemNotification> systemNotifications;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.systemNotifications);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.systemNotifications = input.ReadObjectList<GSFSystemNotification>();
		}
	}
}

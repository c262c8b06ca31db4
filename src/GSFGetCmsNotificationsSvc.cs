/// <summary>
/// Gets notifications with an empty request that relies on inherited serialization; the response
/// reads a list of notifications after its base members.
/// </summary>
public class GSFGetCmsNotificationsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFNotification> notifications;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.notifications);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// The list is the only field, read right after the base members.
			this.notifications = input.ReadObjectList<GSFNotification>();
		}
	}
}

/// <summary>
/// Fetches chat channel types: an empty request goes out, and the response reads a list of them
/// after its base members.
/// </summary>
public class GSFGetChatChannelTypesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		/// <summary>
		/// With no overrides, the inherited SerializeMembers and DeserializeMembers handle the
		/// whole request.
		/// </summary>
		public GSFRequest()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFChatChannelType> chatChannelTypes;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.chatChannelTypes);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.chatChannelTypes = input.ReadObjectList<GSFChatChannelType>();
		}
	}
}

/// <summary>
/// Serializes a single-message lookup: the request carries one message identifier and the response
/// one canned message object. Both nested types call the base type first and then append or read
/// their one field, so the base part of the payload always comes before it.
/// </summary>
public class GSFGetCMSMessageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID messageID;

		public GSFRequest(GSFOID messageID)
		{
			this.messageID = messageID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.messageID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.messageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFCannedMessage message;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.message);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// ReadObject is given the type but its result still needs a cast to the message type.
			this.message = (GSFCannedMessage)input.ReadObject(typeof(GSFCannedMessage));
		}
	}
}

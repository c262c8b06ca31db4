/// <summary>
/// Looks up events from an event identifier, and the response holds a list of events. Serialization
/// writes the base members first, then the single field, and reading mirrors that order.
/// </summary>
public class GSFGetCmsEventsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID eventID;

		public GSFRequest(GSFOID eventID)
		{
			this.eventID = eventID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.eventID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.eventID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFEvent> events;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			// To add a response field, append a matching Write here and a matching read after the
			// list in DeserializeMembers.
			output.Write(this.events);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.events = input.ReadObjectList<GSFEvent>();
		}
	}
}

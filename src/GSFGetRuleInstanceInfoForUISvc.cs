/// <summary>
/// Pairs a request naming one object ID and a details flag with a response carrying a rule property
/// and an object ID. Both messages serialize their base members before their own. In each class,
/// DeserializeMembers reads fields in the sequence SerializeMembers writes them, so the two methods
/// must stay in step whenever a field is added or moved.
/// </summary>
public class GSFGetRuleInstanceInfoForUISvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID objectID;
		public bool details;
		public GSFRequest(GSFOID objectID, bool details)
		{
			this.objectID = objectID;
			this.details = details;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.objectID);
			output.Write(this.details);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.details = input.ReadBool();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFRuleProperty property;
		public GSFOID objectID;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.property);
			output.Write(this.objectID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.property = (GSFRuleProperty)input.ReadObject(typeof(GSFRuleProperty));
			this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

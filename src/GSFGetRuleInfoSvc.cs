/// <summary>
/// Defines the messages for a rule-info lookup. The request carries an object ID, a details flag
/// and an owner ID, and the response returns a rule property along with an object ID. Each message
/// writes its base members first and then its own fields in declaration order, and its
/// DeserializeMembers reads them back in exactly that order. Reordering either side alone would
/// hand each later value to the wrong field.
/// </summary>
public class GSFGetRuleInfoSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID objectID;
		public bool details;
		public GSFOID ownerID;
		public GSFRequest(GSFOID objectID, bool details, GSFOID ownerID)
		{
			this.objectID = objectID;
			this.details = details;
			this.ownerID = ownerID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.objectID);
			output.Write(this.details);
			output.Write(this.ownerID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.details = input.ReadBool();
			this.ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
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

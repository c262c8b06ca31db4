/// <summary>
/// Defines the messages for a rule-instance info lookup keyed by instance, template and location
/// IDs, plus a details flag and an owner ID. The response returns a rule property and an instance
/// ID. Each SerializeMembers writes the base part first and then its fields in declaration order.
/// Each DeserializeMembers reads the base part and then the same fields in the same order, casting
/// every ReadObject result to its type. Since this code matches reads to writes only by order, a
/// field moved or added on one side only would misalign the values after it.
/// </summary>
public class GSFGetRuleInstanceInfoSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID instanceID;
		public GSFOID templateID;
		public GSFOID locationID;
		public bool details;
		public GSFOID ownerID;
		public GSFRequest(GSFOID instanceID, GSFOID templateID, GSFOID locationID, bool details, GSFOID ownerID)
		{
			this.instanceID = instanceID;
			this.templateID = templateID;
			this.locationID = locationID;
			this.details = details;
			this.ownerID = ownerID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.instanceID);
			output.Write(this.templateID);
			output.Write(this.locationID);
			output.Write(this.details);
			output.Write(this.ownerID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.templateID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.details = input.ReadBool();
			this.ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFRuleProperty property;
		public GSFOID instanceID;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.property);
			output.Write(this.instanceID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.property = (GSFRuleProperty)input.ReadObject(typeof(GSFRuleProperty));
			this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

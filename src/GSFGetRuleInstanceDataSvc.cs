/// <summary>
/// Defines the request and response for fetching rule instance data. The request bundles three IDs
/// (instance, template, location), an expression string, a details flag and a player ID, and the
/// response returns one rule property. Serialization always writes the base members first and then
/// the fields in a fixed order, and deserialization mirrors that order read for read. It uses
/// ReadObject with a cast for IDs and properties, ReadString for the expression and ReadBool for
/// the flag. A new field has to go in at the same position in both methods.
/// </summary>
public class GSFGetRuleInstanceDataSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID instanceID;
		public GSFOID templateID;
		public GSFOID locationID;
		public string expression;
		public bool details;
		public GSFOID playerID;
		public GSFRequest(GSFOID instanceID, GSFOID templateID, GSFOID locationID, string expression, bool details, GSFOID playerID)
		{
			this.instanceID = instanceID;
			this.templateID = templateID;
			this.locationID = locationID;
			this.expression = expression;
			this.details = details;
			this.playerID = playerID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.instanceID);
			output.Write(this.templateID);
			output.Write(this.locationID);
			output.Write(this.expression);
			output.Write(this.details);
			output.Write(this.playerID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.templateID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.expression = input.ReadString();
			this.details = input.ReadBool();
			this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFRuleProperty property;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.property);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.property = (GSFRuleProperty)input.ReadObject(typeof(GSFRuleProperty));
		}
	}
}

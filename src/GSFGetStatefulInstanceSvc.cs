/// <summary>
/// Sends a single template-hierarchy string and receives a stateful instance ID and a stateful
/// template ID. The request writes its string with Write and reads it with ReadString. The response
/// writes its two IDs after the base members and reads them back as cast ReadObject results in the
/// same order, instance first and template second. Swapping the order on one side would swap the
/// two IDs without any type error.
/// </summary>
public class GSFGetStatefulInstanceSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string templateHierarchy;
		public GSFRequest(string templateHierarchy)
		{
			this.templateHierarchy = templateHierarchy;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.templateHierarchy);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.templateHierarchy = input.ReadString();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID statefulInstanceID;
		public GSFOID statefulTemplateID;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.statefulInstanceID);
			output.Write(this.statefulTemplateID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.statefulInstanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.statefulTemplateID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}

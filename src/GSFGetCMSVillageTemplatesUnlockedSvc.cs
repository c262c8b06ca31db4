/// <summary>
/// Has the same shape as the locked-template service: a request with one flag and a response
/// listing village templates. Each type is serialized as its base members followed by its own field
/// and is read back in that order.
/// </summary>
public class GSFGetCMSVillageTemplatesUnlockedSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public bool purchase;

		public GSFRequest(bool purchase)
		{
			this.purchase = purchase;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.purchase);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.purchase = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFVillageTemplate> templateList;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.templateList);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// The generic argument must match the element type that was written, since it tells
			// the reader what to rebuild for each entry.
			this.templateList = input.ReadObjectList<GSFVillageTemplate>();
		}
	}
}

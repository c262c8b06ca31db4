/// <summary>
/// Exchanges a template query for village templates: the request holds one flag and the response a
/// list of templates. Serialization writes the base members, then the field, and deserialization
/// reads them back in that order.
/// </summary>
public class GSFGetCMSVillageTemplatesLockedSvc : GSFClientService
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
			// ReadBool pairs with the bool overload of Write above; reading any other type here
			// would break that pairing.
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
			this.templateList = input.ReadObjectList<GSFVillageTemplate>();
		}
	}
}

/// <summary>
/// Asks for canned message categories with an empty request and receives them as a list read after
/// the response's base members.
/// </summary>
public class GSFGetCannedMessageCategoriesSvc : GSFClientService
{
	/// <summary>
	/// The request has no fields of its own, so it inherits the base serialization and only base
	/// members are sent.
	/// </summary>
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFCannedMessageCategory> cannedMessageCategories;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.cannedMessageCategories);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.cannedMessageCategories = input.ReadObjectList<GSFCannedMessageCategory>();
		}
	}
}

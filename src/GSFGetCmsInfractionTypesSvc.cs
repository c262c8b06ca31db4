/// <summary>
/// Retrieves infraction types: the request has no fields, and the response reads a list after its
/// base members.
/// </summary>
public class GSFGetCmsInfractionTypesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// The list stays null on a freshly constructed response until DeserializeMembers assigns
		/// it.
		/// </summary>
		public System.Collections.Generic.List<GSFInfractionType> infractionTypes;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.infractionTypes);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.infractionTypes = input.ReadObjectList<GSFInfractionType>();
		}
	}
}

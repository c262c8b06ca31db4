/// <summary>
/// Sends a request with no fields of its own and reads back one key string after the base response
/// fields.
/// </summary>
public class GSFResendRegConfirmationKeySvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Null until DeserializeMembers assigns it.
		/// </summary>
		public string key;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(key);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			key = input.ReadString();
		}
	}
}

/// <summary>
/// Sends one site name string to the service; the response adds no fields beyond those its base
/// class serializes.
/// </summary>
public class GSFRemovePlayerExternalSiteMappingSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string siteName;

		public GSFRequest(string siteName)
		{
			this.siteName = siteName;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(siteName);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Must stay the sole read after the base fields, matching the single string write.
			siteName = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}

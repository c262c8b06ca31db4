/// <summary>
/// Sends a client name and receives one version info string, both written as plain strings after
/// the base members. Unlike the other services here, both nested types extend GSFService's request
/// and response rather than GSFClientService's, so the base portion comes from GSFService.
/// </summary>
public class GSFGetClientVersionInfoSvc : GSFClientService
{
	public class GSFRequest : GSFService.GSFRequest
	{
		public string clientName;

		public GSFRequest(string clientName)
		{
			this.clientName = clientName;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.clientName);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.clientName = input.ReadString();
		}
	}

	public class GSFResponse : GSFService.GSFResponse
	{
		/// <summary>
		/// The parameterless constructor leaves this null until DeserializeMembers or the caller
		/// assigns it.
		/// </summary>
		public string clientVersionInfo;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.clientVersionInfo);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.clientVersionInfo = input.ReadString();
		}
	}
}

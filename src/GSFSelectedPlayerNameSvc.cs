/// <summary>
/// Sends one name string to the service and receives only base-class response fields; the request's
/// write and read each handle that single string after the base data.
/// </summary>
public class GSFSelectedPlayerNameSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string name;

		public GSFRequest(string name)
		{
			this.name = name;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(name);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			name = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}

/// <summary>
/// Sends one setting as a name string and a value string; the response adds nothing beyond its base
/// fields.
/// </summary>
public class GSFSavePlayerSettingsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string settingName;
		public string value;

		public GSFRequest(string settingName, string value)
		{
			this.settingName = settingName;
			this.value = value;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(settingName);
			output.Write(value);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Both fields are strings, so only this read order keeps name and value from swapping.
			settingName = input.ReadString();
			value = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}

/*
 * Sends one secret code string and receives two integer counters, invalidCodeCount followed by
 * invalidCodeThreshold. The request and response each write their base members first and then
 * their fields, and read them back in the same order.
 */
#pragma warning disable 108, 114

public class GSFRegisterFCSSCodeSvc : GSFClientService
{
	public GSFRegisterFCSSCodeSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public string secretCode;

	public GSFRequest(string secretCode)
	{
		this.secretCode = secretCode;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(secretCode);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		secretCode = input.ReadString();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// Both counters are ints read back-to-back with ReadInt, so their order is the only thing that
	/// tells them apart on the wire.
	/// </summary>
	public int invalidCodeCount;
	public int invalidCodeThreshold;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(invalidCodeCount);
		output.Write(invalidCodeThreshold);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		invalidCodeCount = input.ReadInt();
		invalidCodeThreshold = input.ReadInt();
	}
}
#endregion
}

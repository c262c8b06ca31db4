/// <summary>
/// Carries two integers for a notification category over the GSF protocol, ordinal and
/// defaultExpiryDays. They follow the base class members and are read in the same order.
/// </summary>
public class GSFNotificationCategory : MelsaVoObject
{
	public int ordinal;
	public int defaultExpiryDays;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(ordinal);
		output.Write(defaultExpiryDays);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		ordinal = input.ReadInt();
		defaultExpiryDays = input.ReadInt();
	}

}

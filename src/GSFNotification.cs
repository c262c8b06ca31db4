/// <summary>
/// Carries a notification over the GSF protocol: a nested GSFNotificationCategory, an integer type
/// and whether email is required. Base members come first, then these three in the same order on
/// write and on read.
/// </summary>
public class GSFNotification : MelsaVoObject
{
	public GSFNotificationCategory notificationCategory;
	public int notificationType;
	public bool requiresEmail;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(notificationCategory);
		output.Write(notificationType);
		output.Write(requiresEmail);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		notificationCategory = (GSFNotificationCategory)input.ReadObject(typeof(GSFNotificationCategory));
		notificationType = input.ReadInt();
		requiresEmail = input.ReadBool();
	}

}

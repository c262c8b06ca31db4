/*
 * Carries one player's setting for a notification: the player ID, the notification definition, an
 * optional enabled flag and a creation date. These are moved after the base fields in that order.
 */
using System;

public class GSFPlayerNotificationOption : MelsaVoObject
{
	public GSFOID playerId;

	public GSFNotification notification;

	public bool? isEnabled;

	public DateTime? createDate;

	public GSFPlayerNotificationOption() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.playerId);
		output.Write(this.notification);
		output.Write(this.isEnabled);
		output.Write(this.createDate);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.notification = (GSFNotification)input.ReadObject(typeof(GSFNotification));
		object obj = input.ReadObject(typeof(bool?));
		// A null read keeps isEnabled null rather than false, so unset, true and false stay
		// distinct.
		this.isEnabled = (obj == null ? null : new bool?(((bool?)obj).Value));
		this.createDate = input.ReadUtcDate();
	}
}

/*
 * Carries one notification sent to a player: sender and receiver IDs, the sender's name, a village
 * name and ID, an object ID, text, the notification definition, a read flag, and creation and
 * expiry dates. Both protocol methods move the base fields and then these eleven members in
 * declaration order.
 */
using System;

public class GSFPlayerNotification : MelsaVoObject
{
	public GSFOID fromPlayerId;

	public string fromPlayerName;

	public GSFOID toPlayerId;

	public string villageName;

	public GSFOID villageId;

	public GSFOID objectId;

	public string notificationText;

	public GSFNotification notification;

	public bool isRead;

	public DateTime? createDate;

	public DateTime? expiryDate;

	public GSFPlayerNotification() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.fromPlayerId);
		output.Write(this.fromPlayerName);
		output.Write(this.toPlayerId);
		output.Write(this.villageName);
		output.Write(this.villageId);
		output.Write(this.objectId);
		output.Write(this.notificationText);
		output.Write(this.notification);
		output.Write(this.isRead);
		output.Write(this.createDate);
		output.Write(this.expiryDate);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.fromPlayerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.fromPlayerName = input.ReadString();
		this.toPlayerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageName = input.ReadString();
		this.villageId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.objectId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.notificationText = input.ReadString();
		// The notification definition is read as a nested object in the middle of the sequence, so
		// its own members sit between the text and the read flag in the stream.
		this.notification = (GSFNotification)input.ReadObject(typeof(GSFNotification));
		this.isRead = input.ReadBool();
		this.createDate = input.ReadUtcDate();
		this.expiryDate = input.ReadUtcDate();
	}
}

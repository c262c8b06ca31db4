/// <summary>
/// A notification to the player as the game's handlers read it: its type, who sent it to whom,
/// and the objects and amount it concerns.
/// </summary>
public class Notification
{
	public NotificationTypes notificationType;

	public GSFOID fromPlayerId;

	public string fromPlayerName;

	public GSFOID toPlayerId;

	public GSFOID objectId;

	public GSFOID objectId2;

	public GSFOID sendingObjectId;

	public GSFOID playerNotificationID;

	public int quantity;

	public string source;

	public string notificationText;

	public Notification(GSFOID toPlayerId)
	{
		this.toPlayerId = toPlayerId;
	}

	/// <summary>
	/// From a stored player notification (message centre, quest start).
	/// </summary>
	public Notification(GSFPlayerNotification body)
	{
		fromPlayerId = body.fromPlayerId;
		fromPlayerName = body.fromPlayerName;
		toPlayerId = body.toPlayerId;
		objectId = body.objectId;
		notificationText = body.notificationText;
		if (body.notification != null)
			notificationType = (NotificationTypes)body.notification.notificationType;
	}

	/// <summary>
	/// From a notification the server queues for the player (delivered with the heartbeat); its
	/// notificationID names the type.
	/// </summary>
	public Notification(GSFPlayerNotify notify)
	{
		fromPlayerId = notify.fromPlayerID;
		toPlayerId = notify.toPlayerID;
		objectId = notify.objectID;
		objectId2 = notify.objectID2;
		sendingObjectId = notify.sendingObjectID;
		quantity = notify.quantity;
		source = notify.source;
		if (notify.notificationID != null)
			notificationType = (NotificationTypes)notify.notificationID.ObjectNumber;
	}
}

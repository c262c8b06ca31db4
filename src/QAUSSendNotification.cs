/*
 * Click handler that sends a test notification of the configured type from the local player to the
 * same player. It does nothing until notificationType is set.
 */
using UnityEngine;

public class QAUSSendNotification : UIScript
{
	private NotificationTypes? mNotificationType;

	public NotificationTypes? notificationType
	{
		get
		{
			return mNotificationType;
		}
		set
		{
			mNotificationType = value;
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (mNotificationType.HasValue)
		{
			GSFOID playerOid = ClientManager.Instance.player.oid;
			Notification notification = new Notification(playerOid);
			// Only the last part of this id varies, and it comes from whole seconds of Time.time,
			// so two clicks within the same second get equal ids.
			notification.playerNotificationID = new GSFOID(0, 0, 0, (int)Time.time);
			notification.fromPlayerId = playerOid;
			notification.fromPlayerName = ClientManager.Instance.player.playerName;
			notification.toPlayerId = playerOid;
			notification.notificationText = "Test";
			notification.notificationType = mNotificationType.Value;
			notification.source = "GW";
			notification.objectId = new GSFOID(4, 68, 0, 4587648L);
			notification.objectId2 = new GSFOID(4, 6, 0, 2958792L);
			// Types numbered below 10000 are posted under their own enum name; higher values go
			// through "AddNotification".
			if ((int)mNotificationType.Value < 10000)
			{
				NotificationService<Notification>.Notify(mNotificationType.Value.ToString(), notification);
			}
			else
			{
				NotificationService<Notification>.Notify("AddNotification", notification);
			}
		}
	}
}

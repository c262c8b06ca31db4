/*
 * Listens for MessageCenterNotificationReceived from init until destroy, adding OnNotif in OnInit
 * and removing it in OnDestroy.
 */
using UnityEngine;


public class USMessageCenterButton : UIScript
{
	public override void OnInit()
	{
        NotificationService<MessageCenterNotification>.AddListener("MessageCenterNotificationReceived", OnNotif );
    }

    public override void OnDestroy()
    {
        NotificationService<MessageCenterNotification>.RemoveListener("MessageCenterNotificationReceived", OnNotif);
    }

    void OnNotif(MessageCenterNotification notif)
    {
	}
}

/*
 * Singleton that, once Init subscribes it, turns each incoming "AddNotification" Notification of a
 * recognized kind into a MessageCenterNotification, raises the newNotification flag and passes the
 * item to MessageCenterGUI. It also holds the per-type localization keys and icon textures that
 * MessageCenterNotification reads back when it builds text and icons. CleanUp removes the listener
 * and resets the guard so a later Init subscribes again. MockupNotification pushes a made-up
 * notification, sent from the local player, through NotificationQueue under the same event name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageCenterManager
{
	/// <summary>
	/// Guards Init so the listener is added only on the first Init after construction or after
	/// CleanUp.
	/// </summary>
	private bool initialized;
	private GameObject messageCenterGO;

	private  CallbackDelegate mFinishedInit;
	private bool mNewNotification = false;
	public bool newNotification
	{
		get { return mNewNotification; }
		set { mNewNotification = value; }
	}

	/// <summary>
	/// Values are localization keys read by MessageCenterNotification. Achievement has no entry, so
	/// its description falls back to fixed text.
	/// </summary>
	public Dictionary<MessageCenterNotification.Types, string> notificationsText = new Dictionary<MessageCenterNotification.Types, string> 
	{ 
		{ MessageCenterNotification.Types.Failed, "LOC_MessageCenterNotificationFailed" },
		{ MessageCenterNotification.Types.FriendArchievement, "LOC_MessageCenterNotificationFriendArchievement" },
		{ MessageCenterNotification.Types.FriendRequest, "LOC_MessageCenterNotificationFriendRequest" },
		{ MessageCenterNotification.Types.FriendRequestAccepted, "LOC_MessageCenterNotificationFriendRequestAccepted" },
		{ MessageCenterNotification.Types.FriendRequestDeclined, "LOC_MessageCenterNotificationFriendRequestDeclined" },
		{ MessageCenterNotification.Types.FriendRequestSendOut, "LOC_MessageCenterNotificationFriendRequestSendOut" },
		{ MessageCenterNotification.Types.ItemRequest, "LOC_MessageCenterNotificationItemRequest" },
		{ MessageCenterNotification.Types.NewZing, "LOC_MessageCenterNotificationNewZing" },
		{ MessageCenterNotification.Types.HomeInvite, "LOC_MessageCenterNotificationHomeInvite" },
		{ MessageCenterNotification.Types.InviteAccepted, "LOC_MessageCenterNotificationInviteAccepted" },
		{ MessageCenterNotification.Types.InviteRejected, "LOC_MessageCenterNotificationInviteRejected" }
	};

	/// <summary>
	/// Starts empty and is not filled here, so icon returns null for any type without an entry.
	/// </summary>
	public Dictionary<MessageCenterNotification.Types, Texture> notificationsTextures = new Dictionary<MessageCenterNotification.Types, Texture>();
	
	public LinkedList<MessageCenterNotification> notifications = new LinkedList<MessageCenterNotification>();
	
	// Static singleton property
    public static readonly MessageCenterManager Instance = new MessageCenterManager();

	// Private constructor
    private MessageCenterManager()
	{   
	}

	#region Communication
	
	public void Init()
	{
		// Repeated Init calls add no further listener from this class.
		if(!initialized)
		{
			SubscribeIncomingNotifications();
		}

		initialized = true;
	}
	
	private void SubscribeIncomingNotifications()
	{
		NotificationService<Notification>.AddListener("AddNotification", OnNotification);
	}

	public void CleanUp()
	{
		// Clearing the guard afterwards lets the next Init subscribe again.
		NotificationService<Notification>.RemoveListener("AddNotification", OnNotification);

		initialized = false;
	}

	private void OnNotification(Notification notif)
	{
		// A null notification or an unmapped NotificationTypes maps to Failed and is dropped
		// without setting the flag.
		if (MessageCenterNotification.GetType(notif) == MessageCenterNotification.Types.Failed)
			return;

		MessageCenterNotification listNotification = new MessageCenterNotification(notif);
		
		// new message received, lets have an exclamation point on the Zing!! button when not in Zing!!
		mNewNotification = true;

		// The flag stays true until something resets it through the newNotification setter.
		MessageCenterGUI.Instance.UpdateList(listNotification);
}

	public void MockupNotification()
	{
		MockupNotification(NotificationTypes.FriendRequestPending);
	}
	public void MockupNotification(NotificationTypes type)
	{
		// The local player's own oid and world name are used as the sender.
		Notification notif = new Notification(new GSFOID(ClientManager.Instance.player.oid));
		notif.fromPlayerName = GetNameUtil.GetWorldName(ClientManager.Instance.player);
		notif.notificationType = type;
		// Routed through NotificationQueue under "AddNotification", the event OnNotification
		// listens for, with the blocked-requests argument passed through as given.
		NotificationQueue.Instance.AddNotification("AddNotification", notif, NotificationQueue.blockedFriendsRequests);
	}
	#endregion
}

/*
 * Wraps a Notification as a message-center entry. The constructor assigns it through the private
 * notification setter, which maps the NotificationTypes to a local Types value, copies the sender
 * id and name, and builds the display description. The description comes from the notification's
 * own text or, if that is empty, from the localized string keyed in
 * MessageCenterManager.notificationsText with its bracketed placeholders replaced. The icon and
 * the sender's online status are recomputed on each read from MessageCenterManager's textures and
 * FriendManager's friend list. The static GetType overloads do the type mapping, and
 * MessageCenterManager also uses them to filter notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageCenterNotification
{
	/// <summary>
	/// Failed is the only negative value, so the setter can reject it with a single &lt; 0 check.
	/// </summary>
	public enum Types
	{
		Failed = -1,
		FriendArchievement = 0,
		FriendRequest = 1,
		FriendRequestAccepted = 2,
		FriendRequestDeclined = 3,
		FriendRequestSendOut = 4,
		ItemRequest = 5,
		NewZing = 6,
		HomeInvite = 7,
		InviteAccepted = 8,
		InviteRejected = 9,
		Achievement = 10
	};
	
	private Notification mNotification = null;
	
	public Notification notification
	{
		get { return mNotification; }
		private set 
		{
			// type is set before the check, so a rejected notification still records Failed while
			// every other field keeps its default.
			type = GetType(value);
			if((int)type < 0)	// don't do nothing
				return;
			
			mNotification = value;

			//	from
			fromName = mNotification.fromPlayerName;
			fromOid  = mNotification.fromPlayerId;
			
			//	text
			description = notification.notificationText;
			// An explicit notificationText wins, and the localized template is used only when it
			// is null or empty.
			if(string.IsNullOrEmpty(description))
			{
				if(MessageCenterManager.Instance.notificationsText.ContainsKey(type))
				{
					Dictionary<string, string> toReplace = new Dictionary<string, string>();
					if(notification != null)
						toReplace.Add("user", notification.fromPlayerName);
					
					if(type == MessageCenterNotification.Types.FriendArchievement)	// up to limit for now
					{
						toReplace.Add("verb", "have");
						toReplace.Add("archievment", "all your base");
					}
					else if(type == MessageCenterNotification.Types.NewZing)	// up to limit for now
					{
						toReplace.Add("zing", "ZING");
					}
					else if(type == MessageCenterNotification.Types.ItemRequest)	// up to limit for now
					{
						toReplace.Add("item", "all your base");
					}
						
					// Example: a template such as "[user] sent a request" with fromPlayerName
					// "PlayerOne" becomes "PlayerOne sent a request". Placeholders with no key in
					// toReplace stay in the text unchanged.
					description = Localization.Instance.Get(MessageCenterManager.Instance.notificationsText[type]);
					foreach(KeyValuePair<string, string> pair in toReplace)
					{
						// If a replacement value is null, string.Replace removes the bracketed
						// placeholder entirely.
						description = description.Replace("["+pair.Key+"]", pair.Value);
					}
				}
				else
				{
					// Fallback for types with no localization key, such as Achievement.
					description = "Amazing Notification";
				}
			}
			
			// Every accepted notification starts unreplied, with an empty reply.
			notificationReply = string.Empty;
			notificationReplied = false;
		}
	}
	
	public GSFOID fromOid { get; private set; }
	
	public string fromName { get; private set; }
	
	public Types type { get; private set; }
	
	public string description { get; set; }
	
	public string notificationReply = string.Empty;
	
	public bool notificationReplied { get; set; }
	
	public Texture icon
	{
		get
		{
			Texture notificationIcon = null;
			// Looked up on each read, so textures added to the manager later are picked up.
			if(MessageCenterManager.Instance.notificationsTextures.ContainsKey(type))
			{
				notificationIcon = MessageCenterManager.Instance.notificationsTextures[type];
			}
			return notificationIcon;
		}
	}

    public GSFOnlineStatus.GSFValue fromConnected
	{
		get
		{
			// Searches the friend list on each read by comparing playerId with fromOid. A sender
			// not found in the list reports OFFLINE.
			GSFPlayerFriend friend = FriendManager.Instance.playerFriends.Find(gsfPlayer => gsfPlayer.playerId == fromOid);
			return (friend == null) ? GSFOnlineStatus.GSFValue.OFFLINE : (GSFOnlineStatus.GSFValue)friend.friendStatus;  
		}
	}

	public static Types GetType(Notification notif)
	{
		// A null notification maps to Failed without reading notificationType.
		return notif == null ? Types.Failed : GetType(notif.notificationType);
	}
	public static Types GetType(NotificationTypes notificationType)
	{
		// Each supported NotificationTypes maps to exactly one Types value. Any other type returns
		// Failed, which makes both the setter and MessageCenterManager drop the notification.
		if(notificationType == NotificationTypes.FriendRequestPending)	// up to limit for now
		{
			return Types.FriendRequest;
		}
		else if(notificationType == NotificationTypes.FriendRequestAccepted)	// up to limit for now
		{
			return Types.FriendRequestAccepted;
		}
		else if(notificationType == NotificationTypes.FriendRequestDeclined)	// up to limit for now
		{
			return Types.FriendRequestDeclined;
		}
		else if(notificationType == NotificationTypes.FriendRequestSendOut)	// up to limit for now
		{
			return Types.FriendRequestSendOut;
		}
		else if(notificationType == NotificationTypes.HomeInvitation)	// up to limit for now
		{
			return Types.HomeInvite;
		}
		else if(notificationType == NotificationTypes.AcceptHomeInvitation)	// up to limit for now
		{
			return Types.InviteAccepted;
		}
		else if(notificationType == NotificationTypes.RejectHomeInvitation)	// up to limit for now
		{
			return Types.InviteRejected;
		}
		else if(notificationType == NotificationTypes.AchievementNotification)	// up to limit for now
		{
			return Types.Achievement;
		}
		else
		{
			return Types.Failed;
		}
	}
	
	public MessageCenterNotification(Notification notif)
	{
		// Assigning through the property runs all of the setter's mapping and text building.
		notification = notif;
	}
}

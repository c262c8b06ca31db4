using System.Collections.Generic;

/// <summary>
/// Rebuilds the login announcement list when gifts are enabled. The list is cleared once the
/// unopened gift announcements arrive; birthday announcements are then requested, and one is added
/// for the active avatar. Finally UserAnnouncementCmdRetrieved is sent and the command ends. When
/// gifts are disabled the command ends without loading anything.
/// </summary>
public class LoadUserAnnouncementsCommand : QueueableObject
{
	
	public LoadUserAnnouncementsCommand()
	{
	}

    public override void Begin()
    {
        if (GameSettings.useGifts)
        {
            NotificationService<List<GSFPlayerGift>>.AddListener("PlayerReceivedGiftsLoaded", HandleGiftAnnouncements);
            LoginAnnouncementManager.Instance.GetGiftAnnouncements(GSFPlayerGiftAction.UNOPENED, null);
        }
        else
        {
            this.End();
        }
    }

    private void HandleGiftAnnouncements(List<GSFPlayerGift> gifts)
    {
        NotificationService<List<GSFPlayerGift>>.RemoveListener("PlayerReceivedGiftsLoaded", HandleGiftAnnouncements);

        // The list is cleared only after the gift response, so the birthday entries added later
        // start from an empty list.
        LoginAnnouncementManager.Instance.userAnnouncements.Clear();

        LoginAnnouncementManager.Instance.GetAvatarBirthdayAnnouncements();
        // This listener is added after GetAvatarBirthdayAnnouncements is called, so it catches
        // only a response raised after that call returns.
        NotificationService<List<GSFPlayerAvatar>>.AddListener("AvatarBirthdaysLoaded", HandleBirthdayAnnouncements);
    }

    private void HandleBirthdayAnnouncements(List<GSFPlayerAvatar> avatars)
    {
		NotificationService<List<GSFPlayerAvatar>>.RemoveListener("AvatarBirthdaysLoaded", HandleBirthdayAnnouncements);
		foreach (GSFPlayerAvatar avatar in avatars) {
			// Only the avatar that compares equal to the player's active avatar gets a birthday
			// entry.
			if (avatar == ClientManager.Instance.player.activePlayerAvatar ) {
				LoginAnnouncement newBirthday = new LoginAnnouncement();
				newBirthday.header = "Happy Birthday!";
				newBirthday.copy = "It's your birthday, " + avatar.name + ".";
				LoginAnnouncementManager.Instance.userAnnouncements.Add(newBirthday);
			}
		}
        NotificationService<bool>.Notify("UserAnnouncementCmdRetrieved", false);
        End();
    }

    private void OpenGift(object param)
    {
        
    }
}

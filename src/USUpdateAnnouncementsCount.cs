/*
 * Shows on its text widget the combined count of global and user login announcements, rewritten
 * every frame.
 */
using UnityEngine;

public class USUpdateAnnouncementsCount : UIScript
{
    private UITextArea mOwner;

    public USUpdateAnnouncementsCount()
        : base()
    {
    }

    public override void OnInit()
    {
        // Any other widget type logs an error and removes the script; mOwner then stays null, so
        // OnUpdate does nothing.
        if (owner is UITextArea)
        {
            mOwner = owner as UITextArea;
        }
        else
        {
            Debug.LogError("Script USUpdateAnnouncementsCount must be attached to UITextArea widget");
            DestroySelf();
        }
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mOwner != null)
        {
            int count = LoginAnnouncementManager.Instance.globalAnnouncements.Count + LoginAnnouncementManager.Instance.userAnnouncements.Count;
            mOwner.text = count.ToString();
        }
    }
}

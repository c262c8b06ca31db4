/*
 * Whenever the owning widget becomes visible, writes each notification's description and icon into
 * its notif_name text and notif_icon picture.
 */
using UnityEngine;

public class USMessageCenterNotification : UIScript
{
	public override void OnVisibilityChanged(bool pState)
	{
		if (!pState) return;

        // Every notification writes into the same owner widget, so after the loop it shows the
        // last one in the list; an empty list leaves it untouched.
        foreach (MessageCenterNotification notif in MessageCenterManager.Instance.notifications)
        {
            FillWidget(owner, notif);
        }
	}
    private void FillWidget(UIWidget widget, MessageCenterNotification notif)
    {
        if (widget == null || notif == null)
        {
            return;
        }

		
        UITextArea head = widget.FindWidget("notif_name") as UITextArea;
        UIPicture iconNotif = widget.FindWidget("notif_icon") as UIPicture;

        if (head != null)
		{
			head.text = notif.description;
        }
        if (iconNotif != null)
        {
			iconNotif.texture = notif.icon as Texture2D;
        }
        if (notif.type == MessageCenterNotification.Types.Failed)
        {
        }
       
    }
   
}

/*
 * Fills numbered NotificationButton widgets with the NotificationTypes names, in the order
 * Enum.GetNames returns them. Each button's send script gets the matching enum value.
 */
using System;

public class QAToolsNotifications : QAToolsUI
{
	public override void PrepareCallBacks()
	{
		UIWidget uIWidget = UIManager.Instance.root.FindWidget("root Notifications");
		if (uIWidget != null)
		{
			string[] names = Enum.GetNames(typeof(NotificationTypes));
			// Button i shows names[i - 1], and Enum.Parse turns that name back into its value.
			// Names without a button are skipped.
			for (int i = 1; i <= names.Length; i++)
			{
				UIButton uIButton = uIWidget.FindWidget("NotificationButton" + i) as UIButton;
				if (uIButton != null)
				{
					uIButton.visible = true;
					uIButton.text = names[i - 1];
					QAUSSendNotification script = uIButton.GetScript<QAUSSendNotification>();
					if (script != null)
					{
						script.notificationType = (NotificationTypes)Enum.Parse(typeof(NotificationTypes), names[i - 1]);
					}
				}
			}
		}
	}
}

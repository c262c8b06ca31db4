/*
 * Main QA panel: its buttons open the QA, dev and jump menus through QAToolsManager or quit, and
 * the tier label shows the login state.
 */
using UnityEngine;

public class QAToolsMain : QAToolsUI
{
	public override void PrepareCallBacks ()
	{
		AssignCallback("OpenQAPanel", OpenQAMenu);
		AssignCallback("OpenDevPanel", OpenDevMenu);
		AssignCallback("OpenJumpPanel", OpenJumpMenu);
        AssignCallback("QuitApplication", QuitApplication);

		SetupTierInfo();
	}

	void SetupTierInfo ()
	{
		// Tier is Not logged in, Free player or Paid player, from the login and free-play flags.
		string tierType = "Not logged in";

		if(GameSettings.isLoggedIn)
		{
            if(GameSettings.isFreePlayMode)
            {
                tierType = "Free player";
            }
            else
            {
                tierType = "Paid player";
            }
		}

		EventReceiver.TriggerEvent("SetTierInfo", tierType);
	}

	void OpenQAMenu(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			// DisplayMenu closes any open tool and queues this layout, which the manager loads in
			// Update once no tool is current.
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_QAMenu_Layout.txt");
		}
	}

	void OpenDevMenu(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_DevMenu_Layout.txt");
		}
	}

	void OpenJumpMenu(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_JumpMenu_Layout.txt");
		}
	}

	void QuitApplication(object param)
	{
		// In the editor the quit button does nothing.
		if(!Application.isEditor)
		{
			AWSUpdater.CloseApplication();
		}
	}
}

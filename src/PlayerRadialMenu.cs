/// <summary>
/// Radial menu for the local player's own character. SetCallBacks binds five click events to
/// handlers. SetUpInterface hides the status button that does not apply and shows the
/// do-not-disturb face when that status is on. ChangeStatus flips the do-not-disturb flag on
/// ClientManager and swaps the button alphas and the face to match, so the visible button is always
/// the status to switch to. The profile and emote handlers close the menu and then open their UI,
/// while dress and switch only close the menu.
/// </summary>
public class PlayerRadialMenu : RadialMenu
{
	private const string mDressEventName = "DressCharacter: Click";
	private const string mSwitchEventName = "SwitchCharacter: Click";
	private const string mProfileEventName = "OpenProfile: Click";	
	private const string mEmoteEventName = "OpenEmotes: Click";
	private const string mStatusEventName = "StatusChange: Click";
	
	/// <summary>
	/// Sets the call backs.
	/// </summary>
	public override void SetCallBacks()
	{
		AssignCallback(mDressEventName,OpenDressUI);
		AssignCallback(mSwitchEventName,OpenSwitchUI);
		AssignCallback(mProfileEventName,OpenProfileUI);
		AssignCallback(mEmoteEventName,OpenEmoteUI);
		AssignCallback(mStatusEventName,ChangeStatus);
	}
	
	/// <summary>
	/// Sets up the interface.
	/// </summary>
	public override void SetUpInterface()
	{		
		UIButton onlineButton = owner.FindWidget("Online") as UIButton;
		UIButton doNotDisturbButton = owner.FindWidget("DoNotDisturb") as UIButton;
		
		if (ClientManager.Instance.IsDoNotDisturb)
		{
			//this shouldn't be hardcoded to Direct..
			UISubPicture radial = owner.FindWidget("RadialMenu") as UISubPicture;

			if (doNotDisturbButton != null)
			{
				// Setting alpha to 0 hides the button. In do-not-disturb mode the Online button
				// stays visible, so the player can switch back.
				doNotDisturbButton.alpha = 0.0f;
			}
			if (radial != null)
			{
				radial.SetFace("Icon DirectDND", true);
			}
		}
		else if (onlineButton != null)
		{
			onlineButton.alpha = 0.0f;
		}		
	}
	
	private void ChangeStatus(object param)
	{
		UIButton onlineButton = owner.FindWidget("Online") as UIButton;
		UIButton doNotDisturbButton= owner.FindWidget("DoNotDisturb") as UIButton;
		UISubPicture radial = owner.FindWidget("RadialMenu") as UISubPicture;
		
		// Turning do-not-disturb on shows Online and hides DoNotDisturb, which matches the layout
		// SetUpInterface produces for that status.
		if(!ClientManager.Instance.IsDoNotDisturb)
		{
			if(doNotDisturbButton != null && onlineButton != null)
			{
				onlineButton.alpha = 1.0f;
				doNotDisturbButton.alpha = 0.0f;
			}
			radial.SetFace("Icon DirectDND", true);
			ClientManager.Instance.SetDoNotDisturb(true);
		}
		else
		{
			if(onlineButton != null && doNotDisturbButton != null)
			{
				onlineButton.alpha = 0.0f;
				doNotDisturbButton.alpha = 1.0f;
			}
			radial.SetFace("Icon Direct", true);
			ClientManager.Instance.SetDoNotDisturb(false);
		}
	}
	
	protected override void OpenProfileUI(object param)
	{
		Close();
		JournalManager.Instance.Toggle(true, Journal.Tabs.Profile);
	}
	
	private void OpenDressUI(object param)
	{
		Close();
	}
	
	private void OpenSwitchUI(object param)
	{
		Close();
	}
	
	private void OpenEmoteUI(object param)
	{
		Close();
		// The emote layout loads asynchronously, and OnLayoutLoaded receives it as a TreeNode
		// after this menu has already closed.
		DownloadManager.LoadAsset("UI/Layouts/Emote_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
	}
}

/*
 * Registers a key handler under id 100001 while the login screen exists and removes it on destroy
 * with the same id. At init, if any user names are stored, the first is sent through the "Set User
 * Name" event. Its offline options are loaded before the sound manager is told the options are
 * ready.
 */
using UnityEngine;

public class USLoginScreen: UIScript
{
	public override void OnInit()
	{
		base.OnInit();

		Keyboard.Instance.AddOnKey(100001, new Keyboard.OnKey(HandleLoginKey));
		
		if(UserNameManager.Instance.userNames.Count > 0)
		{
			EventReceiver.TriggerEvent("Set User Name", UserNameManager.Instance.userNames[0]);
			OptionsLoader.Instance.GetOfflineGameOptions(UserNameManager.Instance.userNames[0]);
			SoundManager.Instance.onOptionsLoaded();
		}
	}

	public override void OnDestroy()
	{
		Keyboard.Instance.RemoveOnKey(100001);
	}

	private bool HandleLoginKey(KeyCode key, bool isDown)
	{
		// A press of Return or keypad Enter is forwarded to the "Play Now" widget when the main
		// default HUD is showing and no dialogs are queued. On any other menu, or with dialogs
		// queued, Enter returns true without being forwarded. Releases, other keys and a missing
		// Play Now widget return false.
		if(isDown)
		{
			if(key == KeyCode.Return || key == KeyCode.KeypadEnter)
			{
				if(HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.MainDefaultHUD
					&& MessageDialogManager.Instance.queueSize == 0)
				{
					UIWidget playNow = UIManager.Instance.root.FindWidget("Play Now");
					if(playNow != null)
					{
						playNow.OnKey(key, isDown);
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}
		return false;
	}
}

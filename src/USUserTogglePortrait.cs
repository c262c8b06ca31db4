using UnityEngine;

/// <summary>
/// The player's button that shows or hides the HUD portrait, and the static calls the HUD uses
/// to hide the portrait for a while and put it back as the player left it. The portrait is
/// toggled only through the shared "HidePortrait: Click" event, as the dock is through
/// "HideDock: Click".
/// </summary>

public class USUserTogglePortrait : UIScript
{
	const string cToggleEvent = "HidePortrait: Click";

	static bool _isUserSetVisible = true;

	/// <summary>
	/// Whether the player wants the portrait shown, shared by every instance.
	/// </summary>

	public static bool isUserSetVisible { get { return _isUserSetVisible; } }

	public static void CleanUp()
	{
		_isUserSetVisible = true;
	}

	public static void HidePortrait()
	{
		if (WindowManager.Instance.PortraitVisible) EventReceiver.TriggerEvent(cToggleEvent, null);
	}

	public static void ShowPortrait()
	{
		if (!WindowManager.Instance.PortraitVisible) EventReceiver.TriggerEvent(cToggleEvent, null);
	}

	/// <summary>
	/// Put the portrait back the way the player last set it.
	/// </summary>

	public static void RestorePortrait()
	{
		if (WindowManager.Instance.PortraitVisible != isUserSetVisible) EventReceiver.TriggerEvent(cToggleEvent, null);
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		base.OnMouseButton(key, pos, isDown);

		if (!isDown)
		{
			// The click toggles the portrait, and the player's wish follows what is now shown
			_isUserSetVisible = !WindowManager.Instance.PortraitVisible;
			EventReceiver.TriggerEvent(cToggleEvent, null);
		}
	}
}

using UnityEngine;

/// <summary>
/// The player's button that shows or hides the HUD minimap, and the static call the HUD uses to
/// hide it. The minimap is toggled only through the shared "HideMiniMap: Click" event.
/// </summary>

public class USUserToggleMinimap : UIScript
{
	const string cToggleEvent = "HideMiniMap: Click";

	static bool _isUserSetVisible = true;

	public static void CleanUp()
	{
		_isUserSetVisible = true;
	}

	public static void HideMiniMap()
	{
		if (WindowManager.Instance.MiniMapVisible) EventReceiver.TriggerEvent(cToggleEvent, null);
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		base.OnMouseButton(key, pos, isDown);

		if (!isDown)
		{
			_isUserSetVisible = !WindowManager.Instance.MiniMapVisible;
			EventReceiver.TriggerEvent(cToggleEvent, null);
		}
	}
}

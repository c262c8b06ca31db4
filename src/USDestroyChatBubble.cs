/*
 * On click, climbs from the owning widget up through its parents to the enclosing UIFrame and
 * destroys that frame, unless it is the UI root. It also deactivates the radial menu camera if
 * that manager exists.
 */
using UnityEngine;

public class USDestroyChatBubble : UIScript 
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		UIWidget frame = owner;
		
		while (!(frame is UIFrame))
		{
			if (frame.parent != null)
			{
				frame = frame.parent;
			}
		}
		
		if (frame != UIManager.Instance.root)
		{
			UIManager.Instance.RemoveFocusFrom(frame);
			frame.DestroySelf();
			if (RadialMenuManager.Instance != null)
			{
				RadialMenuManager.Instance.DeactivateCamera();
			}
		}
	}
}

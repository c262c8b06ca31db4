using UnityEngine;

/// <summary>
/// Destroys the frame its widget sits in when the widget is clicked.
/// </summary>

public class USDestroyFrameParent : USFrameAwareScript
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		UIWidget frame = parentFrame;
		if (frame != null) frame.DestroySelf();
	}
}

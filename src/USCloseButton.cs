using UnityEngine;

/// <summary>
/// Hides the frame its widget sits in when the widget is clicked.
/// </summary>

public class USCloseButton : USFrameAwareScript
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		UIWidget frame = parentFrame;
		if (frame != null) frame.visible = false;
	}
}

using UnityEngine;

public class IntroFloorEditControl : MonoBehaviour
{
	// The root path, as seen in the unity inspector
	private const string rootName = "root uiwidget IntroHUD_Layout";
	
	// The path to the arrow below the environment edit bat
	private const string arrowDown = "ArrowDown";
	
	// The path to the arrow above the stats area
	private const string arrowUp = "ArrowUp";
	
	
	private void OnEnable()
	{
		// Find the root
		UIWidget widget = UIManager.Instance.root.FindWidget(rootName);
		// Nothing changes if the HUD layout root is not found.
		if(widget != null)
		{
			// Hide the arrow by the path
			UIWidget hidden = widget.FindWidget(arrowUp);			
			hidden.visible = false;
			
			// Show the down arrow and cache it off
			UIWidget visible = widget.FindWidget(arrowDown);
			visible.visible = true;
			
			// Move it up and down mania
			USOscillateWidget osc = visible.AddScript <USOscillateWidget> ();
			osc.Oscillate(new Vector2(0, -10), new Vector2(0, 0), 0.5f);
		}
	}
}

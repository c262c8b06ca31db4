/// <summary>
/// Reports whether the mouse is over the portrait frame widget. The frame is found by name and
/// cached, with the lookup retried while it is null. The test returns false when no frame exists or
/// the UI manager reports the mouse over a widget, and divides the mouse position by the resolution
/// scale to match the widget's rect.
/// </summary>
class MouseOverPortraitFrame
{
	private static UIWidget mPortraitFrame = null;
	
	private static UIWidget portraitFrame
	{
		get
		{
			if(mPortraitFrame == null && UIManager.Instance != null)
			{ mPortraitFrame = UIManager.Instance.root.FindWidget("PortraitFrame"); }
			
			return mPortraitFrame;
		}
	}
	
	public static bool isMouseOver
	{
		get
		{
			if(portraitFrame == null)
			{ return false; }
			
			if(UIManager.Instance.isMouseOverWidget == true)
			{ return false; }
			
			return portraitFrame.region.rect.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale);
		}
	}
}

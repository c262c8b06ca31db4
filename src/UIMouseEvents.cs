/// <summary>
/// eventHandling values for widgets by the mouse events they take.
/// </summary>

public static class UIMouseEvents
{
	// Takes a click: the button going down and coming back up
	public const uint Click = (uint)(UIEventManager.EventType.ButtonDown | UIEventManager.EventType.ButtonUp);
}

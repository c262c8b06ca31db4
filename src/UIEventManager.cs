/// <summary>
/// Names for the mouse events a widget takes, as bits of its eventHandling value: a widget that
/// takes both ButtonDown and ButtonUp is a full event receiver (UIWidget.EventHandling.All).
/// </summary>

public class UIEventManager
{
	[System.Flags]
	public enum EventType : uint
	{
		None = 0,
		ButtonDown = (1 << 0),
		ButtonUp = (1 << 1),
	}
}

/// <summary>
/// What a widget's eventHandling value asks of a hit test: the widget itself is hit (Source),
/// only its children can be hit (Children), or it and its children are passed over (Ignore).
/// The values are those of UIWidget.EventHandling.
/// </summary>

public class UIHitTest
{
	public enum Request : uint
	{
		Ignore = (uint)UIWidget.EventHandling.None,
		Children = (uint)UIWidget.EventHandling.Children,
		Source = (uint)UIWidget.EventHandling.All,
	}
}

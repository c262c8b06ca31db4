/// <summary>
/// Waits delay seconds, fades its widget out over duration seconds, calls onFadingDone and
/// destroys the widget.
/// </summary>

public class USFadeOutAndDestroy : USFadeOut
{
	public delegate void OnFadingDone();

	public OnFadingDone onFadingDone;

	protected override void OnFadeDone()
	{
		UIWidget widget = owner;
		DestroySelf();
		if (onFadingDone != null) onFadingDone();
		widget.DestroySelf();
	}
}

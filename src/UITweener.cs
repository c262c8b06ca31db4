/// <summary>
/// Names for the edges a tween moves (the bits of USTween.tweenEdge).
/// </summary>

public class UITweener
{
	public static class TweenEdgeTypes
	{
		// All four edges move together: the widget slides back to its place
		public const byte kCenterBack = (byte)USTween.TweenEdge.All;
	}
}

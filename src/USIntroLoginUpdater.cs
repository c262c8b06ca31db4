using UnityEngine;

/// <summary>
/// Script of the intro's loading bar: it fills with time while the intro scenes load, up to nine
/// tenths, and to full once currentTime is set past 1 when they are all in.
/// </summary>
public class USIntroLoginUpdater : UIScript
{
	private const float cFillTime = 20f;
	private const float cWaitFill = 0.9f;

	/// <summary>
	/// The bar's fill, 0 to 1; above 1 means done.
	/// </summary>
	public float currentTime = 0f;

	public override void OnUpdate(bool dimensionsChanged)
	{
		UISubPicture bar = owner as UISubPicture;
		if (bar == null || bar.face == null)
		{
			return;
		}
		if (currentTime < cWaitFill)
		{
			currentTime = Mathf.Min(currentTime + Time.deltaTime / cFillTime, cWaitFill);
		}
		float fill = Mathf.Clamp01(currentTime);
		bar.relativeRect = new Rect(bar.relativeRect.xMin, bar.relativeRect.yMin, bar.face.size.x * fill, bar.relativeRect.height);
	}
}

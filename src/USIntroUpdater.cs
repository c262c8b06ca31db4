using UnityEngine;

/// <summary>
/// Script of the intro progress widget whose width grows as the intro's steps are passed
/// (USSetIntroWidgetWidthEvent adds to width).
/// </summary>
public class USIntroUpdater : UIScript
{
	private static USIntroUpdater mInstance;

	public float width = 0f;

	public static USIntroUpdater Instance
	{
		get { return mInstance; }
	}

	public override void OnInit()
	{
		mInstance = this;
		width = owner.relativeRect.width;
	}

	public override void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (owner.relativeRect.width != width)
		{
			owner.relativeRect = new Rect(owner.relativeRect.xMin, owner.relativeRect.yMin, width, owner.relativeRect.height);
		}
	}
}

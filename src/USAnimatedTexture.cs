using UnityEngine;

/// <summary>
/// Plays a sprite sheet over its widget: spriteMap holds frames of spriteWidth by spriteHeight
/// pixels, spriteMapWidth to a row, shown one after another in a picture placed at adjustLeft,
/// adjustTop from the widget (or over the whole widget with useOwnerRelativeRect). Unless it
/// loops, the picture goes at the end, the completion callback runs, NotificationName is sent
/// with NotificationParam, and the script removes itself.
/// </summary>

public class USAnimatedTexture : UIScript
{
	// Seconds each frame is shown
	const float cFrameTime = 0.05f;

	public Texture2D spriteMap;
	public float spriteWidth;
	public float spriteHeight;
	public int spriteMapWidth = 1;
	public bool loop = false;
	public float initialDelay = 0f;
	public float adjustLeft = 0f;
	public float adjustTop = 0f;
	public bool useOwnerRelativeRect = false;
	public string NotificationName;
	public object NotificationParam;

	CallbackDelegate mOnComplete;
	UIPicture mPicture;
	int mFrameCount;
	int mFrame = -1;
	float mStart;

	public void SetOnCompleteCallback(CallbackDelegate callback)
	{
		mOnComplete = callback;
	}

	/// <summary>
	/// Create the picture that shows the frames and start playing after initialDelay.
	/// </summary>

	public void Setup()
	{
		if (spriteMap == null || spriteWidth <= 0f || spriteHeight <= 0f) return;

		int columns = Mathf.Max(1, spriteMapWidth);
		int rows = Mathf.Max(1, (int)(spriteMap.height / spriteHeight));
		mFrameCount = columns * rows;

		if (mPicture == null) mPicture = owner.AddWidget<UIPicture>("Animated Texture", false);
		mPicture.serializable = false;
		mPicture.eventHandling = (uint)UIWidget.EventHandling.None;
		mPicture.SetLayer(owner.layer + 1, true);
		mPicture.texture = spriteMap;

		if (useOwnerRelativeRect)
		{
			Rect r = owner.relativeRect;
			mPicture.relativeRect = new Rect(adjustLeft, adjustTop, r.width, r.height);
		}
		else mPicture.relativeRect = new Rect(adjustLeft, adjustTop, spriteWidth, spriteHeight);

		mPicture.visible = false;
		mFrame = -1;
		mStart = Time.time + initialDelay;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mPicture == null || mFrameCount == 0 || Time.time < mStart) return;

		int frame = (int)((Time.time - mStart) / cFrameTime);

		if (frame >= mFrameCount)
		{
			if (!loop)
			{
				Finish();
				return;
			}
			frame %= mFrameCount;
		}

		if (frame != mFrame)
		{
			mFrame = frame;

			int columns = Mathf.Max(1, spriteMapWidth);
			float w = spriteWidth / spriteMap.width;
			float h = spriteHeight / spriteMap.height;

			// Frames run left to right from the top row; texture rows count from the bottom
			mPicture.textureRect = new Rect((frame % columns) * w, 1f - (frame / columns + 1) * h, w, h);
			mPicture.visible = true;
		}
	}

	void Finish()
	{
		mPicture.DestroySelf();
		mPicture = null;
		DestroySelf();

		if (mOnComplete != null) mOnComplete();
		if (!string.IsNullOrEmpty(NotificationName)) NotificationService<object>.Notify(NotificationName, NotificationParam);
	}

	public override void OnDestroy()
	{
		if (mPicture != null)
		{
			mPicture.DestroySelf();
			mPicture = null;
		}
	}
}

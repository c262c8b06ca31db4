using UnityEngine;

/// <summary>
/// Draws attention to its widget: it grows about its centre from startPercent to endPercent of
/// its size over duration seconds, count times, then settles at its own size.
/// </summary>

public class USZoomInWidget : UIScript
{
	Rect mOriginal;
	bool mHaveOriginal = false;
	float mFrom;
	float mTo;
	int mCount;
	float mDuration;
	float mStart = -1f;

	public void ZoomIn(float startPercent, float endPercent, int count, float duration)
	{
		if (!mHaveOriginal)
		{
			mOriginal = owner.relativeRect;
			mHaveOriginal = true;
		}
		mFrom = startPercent / 100f;
		mTo = endPercent / 100f;
		mCount = Mathf.Max(1, count);
		mDuration = Mathf.Max(0.01f, duration);
		mStart = Time.time;
		Scale(mFrom);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mStart < 0f) return;

		float t = (Time.time - mStart) / mDuration;

		if (t >= mCount)
		{
			mStart = -1f;
			Scale(1f);
			return;
		}
		Scale(Mathf.Lerp(mFrom, mTo, t - Mathf.Floor(t)));
	}

	void Scale(float s)
	{
		float w = mOriginal.width * s;
		float h = mOriginal.height * s;
		owner.relativeRect = new Rect(mOriginal.center.x - w * 0.5f, mOriginal.center.y - h * 0.5f, w, h);
	}

	public override void OnDestroy()
	{
		if (mHaveOriginal && owner != null) owner.relativeRect = mOriginal;
	}
}

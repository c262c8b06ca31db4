using UnityEngine;

/// <summary>
/// Grid item that fades in over a short time whenever its grid starts showing it, instead of
/// appearing at once.
/// </summary>

public class UIGridFadeItem : UIGridItem
{
	// Seconds a fade-in takes
	const float FadeTime = 0.25f;

	float mFadeStart = -1f;
	bool mWasShown = false;

	public override bool OnUpdate(bool dimensionsChanged)
	{
		bool shown = visible;

		if (shown && !mWasShown)
		{
			mFadeStart = Time.time;
			alpha = 0.01f;
		}
		mWasShown = shown;

		if (mFadeStart >= 0f)
		{
			float a = (Time.time - mFadeStart) / FadeTime;

			if (a >= 1f)
			{
				a = 1f;
				mFadeStart = -1f;
			}
			alpha = Mathf.Max(a, 0.01f);
			dimensionsChanged = true;
		}
		return base.OnUpdate(dimensionsChanged);
	}
}

using UnityEngine;

/// <summary>
/// Shows its widget for a moment: after startDelay it fades in (then calls fadedInCallback),
/// stays for delay seconds, fades out and calls completionCallback and goToNextTaskCallback,
/// each with callbackData, before removing itself.
/// </summary>

public class USFadeInAndOut : UIScript
{
	public delegate void FadeCallback(object callbackData);

	// Seconds each fade takes
	const float FadeTime = 0.5f;

	public float startDelay = 0f;
	public float delay = 1f;
	public object callbackData;
	public FadeCallback fadedInCallback;
	public FadeCallback completionCallback;
	public FadeCallback goToNextTaskCallback;

	float mStart;
	bool mFadedIn = false;

	public override void OnInit()
	{
		mStart = Time.time;
		owner.alpha = 0f;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		float t = Time.time - mStart - startDelay;
		if (t < 0f) return;

		if (t < FadeTime)
		{
			owner.alpha = Mathf.Max(t / FadeTime, 0.01f);
			return;
		}

		if (!mFadedIn)
		{
			mFadedIn = true;
			owner.alpha = 1f;
			if (fadedInCallback != null) fadedInCallback(callbackData);
		}

		t -= FadeTime + delay;
		if (t < 0f) return;

		if (t < FadeTime)
		{
			owner.alpha = 1f - t / FadeTime;
			return;
		}

		owner.alpha = 0f;
		DestroySelf();
		if (completionCallback != null) completionCallback(callbackData);
		if (goToNextTaskCallback != null) goToNextTaskCallback(callbackData);
	}
}

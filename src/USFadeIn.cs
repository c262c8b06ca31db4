using UnityEngine;

/// <summary>
/// Shows its widget and fades it in from transparent to opaque over duration seconds, then removes
/// itself (at once if the widget is hidden meanwhile).
/// </summary>

public class USFadeIn : UIScript
{
	public float duration = 0.5f;

	float mStart;
	bool mHidden;

	public override void OnInit()
	{
		mStart = Time.time;
		// Shown first (which sets it opaque and tells its scripts), then made transparent to fade in.
		owner.visible = true;
		owner.alpha = 0f;
	}

	// Hidden while it fades in (a window closed at once), it stays hidden
	public override void OnVisibilityChanged(bool pState)
	{
		mHidden = !pState;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		float a = (duration > 0f) ? (Time.time - mStart) / duration : 1f;

		if (mHidden) DestroySelf();
		else if (a >= 1f)
		{
			owner.alpha = 1f;
			DestroySelf();
		}
		else owner.alpha = a;
	}
}

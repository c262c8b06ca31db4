using UnityEngine;

/// <summary>
/// Waits delay seconds, fades its widget out over duration seconds, hides it, calls doneFade and removes
/// itself.
/// </summary>

public class USFadeOut : UIScript
{
	public delegate void DoneFade();

	public float duration = 0.5f;
	public float delay = 0f;
	public DoneFade doneFade;

	protected float mStart;

	public override void OnInit()
	{
		mStart = Time.time;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		float t = Time.time - mStart - delay;
		if (t < 0f) return;

		float a = (duration > 0f) ? 1f - t / duration : 0f;

		if (a <= 0f)
		{
			owner.alpha = 0f;
			owner.visible = false;
			OnFadeDone();
		}
		else owner.alpha = a;
	}

	/// <summary>
	/// Called once the widget is fully transparent.
	/// </summary>

	protected virtual void OnFadeDone()
	{
		DestroySelf();
		if (doneFade != null) doneFade();
	}
}

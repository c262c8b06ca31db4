/*
 * Button variant of the icon widget that uses "Watch Button" as its coloured icon and drives
 * highlight and scale step by step. Start turns on the highlight, Expand starts the scale-up, and
 * End negates AnimationSpeed so the reset branch winds mGlowMaxTime back to 0, after which
 * pictures are reset, the colour restored and one queued glow callback run if highlighting was on.
 * OnInit and OnUpdate replace the base versions entirely, so no "Symbol" picture is looked up and
 * the base countdown and glow loop never run.
 */
using UnityEngine;

internal class USMicroGameButton : USMicroGameIconWidget
{
	private bool highlightIt;

	private bool expandedIt;

	private bool resetIt;

	private float mMaxScaleTime;

	public void Expand()
	{
		expandedIt = true;
	}

	public override void Start()
	{
		mColorIcon.backColor = new Color(0f, 0.443f, 0.737f);
		highlightIt = true;
	}

	public void End()
	{
		ReverseDirection();
		resetIt = true;
	}

	public override void OnInit()
	{
		mColorIcon = owner.FindWidget("Watch Button") as UISubPicture;
		if (mColorIcon != null)
		{
			mColorIcon.visible = true;
			mColorIcon.backColor = new Color(0f, 0.443f, 0.737f);
			mColorIcon.SetDirty();
			mColorIcon.AddScript<USScaleSubPicture>();
			mColorIcon.AddScript<USSimonInputBtn>();
		}
		mGlowPicture = owner.FindWidget("High Light") as UISubPicture;
		if (mGlowPicture != null)
		{
			mGlowPicture.visible = true;
			mGlowPicture.layer = 2;
			mGlowPicture.AddScript<USGlowSubPicture>();
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (highlightIt)
		{
			float smoothDeltaTime = Time.smoothDeltaTime;
			mGlowMaxTime += AnimationSpeed * smoothDeltaTime;
			if (mGlowMaxTime < 0.99f)
			{
				mGlowPicture.GetScript<USGlowSubPicture>().OnUpdateSync(AnimationSpeed * smoothDeltaTime);
			}
			else
			{
				// The highlight holds at 0.99 rather than bouncing, so the glow stays lit until
				// End.
				mGlowMaxTime = 0.99f;
			}
		}
		if (expandedIt)
		{
			float scaleDeltaTime = Time.smoothDeltaTime;
			mMaxScaleTime += AnimationSpeed * scaleDeltaTime;
			if (mMaxScaleTime < 0.99f)
			{
				mColorIcon.GetScript<USScaleSubPicture>().OnUpdateSync(AnimationSpeed * scaleDeltaTime);
			}
		}
		if (!resetIt)
		{
			return;
		}
		float resetDeltaTime = Time.smoothDeltaTime;
		mGlowMaxTime += AnimationSpeed * resetDeltaTime;
		if (mGlowMaxTime > 0f)
		{
			mColorIcon.GetScript<USScaleSubPicture>().OnUpdateSync(AnimationSpeed * resetDeltaTime);
			mGlowPicture.GetScript<USGlowSubPicture>().OnUpdateSync(AnimationSpeed * resetDeltaTime);
			return;
		}
		resetIt = false;
		mGlowMaxTime = 0f;
		mMaxScaleTime = 0f;
		// Restores the positive default speed that End negated.
		AnimationSpeed = 10f;
		mColorIcon.GetScript<USScaleSubPicture>().reset();
		mGlowPicture.GetScript<USGlowSubPicture>().ResetAlpha(0f);
		mColorIcon.backColor = new Color(0f, 0.443f, 0.737f);
		expandedIt = false;
		if (highlightIt && GlowAnimationQueue.Count > 0)
		{
			AnimaitonCallback animaitonCallback = GlowAnimationQueue.Dequeue();
			animaitonCallback();
		}
		highlightIt = false;
	}
}

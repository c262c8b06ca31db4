/*
 * Drives a UISubPicture's alpha either by itself, bouncing between 0 and about 1 at AnimationSpeed
 * per second when usSelfUpdate is set, or from outside through OnUpdateSync, which adds a
 * caller-supplied delta with no bounds or reversal.
 */
using UnityEngine;

internal class USGlowSubPicture : UIScript
{
	public float mAnimationTimes;

	public float AnimationSpeed = 0.4f;

	public Vector4 mColor = new Vector4(1f, 1f, 0.196f, 1f);

	protected float mAlpha;

	private UISubPicture mPicture;

	public bool usSelfUpdate;

	public override void OnInit()
	{
		base.OnInit();
		mPicture = owner as UISubPicture;
		mPicture.alpha = mAlpha;
	}

	public void ReverseDirection()
	{
		AnimationSpeed *= -1f;
	}

	public void ResetAlpha(float resetValue)
	{
		mAlpha = resetValue;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (usSelfUpdate)
		{
			mAlpha += AnimationSpeed * Time.smoothDeltaTime;
			if (mAlpha > 0.99f || mAlpha < 0.0)
			{
				ReverseDirection();
				mAnimationTimes += 1f;
			}
			mPicture.alpha = mAlpha;
		}
	}

	public void OnUpdateSync(float delta)
	{
		mAlpha += delta;
		mPicture.alpha = mAlpha;
	}
}

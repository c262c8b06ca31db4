/*
 * Pulses the "alpha" uniform of a UIGlowAnimationPicture's material between 0 and about 1,
 * counting each bounce in mAnimationTimes. OnInit resolves the picture and pushes alpha and tint;
 * Reset pushes them again.
 */
using UnityEngine;

public class USGlowAnimationPicture : UIScript
{
	protected UIGlowAnimationPicture mPicture;

	protected float mAlpha;

	public float AnimationSpeed = 0.04f;

	public Vector4 mColor = new Vector4(1f, 1f, 0.196f, 1f);

	public float mAnimationTimes;

	public void Reset()
	{
		Material uiShader = mPicture.UiShader;
		uiShader.SetFloat("alpha", mAlpha);
		uiShader.SetVector("ConColor", mColor);
	}

	public override void OnInit()
	{
		mPicture = owner as UIGlowAnimationPicture;
		if (mPicture == null)
		{
			Debug.LogError("usfadeanimation was not attached to a uianimationPicture!");
		}
		else
		{
			Material uiShader = mPicture.UiShader;
			uiShader.SetFloat("alpha", mAlpha);
			uiShader.SetVector("ConColor", mColor);
		}
	}

	public void ReverseDirection()
	{
		AnimationSpeed *= -1f;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		Material uiShader = mPicture.UiShader;
		// Fixed per-frame step, not scaled by time: at 0.04 one rise from 0 takes about 25 frames.
		mAlpha += AnimationSpeed;
		if (mAlpha > 0.99f || mAlpha < 0.0)
		{
			ReverseDirection();
			mAnimationTimes += 1f;
		}
		uiShader.SetFloat("alpha", mAlpha);
	}
}

/*
 * Flashes white (set before base.OnInit so that tint is pushed) at double speed, shows the owner,
 * then after more than MaxFlashTime bounces removes itself and hides the owner.
 */
using UnityEngine;

internal class USGlowAnimationSequencePicture : USGlowAnimationPicture
{
	private float mTimer;

	public int MaxFlashTime = 3;

	public override void OnInit()
	{
		mColor = new Vector4(1f, 1f, 1f, 1f);
		base.OnInit();
		owner.visible = true;
		AnimationSpeed = 0.08f;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		mTimer += Time.deltaTime;
		base.OnUpdate(dimensionsChanged);
		if (mAnimationTimes > MaxFlashTime)
		{
			DestroySelf();
			owner.visible = false;
		}
	}
}

/*
 * Spins a UIRotationAnimationPicture by adding AnimationSpeed to mAngle each update and writing
 * it, times a fixed factor, to the shader's setAngle; OnInit writes the starting angle unscaled.
 */
using UnityEngine;

public class USRotationAnimationPicture : UIScript
{
	private UIRotationAnimationPicture mPicture;
	public float AnimationSpeed = 0.02f;
	public float mAnimationTimes;

	public float mAngle;

	public override void OnInit()
	{
		mPicture = owner as UIRotationAnimationPicture;
		if (mPicture == null)
		{

			Debug.LogError("usfadeanimation was not attached to a UIRotationAnimationPicture!");
			return;
		}
		Material mat = mPicture.UiShader;
		mat.SetFloat("setAngle", mAngle);
	}

	public override void OnUpdate (bool dimensionsChanged)
	{
		Material mat = mPicture.UiShader;
		mAngle += AnimationSpeed;
		mat.SetFloat("setAngle", mAngle * 3.1416926f);
	}

}

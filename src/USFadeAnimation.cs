/// <summary>
/// Drives the fade shader of its UIAnimationPicture: mAngle runs from 0 (clear) to 1 (covered)
/// as UpdateAnimation is called, and is handed to the material on each step.
/// </summary>

public class USFadeAnimation : UIScript
{
	public float mAngle = 0f;

	public void UpdateAnimation(float delta)
	{
		mAngle += delta;

		UIAnimationPicture picture = owner as UIAnimationPicture;
		if (picture != null)
		{
			picture.UiShader.SetFloat("_Angle", mAngle);
			picture.SetDirty();
		}
	}
}

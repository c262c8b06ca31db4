using UnityEngine;

/// <summary>
/// Intro of a side-scroller level: at the start of the game the character's intro animation plays
/// (the catapult into the level); on a win the given celebration clip plays as the character
/// leaves the level.
/// </summary>
public class SideScrollIntroScript : MonoBehaviour
{
	public string introAnimation = string.Empty;

	private Animation mAnimation;

	private Animation GetAnimation()
	{
		if (mAnimation == null)
		{
			mAnimation = GetComponentInChildren<Animation>();
		}
		return mAnimation;
	}

	public void InitIntro()
	{
		Animation anim = GetAnimation();
		if (anim != null && !string.IsNullOrEmpty(introAnimation) && anim[introAnimation] != null)
		{
			anim.Play(introAnimation);
		}
	}

	public void Win(string animationName)
	{
		Animation anim = GetAnimation();
		if (anim != null && !string.IsNullOrEmpty(animationName) && anim[animationName] != null)
		{
			anim.CrossFade(animationName);
		}
	}
}

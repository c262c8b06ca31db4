/*
 * Plays idle and launch clips on this object's Animation and on bloomAnimation; PlayIntro switches
 * bloomAnimation to fly about 0.67 s after runNjump.
 */
using UnityEngine;
using System.Collections;

public class GliderAnimation : MonoBehaviour
{
  public Animation bloomAnimation;

  public void BloomIntroAnimation()
  {
    StartCoroutine(PlayIntro());
  }

  public void ResetAnimations()
  {	
    GetComponent<Animation>().Play("idlestand");
    bloomAnimation.Play("startingposition");

  }

  public IEnumerator PlayIntro()
  {
    bloomAnimation.Play("runNjump");
    GetComponent<Animation>().Play("walkoff");
    yield return new WaitForSeconds(0.666666f);
    bloomAnimation.Play("fly");
  }
	
}

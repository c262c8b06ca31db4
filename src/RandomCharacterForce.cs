/*
 * Sets the character force to the object's rotation applied to mForce or to -mForce, each chosen
 * about half the time.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Random Character Force")]
public class RandomCharacterForce : TriggerCharacterForce {
	
	protected override void SetForce ()
	{	
		if(!RandomNumber())
		{
			mRotatedForce = gameObject.transform.rotation * -mForce;
		}
		else
		{
			mRotatedForce = gameObject.transform.rotation * mForce;
		}
	}
	
	bool RandomNumber()
	{
		float rand = Random.Range(0f, 2f);
		return rand < 1f;
	}
		
}

/*
 * Plays a random one-shot animation on this object's Animation component, queues "idle" after it,
 * waits six to nine whole seconds and repeats. Each round starts a fresh coroutine through Delay
 * at the end of the previous one, instead of looping inside a single coroutine.
 */
using UnityEngine;
using System.Collections;


public class AnimHandler : MonoBehaviour
{
	public int Anim;
	private bool bAnim ;
	/// <summary>
	/// Whole seconds to wait between rounds.
	/// </summary>
	private int timebetween;
	
	private void Start()
	{
		bAnim = false;
		Delay();
		
		
	}
	
	void Delay()
	{
		StartCoroutine(Animate());
	}
	
	IEnumerator Animate()
	{
		if(!bAnim)
		{	
			
			// The int overload of Random.Range excludes its upper bound, so Anim comes out as 2
			// through 10.
			Anim = UnityEngine.Random.Range(2,11);
			switch(Anim)
			{
				case 1:	
					
					bAnim = true;
					
					GetComponent<Animation>().PlayQueued("idle");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 2:	
					
					bAnim = true;
					
					GetComponent<Animation>().Play("wave");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 3:	
					bAnim = true;
					
					GetComponent<Animation>().Play("cheer");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 4:	
					bAnim = true;
					
					GetComponent<Animation>().Play("laugh");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 5:	
					bAnim = true;
					
					GetComponent<Animation>().Play("shiver");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 6:					
					bAnim = true;
					
					GetComponent<Animation>().Play("surprise");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 7:	
					bAnim = true;
					
					GetComponent<Animation>().Play("idleAccent001");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 8:	
					bAnim = true;
					
					GetComponent<Animation>().Play("idleAccent002");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 9:	
					bAnim = true;
					
					GetComponent<Animation>().Play("idleAccent003");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 10:	
					bAnim = true;
					
					GetComponent<Animation>().Play("idleAccent005");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
				case 11:	
					bAnim = true;
					
					GetComponent<Animation>().Play("idleAccent006");
					GetComponent<Animation>().wrapMode = WrapMode.Once;
					
					bAnim = false;
					
					break;
					
			}
			
			// Queued, so idle starts only after the chosen clip ends, returning the character to
			// idle between accents.
			GetComponent<Animation>().PlayQueued("idle");	
		}
		
		// Int overload again, giving 6 to 9 seconds.
		timebetween = UnityEngine.Random.Range(6,10);
		yield return new WaitForSeconds(timebetween);
		// The next coroutine starts only after this one has waited, so one round runs at a time.
		Delay();
	}
}

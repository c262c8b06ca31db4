/*
 * Plays an afraid animation while any CollectObject under NixGameplay_1/Nix is closer than
 * distance. Once none is, it plays the unafraid clip with its sound, then the unafraid idle after
 * that clip's length. The Nix object is looked up until found, and nearby objects are rechecked
 * every frame.
 */
using UnityEngine;

public class ScaredOfNix : MonoBehaviour
{
	private GameObject nixParentObject = null;
	
	public string afraidAnim = string.Empty;
	public string unafraidAnim = string.Empty;
	public string unafraidIdleAnim = string.Empty;
	bool startedUnafraid = false;
	
	float length = 0;
	float curTime = 0;
	public float distance = 2;
	
	void Start()
	{
		GetComponent<Animation>().playAutomatically = false;
	}
	
	void Update()
	{
		Animation anim = GetComponent<Animation>();
		// The afraid clip is the fallback whenever nothing plays, even before Nix exists.
		if (!anim.isPlaying)
		{
            anim.Play(afraidAnim,PlayMode.StopAll);
		}
		
		if (nixParentObject == null)
		{
			nixParentObject = GameObject.Find("NixGameplay_1/Nix");
			if (nixParentObject == null)
			{
				return;
			}
		}
		
		CollectObject [] objs = nixParentObject.GetComponentsInChildren<CollectObject>();
		bool haveScaredObject = false;
		
		foreach (CollectObject obj in objs)
		{
			if (null == obj)
			{
				continue;
			}
			
			// With distance 2, an object 1.5 units away counts as near; one exactly 2 away does
			// not.
			if (Vector3.Distance(transform.position, obj.transform.position) < distance)
			{
				haveScaredObject = true;
						
				if (!anim.IsPlaying(afraidAnim))
				{
					
	                anim.Play(afraidAnim,PlayMode.StopAll);
	       			break;
				}	
			}
		}
		

		if (haveScaredObject)
		{
			startedUnafraid = false;
		}
		
		// curTime counts time after the unafraid clip starts and gates the idle clip against that
		// clip's length.
		if (startedUnafraid)
		{
			curTime += Time.deltaTime;
		}

		if (!haveScaredObject && !anim.IsPlaying(unafraidAnim) && !startedUnafraid)
		{
			startedUnafraid = true;
			anim.Play(unafraidAnim, PlayMode.StopAll);

			length = anim.GetClip(unafraidAnim).length;
			GetComponent<AudioSource>().Play();
		}
		else if (!haveScaredObject && !anim.IsPlaying(unafraidIdleAnim) && !anim.IsPlaying(unafraidAnim) && startedUnafraid && curTime >= length)
		{
			anim.Play(unafraidIdleAnim, PlayMode.StopAll);
		}
	}
	
}

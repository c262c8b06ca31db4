/*
 * Marks itself hit when the player enters its trigger, and on Launch restarts every child
 * Animation and turns on every child particle emitter; SequenceListener reads the hit flag and
 * clears it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Linked Object")]
public class LinkedObject : MonoBehaviour 
{
	private bool mAlreadyHit = false;
	#region Properties
	public bool alreadyHit
	{
		get{ return mAlreadyHit; }
		// Any assignment clears the flag, whatever value is given; only OnTriggerEnter sets it to
		// true.
		set{ mAlreadyHit= false;  }
	}
	#endregion
	
	public virtual void Launch()
	{
		PlayAnimation();
		EmitParticles();
	}
	
	void OnTriggerEnter(Collider obj)
	{
		if(obj.gameObject == PlayerController.Instance.gameObject)
		{
			mAlreadyHit = true;
		}
	}
	
	private void PlayAnimation()
	{
		// play animation
		Animation[] anims = transform.GetComponentsInChildren<Animation>();
		if (anims != null)
		{
			foreach(Animation anim in anims)
			{
				if(anim.isPlaying)
					anim.Stop();
				anim.Play();
			}
		}
		else
		{
			Debug.LogWarning(gameObject.name + " no animation to play");
		}
	}
	
	private void EmitParticles()
	{
		ParticleEmitter[] parts = transform.GetComponentsInChildren<ParticleEmitter>();
		if (parts != null)
		{
			foreach(ParticleEmitter part in parts)
			{
				part.emit = true;
			}
		}
		else
		{
			Debug.LogWarning(gameObject.name + " no particles to play");
		}
	}
}

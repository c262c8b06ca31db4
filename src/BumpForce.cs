/*
 * Pushes the player when it enters this trigger. The force direction is fixed on entry, and two
 * coroutines then run on their own delays: one applies the force to the player's Rigidbody, the
 * other turns particles on for particleLength seconds. EmitParticles is empty here, so particles
 * appear only through an override.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Scripts/Misc/Bump Force")]
public class BumpForce : MonoBehaviour
{
	public float particleLength = 1.5f;
	public Vector3 directionalForce = Vector3.zero;
	protected Vector3 appliedForce = Vector3.zero;
	public float particleDelay;	
	public float bumpForceDelay;
	protected float mDisableLength;
	protected float mLockStartTime;
	protected bool mHamsterLaunched;
	
	virtual protected void BumpPlayer()
	{
		PlayerController.Instance.gameObject.GetComponent<Rigidbody>().AddForce( appliedForce );
	}
	
	virtual protected void PlayAnimations()
	{
	}
	
	virtual protected void EmitParticles( bool state )
	{
	}
	
	virtual public void CalculateForce()
	{
		// Rotates the player-local force into world space. Example: directionalForce (0,0,10) with
		// the player turned 90° about Y gives (10,0,0).
		appliedForce = PlayerController.Instance.gameObject.transform.rotation * directionalForce;
	}
	virtual protected void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject == PlayerController.Instance.gameObject )
		{
			CalculateForce();		
			FindAnimations();
			// Each entry starts its own pair of coroutines, so quick re-entries stack bumps.
			StartCoroutine(WaitAndBump());
			StartCoroutine(WaitAndParticle());
		}
	}	
	
	IEnumerator WaitAndBump()
	{
		yield return new WaitForSeconds(bumpForceDelay); 
		BumpPlayer();
	}
	IEnumerator WaitAndParticle()
	{
		yield return new WaitForSeconds(particleDelay);
			
		EmitParticles( true );
		yield return new WaitForSeconds(particleLength);
		EmitParticles( false );
	}
			
	public void FindAnimations()
	{
		Animation[] anim = transform.gameObject.GetComponentsInChildren<Animation>();		
		if (anim != null && anim.Length>0)
		{
			foreach (Animation a in anim)
			{
				if (a.isPlaying)
				{
					a.Stop();
				}
			}
		}	
	}			
			    
	public void EnableTrigger()
	{
		Collider[] colliders = transform.gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders)
		{
			if (c.isTrigger == false)
			{
				c.isTrigger = true;
			}
		}
	}                
}

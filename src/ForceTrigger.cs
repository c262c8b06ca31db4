/*
 * Holds the player's forward walking speed at maxVelocity while the player is inside this trigger,
 * and restores the earlier speed on exit.
 */
using UnityEngine;


[AddComponentMenu("Scripts/Misc/Force Trigger")]
public class ForceTrigger : MonoBehaviour 
{
	private bool mCollision;
	private bool mEnableVelocity;
	private float mPreviousVelocity;	
	public float maxVelocity = 3;
	
	void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject == PlayerController.Instance.gameObject ) 
		{
			mCollision = true;
		}
	}
		
	void OnTriggerExit( Collider other )
	{
		if ( other.gameObject == PlayerController.Instance.gameObject ) 
		{
			mCollision = false;
		}
	}
	
	void Update ()
	{
		if( mCollision )
		{
			if( PlayerController.Instance.forwardWalkingSpeed != maxVelocity ) 
			{
				// The previous speed is saved only once per stay. If the speed already equals
				// maxVelocity on entry, nothing is saved or restored. Example: a speed of 5
				// becomes 3 inside and 5 again after exit.
				if( !mEnableVelocity )
				{
					mEnableVelocity = true;
					mPreviousVelocity = PlayerController.Instance.forwardWalkingSpeed; 
				}
				
				PlayerController.Instance.forwardWalkingSpeed = maxVelocity;
			}
		}
		else
		{
			if( mEnableVelocity )
			{
				mEnableVelocity = false;
				PlayerController.Instance.forwardWalkingSpeed = mPreviousVelocity;
			}
		}			
	}	       
}

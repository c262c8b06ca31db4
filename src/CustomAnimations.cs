/*
 * Swaps player animations while something touches this object. For each configured pair, the
 * replacement is blended to full weight while the source state is enabled, and blended out
 * otherwise. Contact from any trigger or collision arms the check. After contact ends, a 0.1 s
 * grace period runs before every replacement is faded out and the check disarms.
 */
using UnityEngine;


[AddComponentMenu("Scripts/Misc/Custom Animations")]
public class CustomAnimations : MonoBehaviour 
{
	[System.Serializable]
	public class AnimReplace
	{
		public string animation;
		public string replace;
	}
	
	public AnimReplace[] replace;

	private bool mCollision;
	private bool mCurrentlyTouching;
	private bool mLastCurrentlyTouching;
	private float mTimeOut;
	
	/// <summary>
	/// Reacts to any collider, not only the player's.
	/// </summary>
	void OnTriggerEnter( Collider other )
	{
		mCollision = true;
		mCurrentlyTouching = mCollision;
	}
	
	void OnTriggerExit( Collider other )
	{
		mCurrentlyTouching = false;
	}
	
	void OnCollisionEnter( Collision col )
	{
		mCollision = true;
		mCurrentlyTouching = mCollision;
	}
	
	void OnCollisionExit( Collision col )
	{
		mCurrentlyTouching = false;
	}
		
	void Update()
	{
		if(!mCollision || PlayerController.Instance == null || PlayerController.Instance.GetComponent<Rigidbody>() == null)
		{
			return;
		}
		
		// Only edges matter here: a new touch cancels any countdown, and a release starts the 0.1
		// s countdown.
		if( mCurrentlyTouching != mLastCurrentlyTouching )
		{
			if( mCurrentlyTouching == true )
			{
				mTimeOut = 0;
			}
			else
			{
               mTimeOut = 0.1f;
			}            
		}
		
		mLastCurrentlyTouching = mCurrentlyTouching;
		
		for(int i=0;i<replace.Length; i++)
		{
			string animationName = replace[i].animation;
			string replaceName   = replace[i].replace;			
						
			// The Animation indexer returns null for names it has no state for, so unmatched pairs
			// are skipped below.
			AnimationState aState   = PlayerController.Instance.model.GetComponent<Animation>()[animationName];
			AnimationState rState = PlayerController.Instance.model.GetComponent<Animation>()[replaceName];
						
			if(aState != null && rState != null)
			{
				if(aState.enabled == true)
				{
				    if(rState.enabled == false || rState.weight == 0)				        
					{
				        PlayerController.Instance.model.GetComponent<Animation>().Blend(replaceName, 1);
					}
				}
				else
				{
				    if(rState.enabled == true && rState.weight > 0)				        
					{
						PlayerController.Instance.model.GetComponent<Animation>().Blend(replaceName, 0);
					}
				}
			}
		}
		
		if( mTimeOut > 0 )
		{
			mTimeOut -= Time.deltaTime;
			if( mTimeOut <= 0 )
			{
				mTimeOut = 0;
				for(int i=0;i<replace.Length; i++)
				{
					string replaceName = replace[i].replace;
					
					AnimationState rState = PlayerController.Instance.model.GetComponent<Animation>()[replaceName];
					if( rState != null && rState.enabled )
					{
						PlayerController.Instance.model.GetComponent<Animation>().Blend(replaceName, 0);
					}
				}
				// Clearing mCollision makes Update return early until the next contact.
				mCollision = false;
			}
		}
	}

}

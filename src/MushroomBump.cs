/*
 * Mushroom variant of BumpForce: the bump pushes the player with appliedForce and plays an
 * airborne loop, then Update waits for the player to leave the ground and land again before
 * crossfading into a landing clip picked at random from the player's clips whose names contain
 * animationContain.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Misc/Mushroom Bump")]
public class MushroomBump : BumpForce {
	
	public string animationContain = "mushroomJump";
	string mAnimation = "mushroomJumpLand";
	string mAnimationAir = "mushroomJumpLoop";
    private List<string> mClips;

	bool mHamsterInTheAir = false;
	
	#region Mono Behaviour
	void Start()
	{
		EnableTrigger();
		EmitParticles(false);
		// The clip list is built once from the player model's animation states, and stays empty if
		// no name matches.
		if(PlayerController.Instance.model.GetComponent<Animation>() != null  && mClips == null){
			mClips = new List<string>();
			Animation anims = PlayerController.Instance.model.GetComponent<Animation>();
			foreach(AnimationState state in anims)
			{
				if(state.name.Contains(animationContain))
				{
					mClips.Add(state.name);
				}
			}
		}
	}
	#endregion
	
	protected override void BumpPlayer()
	{
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.GetComponent<Rigidbody>().AddForce(appliedForce);
			PlayerController.Instance.model.GetComponent<Animation>().CrossFade(mAnimationAir,0.1f, PlayMode.StopAll);
		}
		mHamsterInTheAir = true;
	}
	
	protected override void PlayAnimations()
	{
		if(transform.parent != null && gameObject.GetComponentsInChildren<Animation>() != null)
		{
			// Iterates the parent's children, so animations on sibling objects are restarted too.
			foreach(Animation anim in transform.parent.gameObject.GetComponentsInChildren<Animation>())
			{
				if(anim.isPlaying)
				anim.Stop();
				anim.Play();
			}
		}
	}
	
	protected override void EmitParticles(bool state)
	{
		if(transform.parent != null && transform.parent.gameObject.GetComponentsInChildren<ParticleEmitter>() != null)
		{
			foreach(ParticleEmitter pe in transform.parent.gameObject.GetComponentsInChildren<ParticleEmitter>())
			{
				if(pe != null)
					pe.emit = state;
			}
		}
	}
	  
    void Update()
    {
        // Landing needs mHamsterLaunched, which is only set once the player has been seen off the
        // ground, so being grounded on the bump frame itself does not count as a landing.
        if(mHamsterInTheAir && !PlayerController.Instance.isGrounded)
        {
            mHamsterLaunched = true;
        }
        if(mHamsterLaunched && PlayerController.Instance != null && PlayerController.Instance.isGrounded)
        {
            if(mClips != null && mClips.Count > 0){
                // The int overload excludes the max, so with 3 clips r is 0, 1 or 2; with no clips
                // the default mAnimation is used.
                int r = UnityEngine.Random.Range(0, mClips.Count);
                mAnimation = mClips[r];
            }
            if(!string.IsNullOrEmpty(mAnimation))
            {
                PlayerController.Instance.model.GetComponent<Animation>().CrossFade(mAnimation, 0.1f, PlayMode.StopAll);
            }
				
            mHamsterLaunched = false;
            mHamsterInTheAir = false;
        }
    }
}

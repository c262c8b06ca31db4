using UnityEngine;

/// <summary>
/// Handles behavior of a bobber object in the player's pool during the fishing microgame.
/// Class handles detecting if the player clicks on the bobber and notifies the game.
/// </summary>
public class BobberClick : MonoBehaviour
{
	public bool syncPlayerBobber;
	
	private	const string mBiteAnimation = "bobberbite";
	private	const string mIdleAnimation = "bobberidle";
	private	const float mMinTime = 3.0f;
	private	const float mMaxTime = 10.0f;
	private	const float mBobTime = 3.0f;
		
	private	float mWaitTime;
	private	float mAnimateTime;
	private	bool mIsAnimating;
	private	Animation mAnimation;
	private ParticleEmitter[] mParticleEmitters;
	
	private void Awake()
	{
		mIsAnimating = false;
		// The bite starts at a random time 3 to 10 seconds after Awake.
		mWaitTime = Time.time + UnityEngine.Random.Range(mMinTime, mMaxTime);
		mAnimation = GetComponentInChildren<Animation>();
		mParticleEmitters = GetComponentsInChildren<ParticleEmitter>(true);
	}

	// Bob until timer expires or until clicked
	private void Update()
	{
		if (mIsAnimating == false)
		{
			if (Time.time > mWaitTime)
			{
				mAnimation.Play(mBiteAnimation);
				mAnimateTime = Time.time + mBobTime;
				mIsAnimating = true;
				ToggleParticles(true);
			}
		}
		else
		{
			// If the bite is not clicked within mBobTime (3 s) after it starts, the game hears of
			// a timeout. A synced bobber (syncPlayerBobber) never reports one.
			if (Time.time > mAnimateTime && !syncPlayerBobber)
			{
				NotificationService<GameObject>.Notify("FishingBobberTimeout", gameObject);
				// Only this component is destroyed; the bobber object remains and stops reacting.
				DestroyImmediate(this);
			}
		}
	}
	
	// Someone clicked the bobber
	private void OnMouseUpAsButton()
	{
		if(!syncPlayerBobber)
		{
			// The payload is true only when the bite had already started, so an early click shows
			// up as false.
			NotificationService<bool>.Notify("FishingBobberClicked", mIsAnimating);
			ToggleParticles(false);
			if (mAnimation != null)
			{
				mAnimation.Play(mIdleAnimation);
			}
			DestroyImmediate(this);
		}
	}
	
	private void ToggleParticles(bool state)
	{
		foreach (ParticleEmitter pe in mParticleEmitters)
		{
			if (pe != null)
			{
				pe.emit = state;
			}
		}
	}
}

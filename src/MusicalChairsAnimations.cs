/*
 * Groups platforms by an integer id in a process-wide registry, each group sharing one
 * PlatformsSubject with the animation names, delays and a trigger lock. Each
 * MusicalChairsAnimations adds an observer for its platform to its group in Start and removes it
 * in OnDestroy. Entering any trigger of a group locks the whole group, makes every platform
 * crossfade to its next clip after the animation delay, and unlocks the group after the retrigger
 * delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subject.
/// </summary>
public class PlatformsControl
{
    private static readonly PlatformsControl instance = new PlatformsControl();
    public Dictionary<int, PlatformsSubject> mMusicalGroup = new Dictionary<int, PlatformsSubject>();
    	
    /// <summary>
    /// Static fields initialize in textual order, so instance must stay above this line or Instance
    /// would be null.
    /// </summary>
    public static readonly PlatformsControl Instance = instance;

	#region Constructors
	public PlatformsControl()
	{
		
	}
	#endregion
}

/// <summary>
/// Concrete Subject.
/// </summary>
public class PlatformsSubject
{	
	public List<PlatformsObserver> mPlatforms = new List<PlatformsObserver>();
	public List<string> mTriggerlist;
	public List<string> mAnimationlist;
	
	public float mAnimationStartTime;
	public float mAnimationDelay;
	public float mRetriggerDelay;
	
	public bool mAnimationEnable;
	public bool mTriggerEnable = true;

	#region constructor
	/// <summary>
	///Initializes a new instance of the <see cref="PlatformsSubject"/> class.
	/// </summary>
	public PlatformsSubject()
	{
		
	}
	#endregion
	#region Operations
	
	/// <summary>
	///Attach the specified platform.
	/// </summary>
    /// <param name='platform'>
    /// Platform observer.
    /// </param>
	public void Attach(PlatformsObserver platform)
	{
		mPlatforms.Add(platform);
	}
	
	/// <summary>
	/// Detach the specified platform.
	/// </summary>
	public void Detach(PlatformsObserver platform)
	{
		mPlatforms.Remove(platform);
	}
	
	/// <summary>
	/// Notify this instance.
	/// </summary>
	public void Notify()
	{
		// Each observer advances its own index, so one call moves every attached platform one step
		// along its cycle.
		if(mPlatforms != null){
			foreach(PlatformsObserver platform in mPlatforms)
			{
				platform.Move();
			}
		}
	}
	#endregion
}

/// <summary>
/// Abstract Observer.
/// </summary>
public class PlatformsObserver
{
    PlatformsSubject mSubject;
	string mName;
    int mAnimIndex = 0;
	
	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="PlatformsObserver"/> class.
	/// </summary>
    /// <param name='sub'>
    /// Subject this observer belongs to.
    /// </param>
	public PlatformsObserver(PlatformsSubject sub, string nam, int anim)
	{
		mSubject = sub;
		mName = nam;
        mAnimIndex = anim;
	}
	#endregion

	#region Operations
    /// <summary>
    /// Move this instance.
    /// </summary>
    public void Move()
    {
		// Looks the platform up by name on every call, so an active object with that name and an
		// Animation on it or its children must exist.
		GameObject platform = GameObject.Find(mName);
		platform.GetComponentInChildren<Animation>().CrossFade(mSubject.mAnimationlist[mAnimIndex]);
        // The index wraps at the number of attached platforms, not animation names: with 3
        // platforms, index 2 goes back to 0, so only the first 3 names are used.
        if(mAnimIndex == mSubject.mPlatforms.Count - 1)
        {
            mAnimIndex = 0;
        }
        else
        {
            mAnimIndex++;
        }
    }
	#endregion
}

[AddComponentMenu("Scripts/Misc/Musical Chairs Animations")]
public class MusicalChairsAnimations : MonoBehaviour
{
	#region Public Attributes
	public string platform = "EnterPlatform";
	public int group = 0;
	public int index = 0;
	public float animationDelay = 0f;
	public float retriggerDelay = 0f;
	#endregion
	#region Private Attributes
    private PlatformsSubject mSubject;
    private PlatformsObserver mObserver;
    private bool mRetriggerPending;
	#endregion
	
	#region Mono Behaviour
    void Start()
    {
		// The first member to start in a group creates its subject and fills the animation list
		// from the object named by platform; later members reuse both.
		if(!PlatformsControl.Instance.mMusicalGroup.ContainsKey(group))
		{
			PlatformsControl.Instance.mMusicalGroup.Add(group, new PlatformsSubject());
		}
		mSubject = PlatformsControl.Instance.mMusicalGroup[group];
		
		if(mSubject.mAnimationlist == null)
        	GetAnimations(platform);
		
		// Zero leaves the group's value unchanged, so the last member with a non-zero delay sets
		// it for everyone.
		if(animationDelay != 0)
			mSubject.mAnimationDelay = animationDelay;
		if(retriggerDelay != 0)
			mSubject.mRetriggerDelay = retriggerDelay;
		
		
		mObserver = new PlatformsObserver(mSubject, platform, index);
		mSubject.Attach(mObserver);
		
    }
	
    void OnDisable()
    {
		// If this member still owes the group its unlock, it unlocks now so the group does not
		// stay locked.
		if(mRetriggerPending)
		{
			mRetriggerPending = false;
			mSubject.mTriggerEnable = true;
		}
    }
	
    void OnDestroy()
    {
		if(mSubject != null && mObserver != null)
			mSubject.Detach(mObserver);
    }
	
    IEnumerator WaitAndAnimate(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        mSubject.Notify();
    }
	IEnumerator WaitAndRetrigger(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        mRetriggerPending = false;
        mSubject.mTriggerEnable = true;
    }
	
    void OnTriggerEnter(Collider other)
    {
		// Reacts to any collider, not only the player.
		if(mSubject.mTriggerEnable){
			mSubject.mTriggerEnable = false;
			mSubject.mAnimationStartTime = Time.time;
			mSubject.mAnimationEnable = true;
			StartCoroutine(WaitAndAnimate(mSubject.mAnimationDelay));
			mRetriggerPending = true;
			StartCoroutine(WaitAndRetrigger(mSubject.mRetriggerDelay));
		}
    }
	#endregion
	
	void GetAnimations(string plat)
	{
        mSubject.mAnimationlist = new List<string>();
		Animation platformAnim = GameObject.Find(plat).GetComponentInChildren<Animation>();
		foreach(AnimationState state in platformAnim)
		{
			mSubject.mAnimationlist.Add(state.name);
		}
	}
    
}

/*
 * Drives a legacy Unity Animation component for one character: it plays walking, blended walk and
 * run, jump phases, random idles, 180-degree turns, emotes and one-off clips in response to calls
 * such as OnWalk, OnRun, OnJump, OnLanding and PlayAnimation. OnJump, OnLanding, Idle and OnIdle
 * only raise one-frame flags, which Update reads, acts on and clears at the end of each frame.
 * While a jump is active, Update calls DoJumpAnimation, which moves through the jump phases using
 * the rigidbody's vertical velocity. Animation names come from the active CharacterAnimationSet
 * once SwitchSet has chosen one, and from this component's own fields otherwise. Each clip started
 * is published through NotifyAnimationState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("Scripts/Player/Character Animations")]
public class CharacterAnimations : MonoBehaviour {

	/// <summary>
	/// Layer numbers assigned to animation states. Idles use defaultLayer, and walk and run get
	/// separate layers so they can be weighted against each other. One-off clips and jump clips
	/// registered in Start use animLayer. Turns use layer 100, above all of these.
	/// </summary>
	private const int defaultLayer = 1;
	private const int walkLayer = 2;
	private const int runLayer = 3;
	private const int animLayer = 4;
	/// <summary>
	/// Name of the most recently started animation. DoJumpAnimation compares against it so it does
	/// not restart the clip that is already playing.
	/// </summary>
	public string CurrentAnimationName = string.Empty;

	public Animation animationObject;
	public AnimationClip walk;
	public AnimationClip run;
	public AnimationClip[] jumps;
	public AnimationClip[] idles;
	public AnimationClip[] secondaryIdles;
	/// <summary>
	/// Number of basic idle picks allowed before Update switches to the secondary idle list, if
	/// that list has entries. With 3, the fourth pick comes from the secondary list.
	/// </summary>
	public int numberOfBasicIdles = 3;
	public bool mIdling;
	/// <summary>
	/// Set by OnGround or by a landing frame in Update, and consumed by DoJumpAnimation when it
	/// enters the Landing phase.
	/// </summary>
	public bool mLanding;
	/// <summary>
	/// True from the frame a jump clip starts until the landing clip has played its full length.
	/// </summary>
	public bool jumping ;
	

	public string mLastJump = string.Empty;
	/// <summary>
	/// Local fallback name lists. The matching properties below use them only while
	/// currentAnimationSet is null.
	/// </summary>
	public List<string> mJumpAnimNames = new List<string>();
	public List<string> mJumpRisingNames = new List<string>();
	public List<string> mJumpApexNames = new List<string>();
	public List<string> mJumpFallingNames = new List<string>();
	public List<string> mJumpLandingNames = new List<string>();
	public List<string> mIdleNames = new List<string>();
	public List<string> mSecondaryIdleNames = new List<string>();
	public string mRunName = "run";
	public string mWalkName = "walk";
	public string mTurn180LeftName = "180TurnLeft";
	public string mTurn180RightName = "180TurnRight";

	/// <summary>
	/// One-frame request flags set by the event methods. Update clears them at its end. Because
	/// Update tests them in an else-if chain, a jump request wins over a landing request, and a
	/// landing request wins over an idle request, when they arrive in the same frame.
	/// </summary>
	private bool mGotOnLandingFrame = false;
	private bool mGotOnJumpFrame = false;
	private bool mGotIdleFrame = false;
	/// <summary>
	/// Index into the rising, apex, falling and landing lists. It is reset to 0 whenever a list has
	/// no entry at that index, so while it is 0 each phase uses the first name in its list.
	/// </summary>
	private int mCurrentJumpNo = 0;
	
	public CharAnimType CharacterAnimationsType = CharAnimType.PlayerControlerAnim;

	private SyncMoveController mSyncController;
	public CharacterAnimationSet currentAnimationSet;
	public string prenimationSet;
    
	private PlayerMovement mPlayerMovement;

	/// <summary>
	/// Number of idle picks since idling began. Update compares it with numberOfBasicIdles.
	/// </summary>
	private int idleCount = 0;
	private AnimationClip currentIdle;
	/// <summary>
	/// True while an idle clip is playing out. idleTime counts down the seconds left in that clip,
	/// and when it runs out Update picks the next idle.
	/// </summary>
	public bool alreadyRunningIdle = false;
	public float idleTime = 0;

	/// <summary>
	/// Static, so the value is shared by every instance of this component. The fresh-start check in
	/// OnRun and OnSlowRun therefore sees the type most recently set by any character.
	/// </summary>
	static AnimationType mActiveAnimationType = AnimationType.Idle;
	public static AnimationType activeAnimationType { get { return mActiveAnimationType; } }
		
	/// <summary>
	/// Countdown for the turn clip started by On180. m180 blocks a new turn until it reaches zero,
	/// and m180Left selects which turn clip Update fades out.
	/// </summary>
	float mAnimTime = 0.0f;
	bool m180 = false;        
	bool m180Left = false;

	/// <summary>
	/// Seconds since the current jump-phase clip started, the current phase, and that clip's length
	/// divided by its speed.
	/// </summary>
	float mJumpTime = 0.0f;
	JumpType mJumpType = JumpType.None;
	float mJumpAnimLength = 0.0f;

	/// <summary>
	/// Remembered so that walking, running, jumping and landing can stop the emote with
	/// StopEmoteAnimation.
	/// </summary>
	string mMostRecentEmoteAnimationName = null;


	/// <summary>
	/// A single instance is reused for every notification, so its fields are overwritten on each
	/// call.
	/// </summary>
	AnimInfo mAnimInfo = new AnimInfo();


	public enum AnimationType {
		Idle = 0,
		Walk,
		SlowRun,    // Walk and run combined
		BackWalk,
		Run,
		Jump,
		Land,
		Emote,
	};
	
	public enum CharAnimType {
		PlayerControlerAnim = 0,
		SyncPlayerAnim,
        PlatformerAnim,
	};


	/// <summary>
	/// This property and the name properties after it share one pattern: with an active set they
	/// read and write the set's value, and otherwise the local field. Writing while a set is active
	/// leaves the local field unchanged.
	/// </summary>
	public System.Collections.Generic.List<string> JumpAnimNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.JumpAnimNames;
			}
			return mJumpAnimNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.JumpAnimNames = value;
			} else {
				mJumpAnimNames = value;	
			}	
		} 
	}
	
	public System.Collections.Generic.List<string> JumpRisingNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.JumpRisingNames;
			}
			return mJumpRisingNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.JumpRisingNames = value;
			} else {
				mJumpRisingNames = value;	
			}	
		} 
	}
	
	public System.Collections.Generic.List<string> JumpApexNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.JumpApexNames;
			}
			return mJumpApexNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.JumpApexNames = value;
			} else {
				mJumpApexNames = value;	
			}	
		} 
	}
	
	public System.Collections.Generic.List<string> JumpFallingNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.JumpFallingNames;
			}
			return mJumpFallingNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.JumpFallingNames = value;
			} else {
				mJumpFallingNames = value;	
			}	
		} 
	}
	
	public System.Collections.Generic.List<string> JumpLandingNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.JumpLandingNames;
			}
			return mJumpLandingNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.JumpLandingNames = value;
			} else {
				mJumpLandingNames = value;	
			}	
		} 
	}
		

	public System.Collections.Generic.List<string> IdleNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.IdleNames;
			}
			return mIdleNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.IdleNames = value;
			} else {
				mIdleNames = value;	
			}	
		} 
	}
	
	public System.Collections.Generic.List<string> SecondaryIdleNames {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.SecondaryIdleNames;
			}
			return mSecondaryIdleNames;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.SecondaryIdleNames = value;
			} else {
				mSecondaryIdleNames = value;	
			}	
		} 
	}

	public string RunName {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.RunName;
			}
			return mRunName;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.RunName = value;
			} else {
				mRunName = value;	
			}	
		} 
	}
	

	public string WalkName {
		 get {
			if (currentAnimationSet != null) {
				return currentAnimationSet.WalkName;
			}
			return mWalkName;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.WalkName = value;
			} else {
				mWalkName = value;	
			}	
		} 
	}
	
	public string Turn180LeftName {
		 get {
			if (currentAnimationSet != null) {	
				// If the set still holds the name "Turn180Left" and no state has that name, the
				// set's name is rewritten to "180turnLeft" for good. The replacement is not
				// checked here; On180 returns when the name is missing.
				if (animationObject[currentAnimationSet.Turn180LeftName] == null && currentAnimationSet.Turn180LeftName == "Turn180Left") {
					currentAnimationSet.Turn180LeftName = "180turnLeft";
				}				
				return currentAnimationSet.Turn180LeftName;
			}
			return mTurn180LeftName;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.Turn180LeftName = value;
			} else {
				mTurn180LeftName = value;	
			}	
		} 
	}
	
	public string Turn180RightName {
		 get {
			if (currentAnimationSet != null) {
				// Same rewrite as the left turn, from "Turn180Right" to "180turnRight".
				if (animationObject[currentAnimationSet.Turn180RightName] == null && currentAnimationSet.Turn180RightName == "Turn180Right") {
					currentAnimationSet.Turn180RightName = "180turnRight";
				}				
				return currentAnimationSet.Turn180RightName;
			}
			return mTurn180RightName;
		} 
		 set {
			if (currentAnimationSet != null) {
				currentAnimationSet.Turn180RightName = value;
			} else {
				mTurn180RightName = value;	
			}	
		} 
	}	
	
	/// <summary>
	/// Looks up the component on first use and caches it. It stays null if the GameObject has no
	/// such component.
	/// </summary>
	public SyncMoveController SyncController {
		get {
			if (mSyncController == null) {
				mSyncController = gameObject.GetComponent<SyncMoveController>();
			}
			return mSyncController;
		}
	}
	
	public PlayerMovement  PlayerMovementController {
		get {
			if (mPlayerMovement == null) {
				mPlayerMovement = gameObject.GetComponent<PlayerMovement>();
			}
			return mPlayerMovement;
		}
	}

	bool idling
	{
		set { mIdling = value; }
		get { return mIdling; }
	}

	/// <summary>
	/// An empty name returns to the local names. Otherwise the first CharacterAnimationSet
	/// component on this GameObject whose name matches is selected. If none matches, an error is
	/// logged and the current set is kept.
	/// </summary>
	public void SwitchSet( string inSetName )
	{
		if ( inSetName == string.Empty )
		{
			currentAnimationSet = null;
			return;
		}
		CharacterAnimationSet[] tAnimSets = gameObject.GetComponents<CharacterAnimationSet>();
		CharacterAnimationSet tMatchedSet = null;
		foreach ( CharacterAnimationSet tSet in tAnimSets )
		{
			if ( tSet.name == inSetName )
			{
				tMatchedSet = tSet;
				break;
			}
		}
		if ( tMatchedSet == null )
		{
			Debug.LogError("################### Set " + inSetName+ " not found"); 
			return;	
		}
		// Empty lists in the new set are filled through the properties. Because
		// currentAnimationSet still points at the previous set here, the new set inherits the
		// previous set's lists, or the local ones, by reference, so both end up sharing the same
		// List objects.
		if (tMatchedSet.JumpAnimNames.Count == 0) {
			tMatchedSet.JumpAnimNames = JumpAnimNames;
		}
		
		if (tMatchedSet.JumpRisingNames.Count == 0) {
			tMatchedSet.JumpRisingNames = JumpRisingNames;
		}
		
		if (tMatchedSet.JumpApexNames.Count == 0) {
			tMatchedSet.JumpApexNames = JumpApexNames;
		}
		
		if (tMatchedSet.JumpFallingNames.Count == 0) {
			tMatchedSet.JumpFallingNames = JumpFallingNames;
		}
		
		if (tMatchedSet.JumpLandingNames.Count == 0) {
			tMatchedSet.JumpLandingNames = JumpLandingNames;
		}

		if (tMatchedSet.IdleNames.Count == 0) {
			tMatchedSet.IdleNames = IdleNames;
		}
		
		if (tMatchedSet.SecondaryIdleNames.Count == 0) {
			tMatchedSet.SecondaryIdleNames = SecondaryIdleNames;
		}
		
		// String names fall back to the local fields, not the previous set's values. Only
		// string.Empty is treated as missing.
		if (tMatchedSet.RunName == string.Empty) {
			tMatchedSet.RunName = mRunName;
		}
		
		if (tMatchedSet.WalkName == string.Empty) {
			tMatchedSet.WalkName = mWalkName;
		}
		
		if (tMatchedSet.Turn180LeftName == string.Empty) {
			tMatchedSet.Turn180LeftName = mTurn180LeftName;
		}
		
		if (tMatchedSet.Turn180RightName == string.Empty) {
			tMatchedSet.Turn180RightName = mTurn180RightName;
		}

		// Assigned last so that the property reads above returned the previous set's values.
		currentAnimationSet = tMatchedSet;
		
	}
	

	/// <summary>
	/// Removes the clip stored under from's name and adds to under its own name, so from must be
	/// non-null. A newly added state starts on the default layer, which is why the walk or run
	/// layer is set again below.
	/// </summary>
	public void Replace(AnimationClip from, AnimationClip to)
	{
		if (animationObject == null) {
			return;
		}
		animationObject.RemoveClip(from.name);
		animationObject.AddClip(to, to.name);

		// when a walk/run animation is replaced, we need to set the layer again
		if (run != null && to.name == run.name)
		{
			run = to;
			animationObject[run.name].layer = runLayer;
		}
		else if (walk != null && to.name == walk.name)
		{
			walk = to;
			animationObject[walk.name].layer = walkLayer;
		}
	}

	/// <summary>
	/// Stops only the clip last started by OnEmoteAnimation. The name is not cleared, so later
	/// calls stop it again.
	/// </summary>
	public void StopEmoteAnimation()
	{
		if (!string.IsNullOrEmpty(mMostRecentEmoteAnimationName))
		{
			animationObject.Stop(mMostRecentEmoteAnimationName);
		}
	}

	
	/// <summary>
	/// Only raises the flag. The jump clip is chosen in the next Update. The Jump event is
	/// broadcast for player and sync characters, not for platformer characters.
	/// </summary>
	public void OnJump()
	{
		StopEmoteAnimation();

		mGotOnJumpFrame = true;   
		if (CharacterAnimationsType == CharAnimType.PlayerControlerAnim || CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
			BroadcastMessage("OnCharAnimEvent", CharAnimEvent.Jump, SendMessageOptions.DontRequireReceiver);
		}
        
	}
	
	/// <summary>
	/// Landing is accepted only after the current jump-phase clip has played its full length. For
	/// example, 0.5 s into a 0.8 s clip the call has no effect.
	/// </summary>
	public void OnGround()
	{
		if (jumping && mJumpTime > mJumpAnimLength) {
			mLanding = true;
		}
	}
		
	/// <summary>
	/// Only raises the flag. Update turns it into a landing unless the jump is still in its Initial
	/// phase, except for platformer characters.
	/// </summary>
	public void OnLanding()
	{
		StopEmoteAnimation();
		
		mGotOnLandingFrame = true;
		if (CharacterAnimationsType == CharAnimType.PlayerControlerAnim || CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
			BroadcastMessage("OnCharAnimEvent", CharAnimEvent.Land, SendMessageOptions.DontRequireReceiver);
		}
    }
		
	/// <summary>
	/// Raises the idle flag and ends after one frame. Start runs it so the first Update begins
	/// idling.
	/// </summary>
	public IEnumerator OnIdle()
	{
		mGotIdleFrame = true;
		yield return null;
	}	

	public void Idle()
	{
		mGotIdleFrame = true;
	}

	/// <summary>
	/// Publishes the name and speed under the "PlayerAnimation" key.
	/// </summary>
	void NotifyAnimationState(string animName, float animSpeed) {
		mAnimInfo.animationName = animName;
		mAnimInfo.animationSpeed = animSpeed;

		NotificationService<AnimInfo>.Notify("PlayerAnimation", mAnimInfo);
	}
	
	public void OnWalk()
	{
		if (animationObject == null) {
			return;
		}
		StopEmoteAnimation();

		// Takes the walk clip from the state named WalkName when no clip was assigned.
		if (walk == null && animationObject[WalkName] != null) {
			walk = animationObject[WalkName].clip;
		}
		
		if (walk != null && animationObject[WalkName] != null) {
			// Ignored during a jump, except in its Landing phase, so walking cannot cut off a jump
			// clip.
			if (!jumping || mJumpType == JumpType.Landing) {
				idling = false;
				mActiveAnimationType = AnimationType.Walk;
				animationObject.CrossFade(WalkName);
				CurrentAnimationName = WalkName;

				NotifyAnimationState(CurrentAnimationName, 1.0f);

				AnimationState tWalkState = animationObject[WalkName];
				tWalkState.speed = 1.0f;
				tWalkState.layer = walkLayer;

				// The run state's layer is set only when an animation has a run clip.
				AnimationState tRunState = animationObject[RunName];
				if (tRunState != null) { tRunState.layer = runLayer; }
			}
		}
		
	}
		
		
	/// <summary>
	/// Blends run over walk. Both states are put in Blend mode on separate layers and their layers
	/// synced, then the run weight is set to the RunPercent of the source that matches the
	/// character type. The Move event is broadcast only when leaving idle.
	/// </summary>
	public void OnSlowRun(float animSpeed)
	{
		if (animationObject == null) {
			return;
		}
		StopEmoteAnimation();

		if (run == null && animationObject[RunName] != null)
		{
			run = animationObject[RunName].clip;
		}
		
		if (run != null)
		{		
			if (!jumping || mJumpType == JumpType.Landing) {
				if (idling) {
					if (CharacterAnimationsType == CharAnimType.PlayerControlerAnim || CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
						BroadcastMessage("OnCharAnimEvent", CharAnimEvent.Move, SendMessageOptions.DontRequireReceiver);
					}	
				}
				idling = false;
				
				bool tInitializeAnimation = false;
				// True when arriving from idle, jump or an emote. The walk state's time is then
				// snapped to the run state's so the two start in step. Coming from Walk or SlowRun
				// leaves it false.
				if (mActiveAnimationType != AnimationType.SlowRun &&
                    mActiveAnimationType != AnimationType.Run &&
				    mActiveAnimationType != AnimationType.Walk) {
			    	tInitializeAnimation = true;
				}
				mActiveAnimationType = AnimationType.SlowRun;
				CurrentAnimationName = RunName;
				
				// do animation blending here
				AnimationState tRunState = animationObject[RunName];
				AnimationState tWalkState = animationObject[WalkName];
                // Returns when either state is missing. The active type and current name have
                // already been changed at this point.
                if (tRunState == null || tWalkState == null)
                
                {
                    return;
                }
				
				tRunState.speed = animSpeed;
				tRunState.layer = runLayer;
				tWalkState.layer = walkLayer;
				
				tRunState.blendMode = AnimationBlendMode.Blend;
				tWalkState.blendMode = AnimationBlendMode.Blend;
				
				// Weights are reset to run 0 and walk 1 before the crossfades, and the run weight
				// is replaced at the end with a value such as 0.25 from RunPercent.
				tRunState.weight = 0.0f;
				tWalkState.weight = 1.0f;			

				
				// SyncLayer keeps the clips on each layer playing at matching normalized speed, so
				// the feet of the walk and run clips line up.
				animationObject.SyncLayer(runLayer);
				animationObject.SyncLayer(walkLayer);
				
				animationObject.CrossFade(RunName);
				animationObject.CrossFade(WalkName);
				
				NotifyAnimationState(CurrentAnimationName, animSpeed);

				if (tInitializeAnimation) {
					if (tRunState.time != tWalkState.time) {
						tWalkState.time = tRunState.time;
					}
				}

				// Sync characters read their SyncMoveController, platformers read PlayerMovement,
				// and others read the global PlayerController. If that controller is absent, the
				// weight of 0 set above remains.
				if (CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
					tRunState.weight = SyncController.RunPercent;
				} else if (CharacterAnimationsType == CharAnimType.PlatformerAnim) {
					tRunState.weight = PlayerMovementController.RunPercent;
				} else if (PlayerController.Instance != null) {
					tRunState.weight = PlayerController.Instance.RunPercent;
				}
			}
		}
		
	}
	
		
	/// <summary>
	/// Ignored while a turn is still playing. The clip plays once on layer 100, and mAnimTime is
	/// set to its length so Update can fade it out with a 0.1 s blend when it ends.
	/// </summary>
	public void On180(bool left)
	{
		if (!m180) {
			string animName = Turn180LeftName;
			if (!left) {
				animName = Turn180RightName;
			}

			if (animationObject[animName] == null) {
				return;
			}

			animationObject[animName].layer = 100 ; 
			animationObject[animName].wrapMode = WrapMode.Once;
			
			animationObject.Play(animName);
			CurrentAnimationName = animName;
			
			NotifyAnimationState(CurrentAnimationName, 1.0f);

			m180 = true;
			m180Left = left;
			mAnimTime = animationObject[animName].length;
		}
	}	
		
	/// <summary>
	/// Same blend as OnSlowRun without the Move broadcast. It also records SlowRun as the active
	/// type.
	/// </summary>
	public void OnRun(float animSpeed)
	{
		if (animationObject == null) {
			return;
		}
		StopEmoteAnimation();

		if (run == null && animationObject[RunName] != null)
		{
			run = animationObject[RunName].clip;
		}
		
		if (run != null)
		{		
			if (!jumping || mJumpType == JumpType.Landing) {
				idling = false;

				bool tInitializeAnimation = false;
				if (mActiveAnimationType != AnimationType.SlowRun &&
                    mActiveAnimationType != AnimationType.Run &&
				    mActiveAnimationType != AnimationType.Walk ) {
			    	tInitializeAnimation = true;
				}
				mActiveAnimationType = AnimationType.SlowRun;
				CurrentAnimationName = RunName;
				
				// do animation blending here
				AnimationState tRunState = animationObject[RunName];
				AnimationState tWalkState = animationObject[WalkName];

                if (tRunState == null || tWalkState == null) {
                    return;
                }
				
				tRunState.speed = animSpeed;
				tRunState.layer = runLayer;
				tWalkState.layer = walkLayer;
				
				tRunState.blendMode = AnimationBlendMode.Blend;
				tWalkState.blendMode = AnimationBlendMode.Blend;

				tRunState.weight = 0.0f;
				tWalkState.weight = 1.0f;					
				
				animationObject.SyncLayer(runLayer);
				animationObject.SyncLayer(walkLayer);
				
				animationObject.CrossFade(RunName);
				animationObject.CrossFade(WalkName);
				
				NotifyAnimationState(CurrentAnimationName, animSpeed);

				if (tInitializeAnimation) {
					if (tRunState.time != tWalkState.time) {
						tWalkState.time = tRunState.time;
					}
				}
				
				if (CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
					tRunState.weight = SyncController.RunPercent;
				} else if (CharacterAnimationsType == CharAnimType.PlatformerAnim) {
					tRunState.weight = PlayerMovementController.RunPercent;
				} else if (PlayerController.Instance != null) {
					tRunState.weight = PlayerController.Instance.RunPercent;
				}
			}
		}
	}
	
	/// <summary>
	/// Crossfades the named clip if it exists. It does not change the layer and does not record the
	/// name, so StopEmoteAnimation will not stop it.
	/// </summary>
	public void OnEmote(string emoteName) {
		if (animationObject == null) {
			return;
		}
		
		if (animationObject.GetClip(emoteName) != null)
		{
			idling = false;
			mActiveAnimationType = AnimationType.Emote;
			animationObject.CrossFade(emoteName);
			CurrentAnimationName = emoteName;
			
			NotifyAnimationState(CurrentAnimationName, 1.0f);
		}
	}

	/// <summary>
	/// Uses a 0.5 s crossfade and plays the clip once.
	/// </summary>
	public float PlayAnimation(string animName)
	{
		return PlayAnimation(animName, 0.5f, WrapMode.Once);
	}

	/// <summary>
	/// Returns the clip length in seconds, or 0 when there is no Animation or no clip with that
	/// name. A blendTime of 0 starts the clip at once instead of crossfading.
	/// </summary>
	public float PlayAnimation(string animName, float blendTime, WrapMode wrapMode)
	{
		float clipLength = 0.0f;

		if (animationObject == null)
		{
			return 0.0f;
		}
		
		if (animationObject.GetClip(animName) != null)
		{
			animationObject[animName].layer = animLayer;
			animationObject[animName].wrapMode = wrapMode;
			clipLength = animationObject[animName].length;

			idling = false;
			if (blendTime == 0.0f) {
				animationObject.Play(animName);
			} else {
				animationObject.CrossFade(animName, blendTime);
			}
			
			
			CurrentAnimationName = animName;
			NotifyAnimationState(CurrentAnimationName, 1.0f);		
		}
		
		// The radial menu position is refreshed even when the clip was not found.
		RadialMenuPosition tRadialPosition = gameObject.GetComponent<RadialMenuPosition>();
		if (tRadialPosition)
		{
			tRadialPosition.UpdateRadialMenuPosition();
		}

		return clipLength;
	}

	/// <summary>
	/// Like PlayAnimation with Unity's default crossfade time, except that it keeps the clip's wrap
	/// mode and returns nothing.
	/// </summary>
	public void OnAnimation(string animName)
	{
		if (animationObject == null) {
			return;
		}
		if (animationObject.GetClip(animName) != null)
		{
			animationObject[animName].layer = animLayer;
			idling = false;
			animationObject.CrossFade(animName);
			CurrentAnimationName = animName;

			NotifyAnimationState(CurrentAnimationName, 1.0f);		
		}		
		RadialMenuPosition tRadialPosition = gameObject.GetComponent<RadialMenuPosition>();
		if (tRadialPosition)
		{
			tRadialPosition.UpdateRadialMenuPosition();
		}		
	}

	public void OnEmoteAnimation(string emoteAnimName)
	{
		// Recorded so a later move, jump or landing stops this clip.
		mMostRecentEmoteAnimationName = emoteAnimName;
		OnAnimation(emoteAnimName);
	}	

	// Use this for initialization
	void Start () 
	{
		// GetComponentInChildren also checks this GameObject. Without an Animation, all setup is
		// skipped, including the idle coroutine.
		if (animationObject == null) {
			animationObject = gameObject.GetComponentInChildren<Animation>();
			if (animationObject == null) {
				return;
			}
		}
		
		if (walk != null)
		{
			if (animationObject.GetClip(walk.name) != null)
			{
				animationObject[walk.name].layer = walkLayer;
			}
			// The clip's name is used only when no walk name is set. The local default is "walk".
			if (WalkName == string.Empty) {
				WalkName = walk.name;
			}
		}
		
		if (run != null)
		{
			if (animationObject.GetClip(run.name) != null)
			{
				animationObject[run.name].layer = runLayer;
			}
			if (RunName == string.Empty) {
				RunName = run.name;
			}
		}
		
		// Name lists are filled from the assigned clips only when empty, and only with clips the
		// Animation actually holds. The add goes through the property, so with an active set it
		// lands in the set's list.
		if (jumps != null && JumpAnimNames != null && JumpAnimNames.Count == 0) {
			foreach (AnimationClip clip in jumps)
			{
				if (clip == null) {
					continue;
				}
				
				if (animationObject.GetClip(clip.name) != null)
				{
					animationObject[clip.name].layer = animLayer;
					JumpAnimNames.Add(clip.name);
				}
			}	
		}
		if (idles != null && IdleNames != null && IdleNames.Count == 0)
		{
			foreach (AnimationClip clip in idles)
			{
				if (clip == null) {
					continue;
				}
				
				if (animationObject.GetClip(clip.name) != null)
				{
					animationObject[clip.name].layer = defaultLayer;
					IdleNames.Add(clip.name);
				}
			}
		}
		
		if (secondaryIdles != null && SecondaryIdleNames != null && SecondaryIdleNames.Count == 0)
		{
			foreach (AnimationClip clip in secondaryIdles)
			{
				if (clip == null) {
					continue;
				}
				
				if (animationObject.GetClip(clip.name) != null)
				{
					animationObject[clip.name].layer = defaultLayer;
					SecondaryIdleNames.Add(clip.name);
				}
			}
		}
		
		// Requests idle so the character starts idling on the first frame.
		StartCoroutine(OnIdle());
	}
	
	// Update is called once per frame
	void Update () 
	{
		// While paused, the update is skipped for characters that are neither idling nor asked to
		// idle. The flags are not cleared, so pending requests survive until play resumes.
		if (IntroObjectController.Instance != null && PlayerController.isPaused && !idling && !mGotIdleFrame) {
			return;
		}

		
		// The Animation is looked for on this GameObject first and then in its children.
		if (animationObject == null) {
			animationObject = gameObject.GetComponent<Animation>();
			if (animationObject == null) {
				animationObject = gameObject.GetComponentInChildren<Animation>();
			}
			if (animationObject == null) {
				return;
			}
		}
		
		// Jump start: run and walk weights drop to 0, a random entry is chosen from JumpAnimNames,
		// and the clip is played without a fade. Random.Range excludes its maximum, so 3 names
		// give an index of 0 to 2.
		if (mGotOnJumpFrame) {
			if (animationObject == null) {
				Debugger.LogError("Animation Object not set in CharacterAnimations script on " + gameObject.name);
				return;
			}
			
			if (JumpAnimNames.Count == 0) {
				Debugger.Log("Jump Animation Name not Set");
			} else {
				AnimationState tAniState = animationObject[RunName];
				if (tAniState != null) { tAniState.weight = 0; }

				tAniState = animationObject[WalkName];
				if (tAniState != null) { tAniState.weight = 0; }
				
				idling = false;
				int jumpAnimIndex = Random.Range(0, JumpAnimNames.Count);
				AnimationClip currentJump = animationObject.GetClip(JumpAnimNames[jumpAnimIndex]);

				if (currentJump == null) {
					Debugger.Log("currentJump is null!");				
					return;
				}
				
				// The jump start clip is moved to layer 3, the same value as runLayer.
				animationObject[currentJump.name].layer = 3;

				mActiveAnimationType = AnimationType.Jump;
				animationObject.Play(currentJump.name);
				CurrentAnimationName = currentJump.name;
				
				NotifyAnimationState(CurrentAnimationName, 1.0f);
				
				mLastJump = currentJump.name;
				jumping = true;
				mLanding = false;
				mJumpType = JumpType.Initial;
				mJumpTime = 0.0f;
				mJumpAnimLength = currentJump.length;
				// Looped so the start clip keeps playing until DoJumpAnimation replaces it with a
				// phase clip.
				animationObject[currentJump.name].wrapMode = WrapMode.Loop; 
			}

		} else 
		if (mGotOnLandingFrame) {
			if (jumping) {
				if (mJumpType != JumpType.Initial || CharacterAnimationsType == CharAnimType.PlatformerAnim) {
					mLanding = true;
				}
			}
		} else 
		if (mGotIdleFrame && !jumping) {
			// Only on the transition into idling is the idle count reset and the Idle event
			// broadcast.
			if (!idling)
			{
				idleCount = 0;
				if (CharacterAnimationsType == CharAnimType.PlayerControlerAnim || CharacterAnimationsType == CharAnimType.SyncPlayerAnim)
				{
					BroadcastMessage("OnCharAnimEvent", CharAnimEvent.Idle, SendMessageOptions.DontRequireReceiver);
				}			
			}
			idling = true;
		}
		if (m180) {
			// Counts down the turn clip. When it ends, its weight is blended to 0 over 0.1 s.
			mAnimTime -= Time.deltaTime;
			if (mAnimTime <= 0.0f) {
				m180 = false;
				if (m180Left)
				{
					animationObject.Blend(Turn180LeftName, 0.0f, 0.1f/*blend time*/);
				} 
				else 
				{
					animationObject.Blend(Turn180RightName, 0.0f, 0.1f/*blend time*/);
				}
			}
		}
		// Counts down the playing idle clip. ResetIdleTime sets idleTime to 0, so on the next
		// frame it drops below zero and a new idle is picked further down in the same Update.
		if (idling && alreadyRunningIdle && idleTime >= 0) {
			idleTime -= Time.deltaTime;				
			if (idleTime <= 0) {
				alreadyRunningIdle =  false;					
			}
		}
		// Builds the basic idle list from the names that exist and counts the pick.
		if (idling && !alreadyRunningIdle) {
			if (animationObject == null) return;
			List<AnimationClip> tIdleList = new List<AnimationClip>();
			foreach (string idleName in IdleNames) {
				if (animationObject[idleName] == null) {
				} else {
					tIdleList.Add(animationObject[idleName].clip);
				}
			}	
			idleCount++;

			// A mounted player character, unless it is a sync character, picks no idle.
			// alreadyRunningIdle then stays false, so this block runs again every frame.
			if (LDScriptManager.Instance.playerMounted && CharacterAnimationsType != CharAnimType.SyncPlayerAnim) {
			} else {
				// After more than numberOfBasicIdles picks, the secondary list replaces the basic
				// one and the count restarts. With 3, picks one to three are basic and the fourth
				// is secondary.
				if (SecondaryIdleNames.Count > 0 && idleCount > numberOfBasicIdles) {
					idleCount = 0;
					tIdleList.Clear();
					foreach (string idleName in SecondaryIdleNames) {
						if (animationObject[idleName] == null) {
						} else {
							tIdleList.Add(animationObject[idleName].clip);
						}
					}					
				}
				if (tIdleList != null && tIdleList.Count > 0) {
					// Fades run and walk weights to 0 so they do not mix into the idle.
					animationObject.Blend(RunName, 0.0f);				
					animationObject.Blend(WalkName, 0.0f);				
					currentIdle = tIdleList[Random.Range(0, tIdleList.Count)];
					if (currentIdle != null) {
						animationObject[currentIdle.name].layer = defaultLayer;
						mActiveAnimationType = AnimationType.Idle;
						animationObject.CrossFade(currentIdle.name);
						alreadyRunningIdle = true;
						// The next idle is chosen after one full play of this clip.
						idleTime = currentIdle.length;
						CurrentAnimationName = currentIdle.name;
						NotifyAnimationState(CurrentAnimationName, 1.0f);
					}
				}
			}		
		}		
		// Leaving idle clears the flag so the next idle period starts a new clip immediately.
		if (!idling) {
			alreadyRunningIdle = false;
		}	

		if (jumping) {
			DoJumpAnimation();		
		}
		// Requests are cleared each frame, so several calls between two frames count once.
		mGotIdleFrame = false;
		mGotOnJumpFrame = false;
		mGotOnLandingFrame = false;
	}

	/// <summary>
	/// Advances the jump by at most one phase per frame. Initial moves to Rising after its clip
	/// ends with upward speed above 0.05, or to Falling once downward speed exceeds 0.05. Rising
	/// moves to Apex below 0.05. Apex moves to Falling below -0.1 after its clip ends. Any other
	/// active phase moves to Landing when mLanding is set, and Landing ends the jump after its
	/// clip.
	/// </summary>
	void DoJumpAnimation() {
 		string animName = string.Empty;
		float animSpeed = 1.0f;
		mJumpTime += Time.deltaTime;
		Vector3 velocity = Vector3.zero;
		
		bool doCrossFade = false;
		
		WrapMode newWrapMode = WrapMode.Clamp;
		
		// The velocity comes from the rigidbody that matches the character type. It stays zero if
		// there is no player controller.
		if (CharacterAnimationsType == CharAnimType.SyncPlayerAnim) {
			velocity = SyncController.GetComponent<Rigidbody>().velocity;
		} else if (CharacterAnimationsType == CharAnimType.PlatformerAnim) {
			velocity = gameObject.GetComponent<Rigidbody>().velocity;
		} else if (PlayerController.Instance != null) {
			velocity = PlayerController.Instance.GetComponent<Rigidbody>().velocity;
		}
		
		// Landing clip finished: the jump ends, which lets Update pick idles again.
		if (mJumpType == JumpType.Landing && mJumpTime > mJumpAnimLength) {
			mJumpType = JumpType.None;
			jumping = false;
		} else		
		if (mJumpType == JumpType.Initial && mJumpTime > mJumpAnimLength && velocity.y > 0.05f) {
			doCrossFade = true;
			mJumpType = JumpType.Rising;
			if (JumpRisingNames.Count != 0) {
				if (JumpRisingNames.Count <= mCurrentJumpNo) {
					mCurrentJumpNo = 0;
				}
				
				animName = JumpRisingNames[mCurrentJumpNo];
			}
		} else 
		if (mJumpType == JumpType.Initial && velocity.y < -0.05f) {
			doCrossFade = true;
			mJumpType = JumpType.Falling;
			if (JumpFallingNames.Count != 0) {
				if (JumpFallingNames.Count <= mCurrentJumpNo) {
					mCurrentJumpNo = 0;
				}
				
				animName = JumpFallingNames[mCurrentJumpNo];
			}
		} else		
		if (mJumpType == JumpType.Rising && mJumpType != JumpType.Apex && velocity.y < 0.05f) {
			mJumpType = JumpType.Apex;
			if (JumpApexNames.Count != 0) {
				if (JumpApexNames.Count <= mCurrentJumpNo) {
					mCurrentJumpNo = 0;
				}
				
				animName = JumpApexNames[mCurrentJumpNo];
				newWrapMode = WrapMode.Loop;
			}
		} else 
		
		if (mJumpType == JumpType.Apex && mJumpType != JumpType.Falling && velocity.y < -0.1f && mJumpTime > mJumpAnimLength) {
			mJumpType = JumpType.Falling;
			if (JumpFallingNames.Count != 0) {
				if (JumpFallingNames.Count <= mCurrentJumpNo) {
					mCurrentJumpNo = 0;
				}
				
				animName = JumpFallingNames[mCurrentJumpNo];
			}
		} else		
		if (mLanding && mJumpType != JumpType.Landing && mJumpType != JumpType.None) {
			mJumpType = JumpType.Landing;
			if (JumpLandingNames.Count != 0) {
				if (JumpLandingNames.Count <= mCurrentJumpNo) {
					mCurrentJumpNo = 0;
				}
				
				animName = JumpLandingNames[mCurrentJumpNo];
				newWrapMode = WrapMode.Loop;
			}
			mLanding = false;
		}
		
		// When the phase list is empty, the phase still advances but no clip starts and mJumpTime
		// keeps running from the previous clip.
		if (animName != string.Empty && animationObject != null) {
			
			// Returns without resetting the timer if the phase clip is already the current
			// animation.
			if (animName == CurrentAnimationName) {
                Debug.LogError(" we have problem "+ animName + " "+ CurrentAnimationName );
                return;
			}
		
			AnimationClip tAnimClip = animationObject.GetClip(animName);
			if (tAnimClip == null) {
                return;
			}
			
			mActiveAnimationType = AnimationType.Jump;
			// Phase clips play on runLayer from their first frame.
			animationObject[tAnimClip.name].layer = runLayer;
			animationObject[tAnimClip.name].speed = animSpeed;
			animationObject[tAnimClip.name].time = 0;
			CurrentAnimationName = tAnimClip.name;

			mLastJump = tAnimClip.name;
			jumping = true;
			
			mJumpTime = 0.0f;
			// animSpeed is 1.0 in this method, so the phase length equals the clip length.
			mJumpAnimLength = tAnimClip.length/animSpeed;

		
			float crossFadeLength = 0.3f;

			if (crossFadeLength > mJumpAnimLength) {
				crossFadeLength = mJumpAnimLength;
			}
			
			animationObject[tAnimClip.name].wrapMode = newWrapMode; 

			// The Rising clip and a Falling clip that comes straight from Initial crossfade over
			// 0.2 s. The other phase clips start at once.
			if (!doCrossFade) {
				animationObject.Play(tAnimClip.name);		
			} else {
				animationObject.CrossFade(tAnimClip.name, 0.2f);
			}
			
			// The landing clip's weight is also blended to 1 over its own length.
			if (mJumpType == JumpType.Landing) {
				animationObject.Blend(tAnimClip.name, 1.0f, mJumpAnimLength);
			}

			NotifyAnimationState(CurrentAnimationName, 1.0f);		
		}
				
	}

	/// <summary>
	/// Setting idleTime to 0 ends the current idle on the next Update while idling, so a new idle
	/// clip is picked.
	/// </summary>
	public void ResetIdleTime()
	{
		idleTime = 0;
	}
	
	/// <summary>
	/// Jump phases, in the order DoJumpAnimation normally moves through them.
	/// </summary>
	public enum JumpType {
		None = 0,
		Initial,
		Rising,
		Apex,
		Falling,
		Landing,
	}	
}

/*
 * Plays an animation clip when the level-script chain reaches this trigger. The clip runs on an
 * assigned Animation, on the local or a synced remote player found by name, or on any scene
 * Animation with that name. With stopPlayerMovement the local player is parented here, its
 * movement and HUD buttons are disabled, and an object-path claim in LDScriptManager keeps the
 * seat to one user. PlayerStandUp reverses this, moving the player to the dismount point or back
 * to its original spot. stopPlayerForDuration instead makes the player kinematic and ignores input
 * until RestorePlayer. Sync methods repeat these steps for another player's object, and Update
 * drives timed stand-ups and sync-time scrubbing.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/LD/LD Animation")]
public class LDAnimation : LDScript
{
	public enum AnimType {Play, CrossFade, Blend, Stop}
	/// <summary>
	/// InAir loops the clip while the object is airborne; the first collision stops it and leaving
	/// contact restarts it.
	/// </summary>
	public enum Condition { None, InAir, OnGround }

    public AnimationClip anim = null;
    public Animation animationObject;
	/// <summary>
	/// When set, the clip is looked up on that synced player under animationObjectName with the
	/// owner id appended.
	/// </summary>
	public GSFOID animationObjectOwner = null;
	public string animationObjectName = string.Empty;
    public bool stopPlayerMovement = false;
	public bool useDistance = false;
	public bool useSyncTime = false;
	public float triggerDistance = 0f;
	public GameObject dismountPoint = null;
	/// <summary>
	/// Script name jumped to after the player stands up from a seat.
	/// </summary>
	public string NextScriptAfterDismount = null;
    /// <summary>
    /// Selects the freeze mode: the player stays in place, kinematic and ignoring input, instead of
    /// being parented and seated.
    /// </summary>
    public bool stopPlayerForDuration = false;
    public Condition condition = Condition.None;
	
	//FADE OUT
	public bool fadeOut = false;
	public float fadeTime = 0f;
	
	/// <summary>
	/// Set only when DisableUI finds a HUDManager, so RestoreUI re-shows nothing it did not hide.
	/// </summary>
	protected bool mDisabledUI = false;
	public bool isDisabledUI{get{return mDisabledUI;}}

	/// <summary>
	/// Created only when useSyncTime is set; its length is the clip length in milliseconds.
	/// </summary>
	private Timer mAnimationTimer = null;
	private float cameraDistance = 0f;
	
	/// <summary>
	/// Pose captured just before playing and used by the stand-up methods; SyncPlayerStandUp treats
	/// a zero position as never captured.
	/// </summary>
	private Quaternion mOriginalRotation = Quaternion.identity;
	private Vector3 mOriginalPosition = Vector3.zero;
	
	private bool mFirstCollisionEnter = false;

	private PlayerControllerCamera mPlayerConCam;
	private Animation mSyncPlayerAnimation;
	private SwitchZingEntityName mNameScript;
	private string gameObjectPath;
	/// <summary>
	/// False while the local player is seated by this script.
	/// </summary>
	private bool mPlayerIsEnabled = true;

    protected virtual void Update()
    {
		// The clip's time is set from the timer every frame so its progress follows the timer
		// instead of normal playback.
		if (useSyncTime && mAnimationTimer != null && !mAnimationTimer.Elapsed)
		{
			animationObject[anim.name].time = mAnimationTimer.Time;
		}

		// While seated, the player is pinned to this object each frame; forward or backward input
		// stands it up at once unless public chat is being typed.
		if (!mPlayerIsEnabled && !stopPlayerForDuration)
		{
			if (PlayerController.Instance != null)
			{
				PlayerController.Instance.position = gameObject.transform.position;
				PlayerController.Instance.rotation = gameObject.transform.rotation;
			}
			
			if (PlayerController.Instance.forwardMovement || PlayerController.Instance.backwardMovement)
			{
                if (!ChatManager.Instance.publicChat.usingChat)
                {
                    mStandUpTime = 0f;
                    PlayerStandUp();
                }
			}
		}
		
		// Set by SyncPlayClipOnAnimationObject for non-looping clips: once the clip length has
		// passed, the other player's rigidbody returns to physics.
		if (mStopAnimationTime > 0f && mAnimationItem != null && Time.time > mStopAnimationTime)
		{
			mAnimationItem.GetComponent<Rigidbody>().isKinematic = false;
			mStopAnimationTime = 0f;
			mAnimationItem = null;
		}
		
		// Delayed stand-up, scheduled by EndAnimation half a second after the clip ends.
		if (mStandUpTime > 0f && Time.time > mStandUpTime)
		{
			mStandUpTime = 0f;
			PlayerStandUp();
		}
    }
	
	private float mStopAnimationTime = 0f;
	private float mStandUpTime = 0f;
	private GameObject mAnimationItem;
	
	protected virtual void Start()
	{
		CachePath();
		gameObjectPath = GetGameObjectPath();
		
		// An InAir trigger starts looping immediately unless a collision has already happened.
		if(condition.Equals(Condition.InAir) && !mFirstCollisionEnter) 
		{
			anim.wrapMode = WrapMode.Loop;
			animationObject.CrossFade(anim.name);
		}
		
	}

	void OnDestroy()
	{	
		// A seated player is stood up before the path is uncached, so its collider claim is
		// released.
		if(!mPlayerIsEnabled && PlayerController.Instance != null)
		{
			PlayerStandUp();
		}
		UncachePath();
		
		RestoreUI();
		RestorePlayer();
	}
	
	void OnCollisionEnter(Collision collision)
	{
	    if(condition.Equals(Condition.InAir)) 
		{
			mFirstCollisionEnter = true;
	    	EndAnimation();
		}
	}
	
	void OnCollisionExit(Collision collision)
	{	
	    if(condition.Equals(Condition.InAir)) 
		{
	    	anim.wrapMode = WrapMode.Loop;
			animationObject.CrossFade(anim.name);
		}
	}
	
    public override void StartScript()
    {
		// mUseDistance is not declared in this class; it is set before the distance check below.
		mUseDistance = useDistance;		
		
		// A seating trigger does nothing while player movement is already disabled.
		if(PlayerController.Instance != null && PlayerController.Instance.enableMovement == false)
		{
			if(stopPlayerMovement)
			{
				return;
			}
		}
		
		if(RewardSequenceManager.Instance.isActive)
		{
			return;
		}
		
		if(IsDistanceValid(triggerDistance) == false)
	  	{
    		Debug.LogWarning("Skip due to camera distance");
	    	return;
	  	}
		
		// Seating triggers must claim the object path, which fails when someone already holds it.
		// Non-seating triggers only back off if the path is claimed.
		if(stopPlayerForDuration == false)
		{
			if(stopPlayerMovement)
			{
				if(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Microgame))
				{
					return;
				}
				
				if(LDScriptManager.Instance.AddUsedAnimationCollider(gameObjectPath) == false)
				{
					return;
				}
			}
			else 
			{
				if(LDScriptManager.Instance.IsUsedAnimationCollider(gameObjectPath))
				{
					return;
				}
			}
		}
		
		if(animationObject != null)
		{
			if(PlayerController.Instance != null)
			{
				mOriginalRotation = PlayerController.Instance.transform.rotation;
				mOriginalPosition = PlayerController.Instance.transform.position;
			}
			PlayClipOnAnimationObject(true);
		}
		else if(!string.IsNullOrEmpty(animationObjectName))
		{
			if(animationObjectOwner != null)
			{
				// Remote avatars carry the clip under the base name plus owner id, for example
				// "sit" with owner 42 becomes "sit42".
				long ownerId = animationObjectOwner.ToLong();
				GameObject go = PlayerInstancesManager.Instance.GetSyncPlayer(ownerId);
				if(go != null)
				{
					PlayAnimationOnPlayer(go, animationObjectName + ownerId);
				}
			}
			else if(PlayerController.Instance != null && MiniGameManager.Instance.isInMinigame == false)
			{
				PlayAnimationOnPlayer(PlayerController.Instance.gameObject, animationObjectName);
			}
			else
			{
				// Fallback when there is no owner, no local player, or a minigame is running: the
				// first scene Animation with exactly this name is used.
				bool animationFound = false;
				Animation[] ma;
				ma=FindObjectsOfType(typeof(Animation)) as Animation[];
				
				foreach(Animation ani in ma)
				{
					if (ani.name.Equals(animationObjectName))
					{
						animationObject = ani;
						mOriginalRotation = animationObject.transform.rotation;
						mOriginalPosition = animationObject.transform.position;
						PlayClipOnAnimationObject(true);
						animationFound = true;
						break;
					}
				}
				
				if(!animationFound)
				{
					Debug.LogError("Animation " + animationObjectName + " not found");
				}
			}
		}

		// A seating trigger that did not seat the player, for example because the clip was
		// missing, releases its claim here.
		if(stopPlayerMovement && stopPlayerForDuration == false && mPlayerIsEnabled)
		{
			LDScriptManager.Instance.RemoveUsedAnimationCollider(gameObjectPath);
		}
    }

	//this is to play animation on remote player since animationObject does not contain this animation since remote player is a child of animationObject
	private void PlayAnimationOnPlayer(GameObject player, string playerAnimationName)
	{
		Animation[] avAnimations;
		avAnimations = player.GetComponentsInChildren<Animation>();		
				
		foreach (Animation ani in avAnimations)
		{
			if (ani.name.Equals(playerAnimationName))
			{
				animationObject = ani;
				mOriginalRotation = animationObject.transform.rotation;
				mOriginalPosition = animationObject.transform.position;
				PlayClipOnAnimationObject(true);
				break;
			}
		}
	}
	
	public void SyncStartScript(GameObject go)
	{
		if(go != null)
		{
			SyncPlayClipOnAnimationObject(go);
		}
		else
		{
			Debug.LogError("Sync animation object specified is null");
		}
	}
	
    public override void EndScript()
    {
		// duration is not declared in this class; the clip is stopped only when it is over 0.1.
		if(duration > 0.1f)
		{
			EndAnimation();
		}
		
		// Runs after EndAnimation so input comes back only in freeze mode.
		RestorePlayer();

		goToNextScript();
    }
	
	//Cache manager
	public static Dictionary<int, List<LDAnimation>> AllScripts = new Dictionary<int, List<LDAnimation>>();
	
	/// <summary>
	/// Registers this instance in AllScripts under the hash code of its object path, but only when
	/// ShouldSync accepts that hash. Instances on the same path share one list and are never added
	/// twice.
	/// </summary>
	public void CachePath()
	{
		string path = GetObjectPath();
		if(ShouldSync(path.GetHashCode()))
		{
			if(!AllScripts.ContainsKey(path.GetHashCode()))
			{
				List<LDAnimation> scripts = new List<LDAnimation>();
				scripts.Add(this);
				AllScripts.Add(path.GetHashCode(), scripts);
			}
			else
			{
				List<LDAnimation> scripts = AllScripts[path.GetHashCode()];
				if(!scripts.Contains(this))
				{
					scripts.Add(this);
					AllScripts[path.GetHashCode()] = scripts;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes this instance from its path's list and drops the key once the list is empty.
	/// </summary>
	public void UncachePath()
	{
		string path = GetObjectPath();
		if(AllScripts.ContainsKey(path.GetHashCode()))
		{
			List<LDAnimation> scripts = AllScripts[path.GetHashCode()];
			if(scripts.Contains(this))
			{
				scripts.Remove(this);
				if(scripts.Count > 0)
				{
					AllScripts[path.GetHashCode()] = scripts;
				}
				else
				{
					AllScripts.Remove(path.GetHashCode());
				}
			}
		}
	}

	void RestorePlayer()
	{
		// Acts only in freeze mode and only while input is still ignored, so a second call does
		// nothing.
		if (stopPlayerForDuration && PlayerController.ignoreInput == true)
		{
			LDScriptManager.Instance.EnablePlayerControls();
			PlayerController.Instance.isKinematic = false;
			PlayerController.ignoreInput = false;
			PlayerController.Instance.EnableMovementAndGravity(true);
		}
	}
	
	/// <summary>
	/// notify false is used by sync-driven plays, which therefore skip SyncNotifyStart.
	/// </summary>
	void PlayClipOnAnimationObject(bool notify)
    {
        if (anim == null)
        {
            Debug.LogWarning("An animation clip we are trying to access cannot be found");
            return;
        }
		
		// A forced trigger never seats the player.
		if(triggerParent != null && triggerParent.forcedTrigger && stopPlayerMovement)
		{
			return;
		}

        if (!string.IsNullOrEmpty(anim.name) && animationObject[anim.name] != null)
        {
			if(notify && triggerParent != null && triggerParent.sync)
			{
				SyncNotifyStart(stopPlayerMovement);
			}
				
            // Layer 9 outranks lower layers such as the idle layer 1, so this clip wins blending
            // at full weight; stand-up puts it back on layer 1.
            animationObject[anim.name].layer = 9;
            animationObject[anim.name].weight = 1;
            
			if(mPlayerConCam == null)
			{						
				// The player camera is found once by its clone name and cached.
				GameObject gocamera = GameObject.Find("PlayerCamera(Clone)");
				if(gocamera)
				{					
					mPlayerConCam = gocamera.GetComponent<PlayerControllerCamera>();
				}
			}
			
			// Seating: registers the interaction, snaps the player to this object, resets the
			// avatar's local rotation, parents the player here and hides HUD controls.
			if(stopPlayerMovement && stopPlayerForDuration == false && PlayerController.Instance != null)
			{
				LDScriptManager.Instance.SetPlayerInteraction(this, true);
				
				mPlayerIsEnabled = false;
				
				if(mPlayerConCam)
				{					
					mPlayerConCam.isRightMouseClickEnabled = false;
				}
				PlayerController.Instance.position = gameObject.transform.position;
				PlayerController.Instance.AnimationGameObject.transform.localRotation = Quaternion.identity;
				PlayerController.Instance.transform.parent = this.transform;
				DisableUI();
			}
			
			if(useSyncTime)
			{
				AnimationState animState = animationObject[anim.name];
        		animState.enabled = true;
				// A 2.5-second clip gives a 2500 ms timer; the clip is enabled but not played, and
				// Update sets its time.
				mAnimationTimer = new Timer((int)(animState.length * 1000));
			}
			else
			{
				animationObject.CrossFade(anim.name);
			}

			if(stopPlayerMovement && PlayerController.Instance != null)
			{
				FaceCameraOnIdle.allowTurning = false;	
				// Passes false when seated, so movement and gravity are off; a freeze-mode play
				// passes true.
				PlayerController.Instance.EnableMovementAndGravity(mPlayerIsEnabled);
			}
			
			if(stopPlayerForDuration && PlayerController.Instance != null)
			{
				PlayerController.Instance.isKinematic = true;
				PlayerController.ignoreInput = true;
			}
        }
    }

	private void SyncPlayClipOnAnimationObject(GameObject go)
	{
		// Any name other than "playerAnimation" goes through the normal play path without
		// notifying.
		if(string.IsNullOrEmpty(animationObjectName))
		{
			PlayClipOnAnimationObject(false);
		}
		else if(animationObjectName.Equals("playerAnimation") == false)
		{
			PlayClipOnAnimationObject(false);
		}
		else
		{
			if(duration > 0f)
			{
				// ExtendDuration is not defined in this class; it is started only when duration is
				// positive.
				StartCoroutine(ExtendDuration(this, duration));
			}
			
		    if (anim != null && !string.IsNullOrEmpty(anim.name))
		    {	
				Animation[] anims = go.GetComponentsInChildren<Animation>();
				foreach(Animation a in anims)
				{
					// Substring match, so names with an owner id suffix are found too.
					if(a.name.Contains(animationObjectName))
					{
						mSyncPlayerAnimation = a;
						break;
					}
				}

				if(mSyncPlayerAnimation != null)
				{	
					if(mSyncPlayerAnimation[anim.name] != null)
					{
						// The other player's body becomes kinematic while animating; non-looping
						// clips schedule its release in Update.
						go.GetComponent<Rigidbody>().isKinematic = true;
						if(anim.wrapMode != WrapMode.Loop)
						{
							mStopAnimationTime = Time.time+anim.length;
							mAnimationItem = go;
						}
						mSyncPlayerAnimation[anim.name].layer = 9;
					}
									
					mOriginalRotation = mSyncPlayerAnimation.transform.rotation;
					mOriginalPosition = mSyncPlayerAnimation.transform.position;
					
					if(stopPlayerMovement && stopPlayerForDuration == false)
					{
						// Seating the other player: its avatar is parented here and it is moved
						// and rotated onto this object.
						mSyncPlayerAnimation.transform.parent = this.transform;
						go.transform.position = gameObject.transform.position;
						go.transform.rotation = gameObject.transform.rotation;
						mSyncPlayerAnimation.transform.rotation = gameObject.transform.rotation;
						mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
						
						mNameScript = go.GetComponentInChildren<SwitchZingEntityName>();
						if(mNameScript != null)
						{
							// Pauses updates of the other player's name tag while it is seated.
							mNameScript.update = false;
						}
					}
					
					if(mSyncPlayerAnimation[anim.name] != null)
					{
						mSyncPlayerAnimation.CrossFade(anim.name);
					}
				}
		    }
		    else
		    {
		        Debug.LogError("LDAnimation:SyncPlayClipOnAnimationObject error");
		    }
		}		
	}

	Quaternion mZeroQuaternion = new Quaternion(0,0,0,0);
	
	/// <summary>
	/// Reverses a synced seating on another player's object, moving it back to its original pose or
	/// to the dismount point. The object-path claim is released in every case, even when
	/// ignoreSyncPlayer skips the rest.
	/// </summary>
	public void SyncPlayerStandUp(GameObject go, GameObject animationObject, bool ignoreSyncPlayer)
	{
		if (ignoreSyncPlayer == false && stopPlayerMovement && stopPlayerForDuration == false)
		{			
			mSyncPlayerAnimation = animationObject.GetComponent<Animation>();
			if(mSyncPlayerAnimation != null)
			{
				go.GetComponent<Rigidbody>().isKinematic = false;
				if(mSyncPlayerAnimation[anim.name] != null)
				{
					mSyncPlayerAnimation[anim.name].layer = 1;
				}
				if(dismountPoint == null)
				{
					mSyncPlayerAnimation.Stop(anim.name);									
					if(mOriginalPosition != Vector3.zero)
					{
						go.transform.position = mOriginalPosition;	
					}
					go.transform.rotation = mOriginalRotation;
					mSyncPlayerAnimation.transform.rotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localRotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
				}
				else if(stopPlayerMovement && dismountPoint != null)
				{
					mSyncPlayerAnimation.Stop(anim.name);						
					go.transform.rotation = dismountPoint.transform.rotation;
					go.transform.position = dismountPoint.transform.position;
					mSyncPlayerAnimation.transform.rotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localRotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
				}
				
				if(mNameScript != null)
				{
					mNameScript.update = true;
					mNameScript = null;					
				}
			}
			
			if(!string.IsNullOrEmpty(NextScriptAfterDismount))
			{
				goToNextScript(NextScriptAfterDismount);
			}
		}
		LDScriptManager.Instance.RemoveUsedAnimationCollider(gameObjectPath);
	}
	
	public void PlayerStandUp()
	{
		// The Animation may have been cleared at the end of an earlier stand-up, so it is found
		// again by name on the local player.
		if(animationObject == null && PlayerController.Instance != null && MiniGameManager.Instance.isInMinigame == false)
		{
			Animation[] avAnimations;
			avAnimations = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();
					
			foreach (Animation ani in avAnimations)
			{
				if (ani.name.Equals(animationObjectName))
				{
					animationObject = ani;
					break;
				}
			}
		}
		
		if(animationObject != null)
		{
			animationObject.Stop(anim.name);
			animationObject[anim.name].layer = 1;
		}

		// Unparents before repositioning so the position below is set outside this object.
		PlayerController.Instance.transform.parent = null;

		if(dismountPoint == null)
		{
			// The stored rotation is itself turned 180 degrees, for example yaw 30 becomes 210, so
			// the player faces the other way.
			Vector3 euler = mOriginalRotation.eulerAngles;
			euler.y+=180;
			mOriginalRotation.eulerAngles = euler;
			
			PlayerController.Instance.position = mOriginalPosition;
			PlayerController.Instance.rotation = mOriginalRotation;
			
			animationObject.transform.rotation = Quaternion.identity;
			animationObject.transform.localRotation = Quaternion.identity;
			animationObject.transform.localPosition = Vector3.zero;
		}
		else if(stopPlayerMovement && dismountPoint != null)
		{
			animationObject.Stop(anim.name);

			PlayerController.Instance.rotation = dismountPoint.transform.rotation;
			PlayerController.Instance.position = dismountPoint.transform.position;
			
			animationObject.transform.rotation = Quaternion.identity;
			animationObject.transform.localRotation = Quaternion.identity;
			animationObject.transform.localPosition = Vector3.zero;
		}

		RestoreUI();
		
		mPlayerIsEnabled = true;
		PlayerController.Instance.EnableMovementAndGravity(true);
		FaceCameraOnIdle.allowTurning = true;

		if(mPlayerConCam)
		{
			mPlayerConCam.isRightMouseClickEnabled = true;
		}

		LDScriptManager.Instance.RemoveUsedAnimationCollider(gameObjectPath);
		
		// With a dismount point and zero duration the chain advances here, since no duration ends
		// the script.
		if(stopPlayerMovement && dismountPoint != null && duration == 0)
		{
			goToNextScript();
		}	
		
		if(!string.IsNullOrEmpty(NextScriptAfterDismount) && stopPlayerMovement)
		{
			goToNextScript(NextScriptAfterDismount);
		}
		
		// Clears the interaction after the chain jumps, then the Animation is dropped so the next
		// stand-up finds it again.
		LDScriptManager.Instance.SetPlayerInteraction(this, false);

		if(!string.IsNullOrEmpty(animationObjectName))
		{
			animationObject = null;//need to reset this to null for network reasons
		}
		
		SyncNotifyEnd();
	}

	private void EndAnimation()
	{
		if(animationObject != null && anim != null)
		{
			// Blend to weight 0 fades the clip out over fadeTime seconds instead of cutting it.
			if(fadeOut && fadeTime > 0f)
			{
				animationObject.Blend(anim.name, 0f, fadeTime);
			}
			else
			{
				animationObject.Stop(anim.name);
			}
		}

		if(mSyncPlayerAnimation != null && anim != null)
		{
			mSyncPlayerAnimation.Stop(anim.name);
			if(mNameScript != null)
			{
				mNameScript.update = true;
				mNameScript = null;
			}
		}
		
		// Only the script currently holding the player interaction schedules the stand-up.
		if(LDScriptManager.Instance.interactingScript == this)
		{
			mStandUpTime = Time.time+0.5f;
		}
	}

	public void ReplayAnimationOnNewAvatar(Animation animObj)
	{
		// && binds tighter than ||: replays when the object and clip name exist with no dismount
		// point, or when there is a dismount point and duration is at most zero.
		if(animObj != null && !string.IsNullOrEmpty(anim.name) && dismountPoint == null || 
			(dismountPoint != null && duration <= 0))
		{
		    animObj.CrossFade(anim.name);
		}
	}
	
	/// <summary>
	/// Hides the edit panel, inventory and emote buttons and minimizes the dock; without a
	/// HUDManager nothing is hidden and mDisabledUI stays false.
	/// </summary>
	public void DisableUI()
	{
		if(HUDManager.Instance != null) 
		{
			HUDManager.Instance.ToggleEditPanel(false);
			HUDManager.Instance.SetInventoryBtnVisibility(false);
			HUDManager.Instance.SetEmotesBtnVisibility(false);
			
			USUserToggleDock.MinimizeDock();
			
			mDisabledUI = true;
		}
	}
	
	void RestoreUI()
	{
		if(BuilderOptions.Instance != null)
		{
			// In builder, room-edit or inventory mode nothing is restored and mDisabledUI stays
			// true, so a later call can still restore.
			if (BuilderOptions.Instance.editMode.Equals(BuilderOptions.EditMode.Builder) ||
		   		BuilderOptions.Instance.editMode.Equals(BuilderOptions.EditMode.EditRoom) ||
		   		BuilderOptions.Instance.editMode.Equals(BuilderOptions.EditMode.Inventory))
			{		
				return;
			}
		}

		if(mDisabledUI)
		{
			if(HUDManager.Instance != null) 
			{
				// The edit panel and dock return only when no player task is running.
				if(TaskController.Instance.currentPlayerTask == null)
				{	
					HUDManager.Instance.ToggleEditPanel(true);
					USUserToggleDock.RestoreDock();
				}
				
				HUDManager.Instance.SetInventoryBtnVisibility(true);
				HUDManager.Instance.SetEmotesBtnVisibility(true);
			}
			mDisabledUI = false;
		}
	}
	
	/// <summary>
	/// Appends one path and hash line to a text file in the working directory; open and write
	/// errors are swallowed.
	/// </summary>
	void ListAnimationsHashCode(string objectPath, int path)
	{
		bool open = false;
		string strFileName="AnimationsHashTable"+".txt";
		System.IO.StreamWriter file = null;
		try
		{
			file=new System.IO.StreamWriter(strFileName,true);
			open=true;
		}
		catch
		{
		}
		
		if(open)
		{
			try
			{
				file.WriteLine("Path = " + objectPath + " - Hash code = " + path.ToString());
				file.Close();
			}
			catch
			{
			}
		}	
	}

}

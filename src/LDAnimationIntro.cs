/*
 * Plays an animation clip on a named Animation when a scripted trigger fires, and for mounting
 * clips seats the player on this object: it claims the collider path through LDScriptManager,
 * parents the player here, pins it each frame in Update and releases everything in PlayerStandUp
 * once the player moves. Start and OnDestroy keep this instance in the shared AllScripts table
 * keyed by the hash of its object path, and the Sync methods repeat the same steps on another
 * avatar's GameObject. Clips with the InAir condition loop until a collision stops them and resume
 * when contact ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LDAnimation
/// </summary>
[AddComponentMenu("Scripts/LD/LD Animation")]
public class LDAnimationIntro : LDAnimation
{
	/// <summary>
	/// Pose of the animation object when it was found by name, or of the synced avatar; standing up
	/// returns the player here when no dismount point is set, and a zero position counts as never
	/// captured.
	/// </summary>
	private Quaternion mOriginalRotation;
	private Vector3 mOriginalPosition;
	/// <summary>
	/// Set on the first collision of an InAir clip; Start forces the air loop only while it is
	/// still false.
	/// </summary>
	private bool mFirstCollisionEnter;
	
	private float cameraDistance;
	private PlayerControllerCamera mPlayerConCam;
	
	/// <summary>
	/// False only while a mount clip has seated the player (stopPlayerMovement without
	/// stopPlayerForDuration); Update watches it and PlayerStandUp sets it back.
	/// </summary>
	private bool mPlayerIsEnabled = true;
	/// <summary>
	/// Animation found on a synced avatar; EndAnimation stops it along with the local one.
	/// </summary>
	private Animation mSyncPlayerAnimation;
	private USFriendListPanelManager mFriendListPanelManager;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Runs only while seated: the player is pinned to this object's pose every frame so it
		// stays on the seat.
		if( !mPlayerIsEnabled && !stopPlayerForDuration )
		{
			if (PlayerController.Instance != null)
			{
				PlayerController.Instance.position = gameObject.transform.position;
				PlayerController.Instance.rotation = gameObject.transform.rotation;
			}

			// The friend list panel is looked up lazily and cached once found, so the search
			// repeats only until the widget exists.
			if (mFriendListPanelManager == null && UIManager.Instance != null)
			{
				UIWidget friendListWidget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout");
				if (friendListWidget != null)
				{
					mFriendListPanelManager = friendListWidget.GetScript<USFriendListPanelManager>();
				}
			}

			// Pressing forward or back stands the player up, unless the keys are going to the
			// public chat box or the friend list panel is open.
			if (PlayerController.Instance.forwardMovement || PlayerController.Instance.backwardMovement)
			{
				if (!ChatManager.Instance.publicChat.usingChat)
				{
					if (mFriendListPanelManager == null || !mFriendListPanelManager.PanelVisibility)
					{
						PlayerStandUp();
					}
				}
			}
		}
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		// Instances on objects with the same path share one list, so a sync lookup by that path
		// reaches every copy.
		int hash = GetObjectPath().GetHashCode();
		if (ShouldSync(hash))
		{
			if (!AllScripts.ContainsKey(hash))
			{
				List<LDAnimation> list = new List<LDAnimation>();
				list.Add(this);
				AllScripts.Add(hash, list);
			}
			else
			{
				List<LDAnimation> list = AllScripts[hash];
				list.Add(this);
				AllScripts[hash] = list;
			}
		}

		// InAir clips start looping at once, on the animation object and mirrored on the player
		// unless this script sits on the player itself.
		if (this.condition.Equals(Condition.InAir) && !mFirstCollisionEnter)
		{
			anim.wrapMode = WrapMode.Loop; // Force loop
			animationObject.Play(anim.name);

			// Play the air animation in idle loop
			if (PlayerController.Instance.gameObject != gameObject)
			{
				PlayerController.Instance.PlayAnimation(anim.name);
			}
		}
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	void OnDestroy()
	{
		int hash = GetObjectPath().GetHashCode();
		if (AllScripts.ContainsKey(hash))
		{
			List<LDAnimation> list = AllScripts[hash];
			if (list.Contains(this))
			{	
				list.Remove(this);
				// The key is dropped with its last entry so AllScripts holds no empty lists.
				if (list.Count > 0)
				{
					AllScripts[hash] = list;
				}
				else
				{
					AllScripts.Remove(hash);
				}
			}
		}

		// Clears the UI flag in case the object is destroyed while the player is still seated.
		RestoreUI();
	}

	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	void OnCollisionEnter(Collision collision)
	{
		if (this.condition.Equals(Condition.InAir))
		{
			mFirstCollisionEnter = true;
			// Landing on something stops the air loop; OnCollisionExit starts it again when
			// contact ends.
			EndAnimation();
		}
	}

	/// <summary>
	/// Raises the collision exit event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	void OnCollisionExit(Collision collision)
	{
		if (this.condition.Equals(Condition.InAir))
		{
			anim.wrapMode = WrapMode.Loop; // Force loop
			animationObject.Play(anim.name);

			if (PlayerController.Instance.gameObject != gameObject)
			{
				PlayerController.Instance.PlayAnimation(anim.name);
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	public override void StartScript()
	{
		mUseDistance = useDistance;

		// check if the player control the avatar.
		// this particular case is used in training object
		// where user fall into a hole that can't be climbed back.
		// The player is in an air and cannot move the avatar for a few minute
		// unload and reload the scene to restore the movement
		if(PlayerController.Instance != null &&
			!PlayerController.Instance.enableMovement && stopPlayerMovement)
		{
			return;
		}

		// No clip starts while a reward sequence is running.
		if(RewardSequenceManager.Instance.isActive)
			return;

		if( !IsDistanceValid(triggerDistance) )
		{
			Debug.LogWarning("Skip due to camera distance");
			return;
		}

		// Mount clips take an exclusive claim on this collider's path and stop here if another
		// script holds it; other clips are skipped while any mount holds the path; duration stops
		// bypass both checks.
		if( !stopPlayerForDuration )
		{
			if (stopPlayerMovement) //mounting
			{
				string path = GetGameObjectPath();
				if (!LDScriptManager.Instance.AddUsedAnimationCollider(path))
				{
					return;
				}
			}
			else if (LDScriptManager.Instance.IsUsedAnimationCollider(GetGameObjectPath()))
			{
				return;
			}
		}
		// The animation object is resolved in order: an assigned component, then a child Animation
		// of the player with the exact name (outside minigames), then any Animation in the scene
		// with that name.
		if (animationObject != null)
		{
			PlayClipOnAnimationObject(true);	
		}
		else if (!string.IsNullOrEmpty(animationObjectName))
		{
			if (PlayerController.Instance != null && !MiniGameManager.Instance.isInMinigame)
			{
				Animation[] mcAnimations = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();

				// There is no break: each matching child is assigned and played in turn, so the
				// last match stays in animationObject.
				foreach (Animation anim in mcAnimations)
				{
					if (anim.name.Equals(animationObjectName))
					{
						animationObject = anim;
						mOriginalRotation = animationObject.transform.rotation;
						mOriginalPosition = animationObject.transform.position;
						PlayClipOnAnimationObject(true);
					}
				}
			}
			else
			{
				bool found = false;
				// The scene-wide search stops at the first match and logs an error when none is
				// found.
				Animation[] objAnimations = FindObjectsOfType(typeof(Animation)) as Animation[];
				foreach (Animation anim in objAnimations)
				{
					if (anim.name.Equals(animationObjectName))
					{
						animationObject = anim;
						mOriginalRotation = animationObject.transform.rotation;
						mOriginalPosition = animationObject.transform.position;
						PlayClipOnAnimationObject(true);
						found = true;
						break;
					}
				}
				
				if (!found)
				{
					Debug.LogError("Animation " + animationObjectName + " not found");
				}

			}
		}

		// A mount that seated no one (no clip, a forced trigger, nothing found) gives its claim back.
		if (stopPlayerMovement && !stopPlayerForDuration && mPlayerIsEnabled)
		{
			LDScriptManager.Instance.RemoveUsedAnimationCollider(GetGameObjectPath());
		}
	}

	public void SyncStartScript(GameObject go)
	{
		if (go != null)
		{
			SyncPlayClipOnAnimationObject(go);
		}
		else
		{
			Debug.LogError("Sync animation object specified is null");
		}
	}

	/// <summary>
	/// Ends the script.
	/// </summary>
	public override void EndScript()
	{
		// Clips of 0.1 seconds or less are left to finish on their own.
		if( duration > 0.1f )
		{
			EndAnimation();
		}
		// Undoes the freeze set for duration stops, so controls, physics and input are back before
		// the next script runs.
		if ( stopPlayerForDuration )
		{
			LDScriptManager.Instance.EnablePlayerControls();
			PlayerController.Instance.isKinematic = false;
			PlayerController.ignoreInput = false;
			PlayerController.Instance.EnableMovementAndGravity(true);
		}
		goToNextScript();
	}
	
	//////////////////////////////////////////////////////////////////////////////
	
	private void PlayClipOnAnimationObject(bool notify)
	{
		if (anim == null)
		{
			Debug.LogWarning("An animation clip we are trying to access cannot be found");
			return;
		}
		// look for a trigger-linked anim, if found play it exclusively
		if ( triggerParent != null)
		{
			// A forced trigger never seats the player; StartScript then sees mPlayerIsEnabled
			// still true and gives the collider claim back.
			if ( this.triggerParent.forcedTrigger && stopPlayerMovement)
			{
				return;
			}
		}
		// Nothing plays unless the animation object has a state for the clip name.
		if (!string.IsNullOrEmpty(anim.name) && animationObject[anim.name] != null)
		{
			// notify is false on the sync path, so a clip started there does not send a start
			// notice of its own.
			if( notify && triggerParent != null && triggerParent.sync )
			{
				SyncNotifyStart(stopPlayerMovement);
			}
			animationObject[anim.name].layer = 9; // set layer to higher layer to takeover all, otherwise top and lower body is player's control
			animationObject[anim.name].weight = 1f;

			// get player camera
			GameObject cameraObj = GameObject.Find("PlayerCamera(Clone)");
			if (cameraObj)
			{
				mPlayerConCam = cameraObj.GetComponent<PlayerControllerCamera>();
			}
			// Seating marks the interaction, locks camera right-click, moves the player onto this
			// object, zeroes the avatar's local turn and parents the player here so it follows the
			// seat.
			if( this.stopPlayerMovement && !stopPlayerForDuration )
			{
				LDScriptManager.Instance.SetPlayerInteraction(this, true);
			    mPlayerIsEnabled = false;

				if(mPlayerConCam)
				{
					mPlayerConCam.isRightMouseClickEnabled = mPlayerIsEnabled;
				}
				
				PlayerController.Instance.position = gameObject.transform.position;
		        PlayerController.Instance.AnimationGameObject.transform.localRotation = Quaternion.identity;
				PlayerController.Instance.transform.parent = transform;
				
				DisableUI();
			
			}
		    
			animationObject.Play(anim.name);

			if (PlayerController.Instance.gameObject != gameObject)
			{
				PlayerController.Instance.PlayAnimation(anim.name);
			}
			
			// Movement and gravity follow mPlayerIsEnabled, which is false only when seated;
			// duration stops keep movement on and freeze the body through isKinematic and
			// ignoreInput instead.
			if (stopPlayerMovement)
			{
				FaceCameraOnIdle.allowTurning = false;
				PlayerController.Instance.EnableMovementAndGravity(mPlayerIsEnabled);
			}

			if ( stopPlayerForDuration )
			{
				PlayerController.Instance.isKinematic = true;
				PlayerController.ignoreInput = true;
			}
		}
	}

	private void SyncPlayClipOnAnimationObject(GameObject go)
	{
		// Only a clip whose animationObjectName is playerAnimation is replayed on the other
		// avatar; every other clip plays locally without a sync notice.
		if (string.IsNullOrEmpty(animationObjectName))
		{
			PlayClipOnAnimationObject(false);
			return;
		}
		else if (!animationObjectName.Equals("playerAnimation"))
		{
			PlayClipOnAnimationObject(false);
			return;
		}

		// A positive duration is stretched through the ExtendDuration coroutine before the clip
		// starts.
		if( this.duration > 0 )
		{
			StartCoroutine(ExtendDuration(this, duration));
		}

		if (anim != null && !string.IsNullOrEmpty(anim.name))
		{
			Animation[] mcAnimations = go.GetComponentsInChildren<Animation>();
			// Every child whose name contains animationObjectName is assigned, so the last match
			// is the one used.
			foreach (Animation a in mcAnimations)
			{
				if (a.name.Contains(animationObjectName) )
				{
					mSyncPlayerAnimation = a;
				}
			}

			if (mSyncPlayerAnimation != null)
			{
				mSyncPlayerAnimation[anim.name].layer = 9; // set layer to higher layer to takeover all, otherwise top and lower body is player's control
				mOriginalRotation = mSyncPlayerAnimation.transform.rotation;
				mOriginalPosition = mSyncPlayerAnimation.transform.position;
				
				// For mounts the avatar root is snapped to this object and its animation child is
				// parented here at zero local offset.
				if( this.stopPlayerMovement && !stopPlayerForDuration )
				{
					mSyncPlayerAnimation.transform.parent = transform;
					go.transform.position = gameObject.transform.position;
					go.transform.rotation = gameObject.transform.rotation;
					mSyncPlayerAnimation.transform.rotation = gameObject.transform.rotation;
					mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
				}
				
				mSyncPlayerAnimation.Play(anim.name);
				
				if (PlayerController.Instance.gameObject != gameObject)
				{
					PlayerController.Instance.PlayAnimation(anim.name);
				}
			}
		}
		else
		{
			Debug.LogError("LDAnimation:SyncPlayClipOnAnimationObject error");
		}
	}

	public void SyncPlayerStandUp(GameObject go, GameObject animObj, bool ignoreSyncPlayer)
	{
		if( this.stopPlayerMovement && !stopPlayerForDuration )
		{
			Animation[] mcAnimations = go.GetComponentsInChildren<Animation>();
			foreach (Animation a in mcAnimations)
			{
				if (a.name.Contains(animationObjectName))
				{
					mSyncPlayerAnimation = a;
				}
			}
		
			if (mSyncPlayerAnimation != null)
			{
				mSyncPlayerAnimation[anim.name].layer = 1;

                // Without a dismount point the stored rotation is turned 180 degrees about X and
                // kept in the field, and the avatar returns to the stored position unless that is
                // zero; with one, it goes to the dismount point. Both reset the animation child's
                // local pose.
                if (dismountPoint == null)
                {
                    Quaternion q = Quaternion.AngleAxis(180, Vector3.right);
                    mOriginalRotation *= q;

					if (mOriginalPosition != Vector3.zero)
					{
						go.transform.position = mOriginalPosition;
					}
					go.transform.rotation = mOriginalRotation;
					mSyncPlayerAnimation.transform.rotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localRotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
                }
                else if (stopPlayerMovement && dismountPoint != null)
                {
                    mSyncPlayerAnimation.Stop(anim.name);
                    go.transform.rotation = dismountPoint.transform.rotation;
                    go.transform.position = dismountPoint.transform.position;
					mSyncPlayerAnimation.transform.rotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localRotation = Quaternion.identity;
					mSyncPlayerAnimation.transform.localPosition = Vector3.zero;
                }
			}
		}
		
		// The collider claim is released even when this was not a mount.
		LDScriptManager.Instance.RemoveUsedAnimationCollider(GetGameObjectPath());
	}

	public void PlayerStandUp()
	{
		// The animation object may have been cleared at the last stand-up, so it is found again on
		// the player by exact name.
		if (animationObject == null && PlayerController.Instance != null && !MiniGameManager.Instance.isInMinigame)
		{
			Animation[] mcAnimations = PlayerController.Instance.gameObject.GetComponentsInChildren<Animation>();
			
			foreach (Animation childAnimation in mcAnimations)
			{
				if (childAnimation.name.Equals(animationObjectName))
				{
					animationObject = childAnimation;
				}
			}
		}
		

		if (animationObject != null)
		{
			animationObject.Stop(anim.name);
			animationObject[anim.name].layer = 1; // back to original layer
			// Sends PlayerStand with the clip name to this object and its children; no receiver is
			// required.
			BroadcastMessage("PlayerStand", anim.name, SendMessageOptions.DontRequireReceiver);
		}

		// Get player out of the parent
		PlayerController.Instance.transform.parent = null;

        // Same return as the sync version, except the player's rotation is set only when a nonzero
        // position was captured.
        if (dismountPoint == null)
        {
            Quaternion q = Quaternion.AngleAxis(180, Vector3.right);
            mOriginalRotation *= q;

            if (mOriginalPosition != Vector3.zero)
            {
                PlayerController.Instance.position = mOriginalPosition;
                PlayerController.Instance.rotation = mOriginalRotation;
            }
			animationObject.transform.rotation = Quaternion.identity;	
			animationObject.transform.localRotation = Quaternion.identity;
			animationObject.transform.localPosition = Vector3.zero;
        }
        else if (stopPlayerMovement && dismountPoint != null)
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
		PlayerController.Instance.EnableMovementAndGravity(mPlayerIsEnabled);
		FaceCameraOnIdle.allowTurning = true;
		
		if(mPlayerConCam)
		{
			mPlayerConCam.isRightMouseClickEnabled = mPlayerIsEnabled;
		}
		
		// After the claim is released, a mount with a dismount point and a duration of exactly
		// zero advances to the next script, and a set NextScriptAfterDismount jumps there too;
		// both can fire.
		LDScriptManager.Instance.RemoveUsedAnimationCollider(GetGameObjectPath());

		// mount-dismount scene
		// use dismount point to play next after mount-dismount play anim, because of stopplayer argument
		if(stopPlayerMovement && dismountPoint != null && duration.Equals(0))
			goToNextScript();

		// a new field to check for next scrip after dismount
		// we do not check on stopPlayerMovement because it is true byb default
		// in mount-dismount scene
		if(!string.IsNullOrEmpty(NextScriptAfterDismount) && stopPlayerMovement)
			goToNextScript(NextScriptAfterDismount);

		LDScriptManager.Instance.SetPlayerInteraction(this, false);

		// Name-based objects are cleared so the next StartScript looks the Animation up again.
		if (!string.IsNullOrEmpty(animationObjectName))
		{
			animationObject = null;
		}

		// Sent last, after the player is free and the claim released.
		SyncNotifyEnd();
	}

	private void EndAnimation()
	{
		if (animationObject != null)
		{
			animationObject.Stop(anim.name);
		}

		if (mSyncPlayerAnimation != null)
		{
			mSyncPlayerAnimation.Stop(anim.name);
		}
	}

	public void ReplayAnimationOnNewAvatar(Animation animObj)
	{
		// Replays only when there is no dismount point or no positive duration.
		if (animObj != null && !string.IsNullOrEmpty(anim.name) &&
			(dismountPoint == null || duration <= 0) )
		{
			animObj.Play(anim.name);
			if (PlayerController.Instance.gameObject != gameObject)
			{
				PlayerController.Instance.PlayAnimation(anim.name);
			}
		}
	}
	
	public void DisableUI()
	{
		// Only the base-class flag changes; RestoreUI clears it.
		mDisabledUI = true;
	}
	
	void RestoreUI()
	{
		mDisabledUI = false;
	}
}

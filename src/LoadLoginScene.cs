/*
 * Drives the login scene. On the first Update it loads the starting UI layout and plays the
 * background cinematic; on later frames it flags login as ready, applies resolution settings once
 * when not in the editor, and replays the background whenever its clip length has passed. Loading
 * an avatar happens in a chain of asynchronous steps: assembly, then slot ids through
 * "AvatarSlotsEvent", then the current outfit through "CurrentOutfitItemEvent", then the caller's
 * callback. For the login avatar, that callback places it in the foreground scene, plays the run
 * clip, and then loads the zone.
 */
using UnityEngine;

public class LoadLoginScene : MonoBehaviour
{
	public delegate void OnAvatarLoaded(GameObject avatar, object callData);
	
	/// <summary>
	/// Zero means the background replay timer is off; it is set only when the clip is found, and
	/// Cleanup resets it.
	/// </summary>
	private float mStartTime;
	private float mAnimationLength;
	private bool mSceneLoaded;
	private bool mUILoaded;
	private bool mUpdatedScreen;
	private GameObject mBackgroundAnimation;
	private GameObject mAvatar;
	
	private WWW mWWW;
	
	/// <summary>
	/// Only one pending load is held, so calling LoadAvatar again before the outfit arrives
	/// replaces the callback and its data.
	/// </summary>
	private OnAvatarLoaded mOnAvatarLoaded;
	private object mCallData;
	
	
	private void Start() {
		mSceneLoaded = true;
		mUpdatedScreen = false;
		GameSettings.isLoginReady = false;
		OptionsLoader.Instance.saveOptions = true;
		Mouse.Instance.clickingEnabled = true;
		Debug.Log("LoadLoginScene:Start " + Time.time);
	}
	
	private void Update() {
		// The UI flag is set later in the same Update, so this block first runs on the frame after
		// the layout loads; mUpdatedScreen limits the resolution work to once.
		if ( mSceneLoaded && mUILoaded ) {
			GameSettings.isLoginReady = true;
			if ( !Application.isEditor && !Application.isWebPlayer && !GameSettings.isIntro && !mUpdatedScreen ) {
				OptionsLoader.Instance.GetOfflineResolutionInfo();
				ResolutionManager.Instance.SetResolution(false);
				mUpdatedScreen = true;
			}
			else if ( Application.isWebPlayer && !GameSettings.isIntro && !mUpdatedScreen ) {
				ResolutionManager.Instance.isFullScreen = false;
				mUpdatedScreen = true;
			}
		}
		
		if ( mSceneLoaded && !mUILoaded ) {
			UIManager.Instance.LoadStartingLayout();
			mUILoaded = true;
			if ( Application.isEditor ) {
				OptionsLoader.Instance.GetOfflineResolutionInfo();
			}
			
			mBackgroundAnimation = GameObject.Find("registrationBackgroundCinematic");
			if ( mBackgroundAnimation != null && mBackgroundAnimation.GetComponent<Animation>() != null ) {
				AnimationClip clip = mBackgroundAnimation.GetComponent<Animation>().GetClip("registrationBackgroundCinematic");
				if ( clip != null ) {
					mAnimationLength = clip.length;
					mStartTime = Time.time;
				}
				mBackgroundAnimation.GetComponent<Animation>().Play("registrationBackgroundCinematic");
			}
		}
		else if ( mStartTime > 0f && (Time.time - mStartTime) > mAnimationLength ) {
			mStartTime = Time.time;
			if ( mBackgroundAnimation != null ) {
				Animation[] anims = mBackgroundAnimation.GetComponentsInChildren<Animation>();
				foreach ( Animation anim in anims ) {
					anim.Stop();
					anim.Rewind();
					anim.Play();
				}
			}
		}
	}
	
	public void StartLogin() {
		UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Log_In_Layout");
		if ( widget != null ) {
			widget.DestroySelf();
		}
		ClientManager.Instance.StartLogin();
	}
	
	public void LoadLoginAvatar() {
		LoadAvatar(ClientManager.Instance.player.activePlayerAvatar, RaycastLayer.Avatar, new OnAvatarLoaded(UpdateAvatar), null);
	}
	
	public void LoadAvatar(GSFPlayerAvatar avatar, int layer, OnAvatarLoaded onAvatarLoaded, object callData) {
		mOnAvatarLoaded	= onAvatarLoaded;
		mCallData		= callData;
		
		AvatarAssembler assembler = new AvatarAssembler(avatar, layer);
		
		assembler.LoadAvatar(new AvatarAssembler.LoadAvatarCallback(AvatarLoadedHandler));
	}
	
	public void AvatarLoadedHandler(GameObject avatar, object param) {
		mAvatar	= avatar;
		
		AvatarManager.Instance.activeAvatarObject = avatar;
		// The listener is added before the slot ids are requested, so the event is caught even if
		// it is raised during that call.
		NotificationService<bool>.AddListener("AvatarSlotsEvent", SlotsLoadedHandler);
		DressAvatarManager.Instance.LoadSlotIds(false);
	}
	
	private void SlotsLoadedHandler(bool dummy) {
		// Removes itself so that later slot events do not restart the outfit step.
		NotificationService<bool>.RemoveListener("AvatarSlotsEvent",SlotsLoadedHandler);
		DressAvatarManager.Instance.GetCurrentAvatarOutfitItems();
		NotificationService<Outfit>.AddListener("CurrentOutfitItemEvent", OutfitLoadedHandler);
	}

	
	private void OutfitLoadedHandler (Outfit currentAttire) {
		
		NotificationService<Outfit>.RemoveListener("CurrentOutfitItemEvent",OutfitLoadedHandler);
		DressAvatarManager.Instance.DressAttire(mAvatar, currentAttire.Clothes, false);
		if (mOnAvatarLoaded != null) {
			mOnAvatarLoaded(mAvatar, mCallData);
		}
	}
	
	public void UpdateAvatar(GameObject avatar, object callData) {
		float animLength	= 0;
		
		avatar.name			= "LoginScreenAvatar";
		GameObject player	= GameObject.Find("registrationForegroundCinematic/Player");
		if ( player != null ) {
			avatar.transform.parent = player.transform;
			avatar.transform.localPosition	= Vector3.zero;
			avatar.transform.localRotation	= Quaternion.identity;
		}
		
		GameObject playerChoose	= GameObject.Find("playerChoose");
		if ( playerChoose != null ) {
			// GetComponentsInChildren also returns the root's own Transform, so playerChoose
			// itself moves to the OffScreen layer as well.
			foreach (Transform trans in playerChoose.GetComponentsInChildren<Transform>()) {
				trans.gameObject.layer	= RaycastLayer.OffScreen;
			}
			
			AnimationClip clip	= playerChoose.GetComponent<Animation>().GetClip("registrationRunToCannon");
			if ( clip != null ) {
				animLength	= clip.length;
				GameObject	go	= avatar.GetComponentInChildren<Animation>().gameObject;
				// Copies the scene's run clip onto the avatar's Animation so the avatar plays it.
				go.GetComponent<Animation>().AddClip(clip, "registrationRunToCannon");
				go.GetComponent<Animation>().Play("registrationRunToCannon", PlayMode.StopAll);
			}
		}
		
		GameObject foregroundCinematic	= GameObject.Find("registrationForegroundCinematic");
		
		if ( foregroundCinematic != null && foregroundCinematic.GetComponent<Animation>() != null ) {
			foregroundCinematic.GetComponent<Animation>().Play("registrationForegroundCinematic");
		}
		
		// Waits for the run clip plus one second, for example 3.5 seconds for a 2.5-second clip,
		// or 1 second if the clip was missing.
		StartCoroutine(StartLoading(animLength + 1f));
	}
	
	private System.Collections.IEnumerator StartLoading(float time) {
		yield return new WaitForSeconds(time);
		GameObject music	= GameObject.Find("BGM");
		if ( music != null ) {
			music.SetActiveRecursively(false);
		}
		Cleanup();
		ClientManager.Instance.LoadZone();
	}
	
	public void Cleanup() {
		mStartTime	= 0;
		if ( mWWW != null ) {
			if ( mWWW.assetBundle != null ) {
				mWWW.assetBundle.Unload(false);
			}
			mWWW.Dispose();
			mWWW	= null;
		}
		// Disabling the component stops Update, which ends the background replay loop.
		enabled	= false;
	}
}

/*
 * Runs a home-upgrade sequence: it zooms the camera in, loads an animated camera and NPC prefab
 * plus a sound set, then loads the upgrade UI with the item's price, text, image and 3D preview,
 * and plays a lift animation with NPC captions. Update is a timer chain in which each stage stores
 * a time in a float field, zero means inactive, and the else-if order runs at most one stage per
 * frame. Buying or cancelling goes through RestoreUI, which either schedules the house upgrade
 * after the exit animation or shows a goodbye caption. Both paths then zoom back out, and CleanUp
 * unregisters events and destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;


public class BuilderUpgradeHouse : MonoBehaviour
{
	/// <summary>
	/// Used for both the zoom-in and zoom-out durations, and as the wait before the layout loads
	/// and before CleanUp runs.
	/// </summary>
	private const float			cZoomTime = 2.0f;
	/// <summary>
	/// Serves as both the crossfade duration to the idle clip and the delay from the end of the
	/// reaction to the caption.
	/// </summary>
	private const float			cPreCaptionTime = 0.5f;
	/// <summary>
	/// Extra time the scene stays open after a successful upgrade before the UI closes.
	/// </summary>
	private const float			cUpgradeTime = 5.0f;

	private const string		cUpgradeLayout = "UI/Layouts/HouseUpgrade_Layout.txt";
	private const string		cBrickAnimation = "BrickCamera.unity3d";
	
	/// <summary>
	/// Set only by CompleteUpgrade; it decides whether RestoreUI plays the exit animation and
	/// schedules the house upgrade.
	/// </summary>
	private bool				mUpgraded = false;
	/// <summary>
	/// Comes from the UpgradeCompleted notification; CleanUp removes the mount object only when
	/// this is true.
	/// </summary>
	private bool				mUpgradeSuccess = false;
	/// <summary>
	/// Makes RestoreUI run once and stops a pending welcome caption from appearing after the UI has
	/// closed.
	/// </summary>
	private bool				mClosed = false;
	private bool				mCanBuy = false;
	
	/// <summary>
	/// mZoomStartTime and mZoomEndTime hold start times compared with elapsed time, while the other
	/// timers hold absolute deadlines; 0 means the stage is not pending.
	/// </summary>
	private float				mZoomStartTime = 0.0f;
	private float				mZoomEndTime = 0.0f;
	private float				mAnimationEndTime = 0.0f;
	private float				mUpgradeTime = 0.0f;
	private float				mShowReactionTime = 0.0f;
	private float				mShowPreCaptionTime = 0.0f;
	private float				mShowCaptionTime = 0.0f;
	private float				mShowIdleTime = 0.0f;
	
	private ZoomCameraInHomeUpdater	mZoomCamera;
	private GameObject			mUpgradeGO = null;
	private GameObject			mUpgradeCamera = null;
	private Animation			mLiftAnimation = null;
	private Animation			mNPCAnimation = null;
	private AudioSource			mAudioSource = null;
	private House				mHouseScript;
	
	/// <summary>
	/// Kept so that every delegate registered by AddEventDelegate can be unregistered in CleanUp.
	/// </summary>
	private List<EventDelegate>	mEventDelegates = new List<EventDelegate>();
	
	
	//-----------------	
	private static BuilderUpgradeHouse mInstance = null;
	public static BuilderUpgradeHouse Instance
	{
		get
		{
			return mInstance;
		}
	}
	
	
	//-----------------	
	public GameObject upgradeCamera
	{
		get
		{
			return mUpgradeCamera;
		}
	}
	
	
	//-----------------	
	public House houseScript
	{
		get
		{
			return mHouseScript;
		}
		set
		{
			mHouseScript = value;
		}
	}
	
	
	//-----------------	
	private void Start()
	{
		mInstance = this;
		
		mZoomCamera = new ZoomCameraInHomeUpdater(gameObject);
		mZoomCamera.ActiveZoomCamera(cZoomTime);
		
		EventReceiver.TriggerEvent("ToggleHomeEditUI");
		HUDManager.Instance.ToggleHomeUpgradeHUD(true);
		USUserToggleDock.MinimizeDock();
		
		// Load animated prefab
		if (!DownloadManager.LoadAsset(cBrickAnimation, OnNPCAnimationLoaded, typeof(GameObject)))
		{
			// If the prefab load cannot start, the zoom timer starts at once so the UI still
			// opens, but without an NPC and without sounds.
			mZoomStartTime = Time.time;
			Debug.LogError("NPC animation loading failed");
		}
	}
	
	private void OnNPCAnimationLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			mUpgradeGO = (GameObject)obj;
		}
		else
		{
			Debug.LogError("NPC animation invalid");
		}
		
		// Load sounds set
		if (!DownloadManager.LoadAsset("PreloadedHomeUpgrade.unity3d", OnNPCSoundsLoaded, typeof(GameObject), null, true))
		{
			mZoomStartTime = Time.time;
			Debug.LogError("NPC sounds loading failed");
		}
	}
	
	private void OnNPCSoundsLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			// The AudioSource exists only when the sound set loads; otherwise PlaySound logs an
			// error instead of playing.
			mAudioSource = gameObject.AddComponent<AudioSource>();
			
			GameObject sounds = (GameObject)obj;
			for (int i = 0; i < sounds.transform.childCount; ++i)
			{
				GameObject sound = sounds.transform.GetChild(i).gameObject;
				// Each child's clip is registered under the child's name, which is the name
				// PlaySound later looks up, such as brick_skyjack_up.
				SoundManager.Instance.AddClip(sound.name, sound.GetComponent<AudioSource>().clip, sound.name);
			}
		}
		else
		{
			Debug.LogError("NPC sounds invalid");
		}
		
		// The zoom timer starts only after this callback, whether or not the sounds loaded, so the
		// layout loads cZoomTime seconds after both loads finish.
		mZoomStartTime = Time.time;
	}
	
	
	//-----------------	
	private void Update()
	{
		// Stages depend on earlier ones. Example: with the enter clip at 3 s starting at t=10, the
		// reaction fires at 13; with a 2 s reaction clip the pre-caption fires at 15, and the
		// caption at 15.5.
		if (mZoomStartTime > 0.0f && Time.time - mZoomStartTime > cZoomTime)
		{
			// Resetting to zero stops the layout from loading again on later frames.
			mZoomStartTime = 0.0f;
			DownloadManager.LoadAsset(cUpgradeLayout, OnUpgradeLoaded, typeof(TreeNode));
		}
		else if (mShowReactionTime > 0.0f && Time.time > mShowReactionTime)
		{
			// The pre-caption deadline is built from the reaction deadline plus the reaction clip
			// length, which is 0 if the lift animation is missing.
			mShowPreCaptionTime = mShowReactionTime + GetClipLength(mLiftAnimation, "platformReaction001_anim");
			mShowReactionTime = 0.0f;
			if (mNPCAnimation != null)
				mNPCAnimation.CrossFade("platformReaction001");
		}
		else if (mShowPreCaptionTime > 0.0f && Time.time > mShowPreCaptionTime)
		{
			mShowCaptionTime = mShowPreCaptionTime + cPreCaptionTime;
			mShowPreCaptionTime = 0.0f;
			if (mNPCAnimation != null)
				mNPCAnimation.CrossFade("platformIdle001", cPreCaptionTime);
		}
		else if (mShowCaptionTime > 0.0f && Time.time > mShowCaptionTime)
		{
			mShowCaptionTime = 0.0f;
			
			// If the user has already closed the UI, the welcome or no-funds caption is skipped.
			if (!mClosed)
			{
				if (mCanBuy)
					DisplayCaption("LOC_Upgrade_Welcome");
				else
					DisplayCaption("LOC_Upgrade_No_Funds");
			}
		}
		else if (mShowIdleTime > 0.0f && Time.time > mShowIdleTime)
		{
			// mShowIdleTime is set by DisplayCaption; once the caption's reading time passes, the
			// caption hides and the NPC returns to idle.
			mShowIdleTime = 0.0f;
			
			EventReceiver.TriggerEvent("HideNPCCaption");
			if (mNPCAnimation != null)
				mNPCAnimation.CrossFade("platformIdle001");
		}
		else if (mUpgradeTime > 0.0f && Time.time > mUpgradeTime)
		{
			if (mHouseScript != null)
			{
				mUpgradeTime = 0.0f;
				
				// The listener is added before OnItemUpgrade so a completion notified during that
				// call is still received.
				NotificationService<bool>.AddListener("UpgradeCompleted", UpgradeCompletionHandler);
				mHouseScript.OnItemUpgrade(null);
			}
			else
			{
				Debug.LogError("House script is null");
				mAnimationEndTime = Time.time;
			}
		}
		else if (mAnimationEndTime > 0.0f && Time.time > mAnimationEndTime)
		{
			// Starts the zoom-out; the last branch calls CleanUp once cZoomTime has passed.
			mZoomEndTime = Time.time;
			mAnimationEndTime = 0.0f;
			
			EventReceiver.TriggerEvent("CloseUpgradeUI");
			mZoomCamera.RestoreOriginalCamera(cZoomTime);
			
			// On the goodbye path the exit animation has not played yet; because mUpgraded is
			// false, EndNPCAnimation does not schedule an upgrade.
			if (!mUpgraded)
				EndNPCAnimation();
		}
		else if (mZoomEndTime > 0.0f && Time.time - mZoomEndTime > cZoomTime)
		{
			CleanUp();
		}
	}
	
	
	//-----------------	
	private void OnUpgradeLoaded(string path, object node, object param)
	{
		// The layout is built first, and then its button events are bound to handlers that stay
		// registered until CleanUp.
		UIManager.Instance.SerializeFrom(node as TreeNode);
		AddEventDelegate("BuyButtonPressed: Click", OnBuyButtonPressed);
		AddEventDelegate("DummyBuyButtonPressed: Click", OnDummyBuyButtonPressed);
		AddEventDelegate("CancelButtonPressed: Click", OnCancelButtonPressed);
		AddEventDelegate("CancelUpgrade", OnCancelUpgrade);
		
		// The money check is asynchronous; PlayerMoneyCallback later sets mCanBuy and switches
		// between the real and dummy buy buttons.
		HomeShopManager.Instance.servicesManager.GetPlayerMoney(PlayerMoneyCallback);
		
		if (mHouseScript != null)
		{
			GSFStoreItem item = mHouseScript.NextUpgradeItem;
			
			// Load item description
			if (item != null && item.item != null && item.item.assetMap != null)
			{
				EventReceiver.TriggerEvent("PreviewCost", item.price.ToString());
				
				if (item.item.assetMap.ContainsKey("Text"))
				{
					List<GSFAsset> assets;
					item.item.assetMap.TryGetValue("Text", out assets);
					// Only the first Text asset is loaded.
					DownloadManager.LoadAsset(assets[0], OnItemTextLoaded, typeof(TreeNode), null);
				}
				else
				{
					Debug.LogError("Upgrade item is missing text assets");
				}
			}
			else
			{
				Debug.LogError("Upgrade item is null");
			}
			
			// Load item image
			GSFAsset itemImage = mHouseScript.GetUpgradeInteriorImage();
			if (itemImage != null)
			{
				DownloadManager.LoadAsset(itemImage, OnItemImageLoaded, typeof(Texture2D), null);
			}
			else
			{
				Debug.LogError("Upgraded house is missing image assets");
			}
			
			// Load 3D item
			GSFAsset item3D = mHouseScript.GetUpgrade3DModel();
			if (item3D != null)
			{
				// Let the item manager load and cache the asset
				NotificationService<GSFAsset>.Notify("DisplayPreview", item3D);
			}
			else
			{
				Debug.LogError("Upgraded house is missing 3D model assets");
			}
		}
		else
		{
			Debug.LogError("House script is null");
		}
		
		EventReceiver.TriggerEvent("ToggleUpgradeUI");
		HUDManager.Instance.SetHelpAndOptionsBtnVisibility(true);
		// If the prefab never loaded, StartNPCAnimation does nothing, so no reaction timer starts
		// and no welcome caption appears.
		StartNPCAnimation();
	}
	
	private void OnItemTextLoaded(string path, object obj, object param)
	{
		if (obj is TreeNode && ((TreeNode)obj).hasChildren)
		{
			TreeNode catalogItem = (TreeNode)obj;	
			TreeNode[] childNodes = catalogItem.children.ToArray();
			foreach (TreeNode childNode in childNodes)
			{
				if (childNode.TagIs("Name"))
				{
					EventReceiver.TriggerEvent("PreviewName", childNode.AsString());
				}
				else if (childNode.TagIs("Description"))
				{
					EventReceiver.TriggerEvent("PreviewDescription", childNode.AsString());
				}
			}
		}
		else
		{
			Debug.LogError("Invalid upgrade item text");
		}	
	}
	
	private void OnItemImageLoaded(string path, object obj, object param)
	{
		if (obj is Texture2D)
		{
			EventReceiver.TriggerEvent("PreviewImage", obj as Texture2D);
		}
		else
		{
			Debug.LogError("Invalid upgrade item image");
		}
	}
	
	private void PlayerMoneyCallback()
	{
		// The price may equal the coin count: with a price of 500, 500 coins can buy and 499 coins
		// cannot.
		mCanBuy = (mHouseScript != null && mHouseScript.NextUpgradeItem != null
			&& !mHouseScript.NextUpgradeItem.locked
			&& !(mHouseScript.NextUpgradeItem.price > HomeShopManager.Instance.coinsAmount));
		
		if (mCanBuy)
		{
			EventReceiver.TriggerEvent("BuyButtonEnabled");
			EventReceiver.TriggerEvent("HideDummyBuyButton");
		}
		else
		{
			EventReceiver.TriggerEvent("BuyButtonDisabled");
			EventReceiver.TriggerEvent("ShowDummyBuyButton");
		}
	}
	
	
	//-----------------	
	private void StartNPCAnimation()
	{
		if (mUpgradeGO != null)
		{
			GameObject mainCamera = GameObject.Find("Main Camera");
			if (mainCamera != null)
			{
				// The upgrade camera is parented to the holder of the object named Main Camera, so
				// it moves with the home camera.
				GameObject cameraHolder = mainCamera.transform.parent.gameObject;
				mUpgradeCamera = Instantiate(mUpgradeGO);
				Camera upgradeCam = mUpgradeCamera.GetComponent<Camera>();
				if (upgradeCam != null)
					upgradeCam.cullingMask &= ~(1 << RaycastLayer.Hidden);				
				
				// Make sure the layer of the camera objects doesn't interfere with home objects physics
				Transform[] transforms = mUpgradeCamera.GetComponentsInChildren<Transform>();
				foreach (Transform t in transforms)
				{
					t.gameObject.layer = RaycastLayer.Spawned;
				}
				
				mUpgradeCamera.transform.parent = cameraHolder.transform;
				Animation[] animations = mUpgradeCamera.GetComponentsInChildren<Animation>();
				// Animation components are identified by the clip they contain: the NPC has
				// platformIdle001 and the lift has platformIdle001_anim. If several match, the
				// last one wins.
				for (int i = 0; i < animations.Length; i++) {
					if (animations[i].GetClip("platformIdle001") != null)
					{
						mNPCAnimation = animations[i];
					}
					else if (animations[i].GetClip("platformIdle001_anim") != null)
					{
						mLiftAnimation = animations[i];
					}
				}
				
				if (mLiftAnimation != null)
				{
					// The lift queues enter, reaction and idle; the Update timers keep the NPC
					// clips in step using the same clip lengths.
					mLiftAnimation.Play("platformEnter001_anim");
					mLiftAnimation.PlayQueued("platformReaction001_anim");
					mLiftAnimation.PlayQueued("platformIdle001_anim");
					PlaySound("brick_skyjack_up");
				}
				
				if (mNPCAnimation != null)
					mNPCAnimation.Play("platformIdle001");
				
				// Let the animation to show before the NPC reacts
				mShowReactionTime = Time.time + GetClipLength(mLiftAnimation, "platformEnter001_anim");
			}
			else
			{
				Debug.LogError("Main camera not found");
			}
		}
	}
	
	
	//-----------------	
	private void OnBuyButtonPressed(object param)
	{	
		DisplayCaption("LOC_Upgrade_Purchase");

		// CompleteUpgrade runs only when the dialog is confirmed; the caption is shown before the
		// dialog opens.
		ConfirmMessage confirmMessage = (ConfirmMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation,
			"Upgrade", Localization.Instance.Get("LOC_Upgrade_House_Confirmation"));
		confirmMessage.SetOnConfirmCallback(CompleteUpgrade);
	}
	
	
	//-----------------	
	private void OnDummyBuyButtonPressed(object param)
	{
		DisplayCaption("LOC_Upgrade_No_Funds");
	}
	
	
	//-----------------	
	private void OnCancelButtonPressed(object param)
	{	
		RestoreUI();
	}
	
	
	//-----------------	
	private void CompleteUpgrade()
	{
		// Must be set before RestoreUI so that it takes the upgrade branch.
		mUpgraded = true;
		RestoreUI();
	}
	
	
	//-----------------	
	private void RestoreUI()
	{	
		if (!mClosed)
		{
			mClosed = true;
			
			EventReceiver.TriggerEvent("ToggleUpgradeUI");
			EventReceiver.TriggerEvent("HideHomeEditCancel");
			
			if (mUpgraded)
			{
				EndNPCAnimation();
			}
			else
			{
				// The goodbye caption's reading time becomes the delay before the UI closes and
				// the camera zooms out.
				float animationTime = DisplayCaption("LOC_Upgrade_Good_Bye");
				mAnimationEndTime = Time.time + animationTime;
			}
			
			HUDManager.Instance.SetHelpAndOptionsBtnVisibility(false);
		}
	}
	
	
	//-----------------	
	private void EndNPCAnimation()
	{
		if (mLiftAnimation != null)
		{
			mLiftAnimation.CrossFade("platformExit001_anim");
			PlaySound("brick_skyjack_down");
		}
		
		if (mNPCAnimation != null)
			mNPCAnimation.CrossFade("platformIdle001");
		
		EventReceiver.TriggerEvent("HideNPCCaption");
		
		// Let the animation and the caption to show before upgrading the home
		if (mUpgraded)
		{
			// Example: a 4 s exit clip starting at t=20 runs the upgrade at t=24; if the lift is
			// missing, the length is 0 and the upgrade starts on the next frame.
			mUpgradeTime = Time.time + GetClipLength(mLiftAnimation, "platformExit001_anim");
		}
	}
	
	
	//-----------------	
	private void UpgradeCompletionHandler(bool param)
	{
		// The listener removes itself, so only the first notification is handled.
		NotificationService<bool>.RemoveListener("UpgradeCompleted", UpgradeCompletionHandler);
		
		mUpgradeSuccess = param;
		// On success the scene stays open for cUpgradeTime (5 s); on failure it closes on the next
		// frame.
		mAnimationEndTime = mUpgradeSuccess ? Time.time + cUpgradeTime : Time.time;
	}
	
	
	//-----------------	
	private void OnCancelUpgrade(object param)
	{
		// The cancel event skips the zoom-out timer and cleans up immediately.
		EventReceiver.TriggerEvent("CloseUpgradeUI");
		CleanUp();
	}


	//-----------------	
	private void CleanUp()
	{
		if (mUpgradeSuccess)
			mZoomCamera.RemoveMountObject();
		
		EventReceiver.TriggerEvent("ToggleHomeEditUI");
		HUDManager.Instance.ToggleHomeUpgradeHUD(false);
		USUserToggleDock.RestoreDock();
		RemoveEventDelegates();
		
		if (mUpgradeCamera != null)
		{
			Destroy(mUpgradeCamera);
		}
		
		// Destroy(this) removes only this component and leaves its GameObject in place.
		mInstance = null;
		Destroy(mAudioSource);
		Destroy(this);
	}
	
	
	//-----------------	
	private float DisplayCaption(string captionKey)
	{
		// The number of caption variants is read from the key plus "_Count"; if the conversion
		// throws, the count stays 1.
		string captionCountString = Localization.Instance.Get(captionKey + "_Count");
		int captionCount = 1;
		
		try
		{
			captionCount = System.Convert.ToInt32(captionCountString);
		}
		catch
		{
			Debug.LogError("Invalid or missing caption count " + captionCountString);
		}
		
		// Random.Range with integers excludes the upper bound, so a count of 3 picks one of the
		// suffixes _1, _2 or _3.
		int randomCaption = Random.Range(1, captionCount + 1);
		string caption = Localization.Instance.Get(captionKey + "_" + randomCaption);
		
		// Basic reading speed of 250ms per word
		float captionTime = Mathf.Max(0.25f * caption.Split().Length, 1.0f);
		
		// A new caption replaces the idle deadline of any caption still showing.
		mShowIdleTime = Time.time + captionTime;
		EventReceiver.TriggerEvent("ShowNPCCaption");
		EventReceiver.TriggerEvent("NPCCaption", caption);
	
		if (mNPCAnimation != null)
			mNPCAnimation.CrossFade("platformCommunication001");
		
		return captionTime;
	}
	
	
	//-----------------	
	public void PlaySound(string name)
	{
		if (mAudioSource != null)
		{
			AudioClip clip = SoundManager.Instance.GetClip(name);
			if (clip != null)
			{
				// Stopping first lets a new sound cut off the current one, and the volume is read
				// from SoundManager on every play.
				mAudioSource.Stop();
				mAudioSource.volume = SoundManager.Instance.soundVolume;
				mAudioSource.clip = clip;
				mAudioSource.loop = false;
				mAudioSource.Play();
			}
			else
			{
				Debug.LogError("Scound clip " + name + " not found");
			}
		}
		else
		{
			Debug.LogError("Audio source not found");
		}
	}
	
	
	//-----------------	
	private float GetClipLength(Animation animationObj, string clipName)
	{
		AnimationClip clip = (animationObj != null) ? animationObj.GetClip(clipName) : null;
		// Returns 0 when the Animation or clip is missing, so the timers built from it fire on the
		// next frame instead of failing.
		return (clip != null) ? clip.length : 0.0f;
	}
	
	
	//-----------------	
	private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
	{
		EventDelegate ed = new EventDelegate();
		ed.eventName = eventName;
		ed.callback = eventHandler;
		// Registering the event and recording it in the list together keep RemoveEventDelegates
		// able to unregister everything this component added.
		EventReceiver.RegisterEvent(ed);
		mEventDelegates.Add(ed);
	}
	
	
	//-----------------	
	private void RemoveEventDelegates()
	{
		foreach (EventDelegate ed in mEventDelegates)
		{
			EventReceiver.UnregisterEvent(ed);
		}
		// Clearing the list prevents a second unregister of the same delegates.
		mEventDelegates.Clear();
	}
}

/*
 * Builds and tears down the dressing room: an additive scene with its own camera, lights and
 * particles, plus a UI layout. While it is open, the world's lights, the main camera's listener
 * and player input are switched off. FireEvent starts a chain of callbacks: InstantiateScene
 * downloads the bundle, OnLoadComplete loads the scene additively, OnSceneLoaded prepares it and
 * calls DressAvatarManager.Setup, whose completion loads the layout, and OnLayoutLoaded builds the
 * UI. The state is static, so DestroyDressingArea can undo everything without an instance, and
 * mLoading blocks a second start while the chain runs.
 */
using UnityEngine;
using System;

public class USDressingArea : GameEvents
{
	/// <summary>
	/// Key under which the dressing camera is registered with CameraManager, and later
	/// unregistered.
	/// </summary>
	private const string CameraKey = "Dressing Area Camera";
	
	static GameObject   mDressingArea = null;
	static UIWidget		mDressingDock = null;
	static bool 		mLoading = false;
	public static bool loading
	{
		get { return mLoading; }
		set { mLoading = value; }
	}
	
	static string mMannequinLocObjName = null;
	static Vector3 mCamDefaultPos;
	static Light[] mOldLights = null;
	static ParticleRenderer[] mParticleSystems = null;

	EventDelegate mTweenEndEvent;
	
	string mMenuLayout;
	
	public	static UIWidget	dressingDock
	{ get { return mDressingDock; } }
	
	public static void DestroyDressingArea()
	{
		// Clearing mLoading lets a later FireEvent start a new load, even when this runs after a
		// failed one.
		mLoading = false;

		// Restore main camera
		if (CameraController.Instance != null)
		{
			AudioListener lt = CameraController.Instance.gameObject.GetComponent<AudioListener>();
			if (lt != null)
				lt.enabled = true;
			// Reactivates the main camera and drops the dressing camera's registration made in
			// OnSceneLoaded.
			CameraManager.Instance.ActivateCamera("CameraController_Camera");
			CameraManager.Instance.UnregisterCamera(CameraKey);
		}
		
		if (mDressingArea != null)
		{
		    GameObject.DestroyImmediate(mDressingArea);
		    mDressingArea = null;
		    mParticleSystems = null;
		}
		
		// Removes the key and move handlers that OnSceneLoaded added under id 101.
		Keyboard.Instance.RemoveOnKey(101);
		Mouse.Instance.RemoveOnMove(101);
		
		if (mOldLights != null)
		{
			foreach (Light l in mOldLights)
			{
				// Lights destroyed while the room was open are skipped, and the rest are enabled
				// again.
				if (l != null)
					l.enabled = true;
			}
			mOldLights = null;
		}
		
		HUDManager.Instance.ToggleDressingRoomHUD(false, null);
		
		UIWidget dressYouZingLayout = UIManager.Instance.root.FindWidget("root uiwidget DressYourZing_Layout");
		if (dressYouZingLayout != null)
		{
			dressYouZingLayout.DestroySelf();
		}
		
		mDressingDock = null;

		PlayerController.ignoreInput = false;

		USInventoryDrag.CancelAllDrags();

		USHUDInterface.Instance.IgnoreInput(false);

		DressAvatarManager.Instance.Close();

		if (TutorialBase.arrow != null)
		{
			HUDManager.Instance.ToggleTutorialArrow(true);
		}
		
		// Unloads the bundle whose path OnLoadComplete recorded.
		DownloadManager.Instance.Unload(mUnloadPath);
		
		NotificationService<Mobquest>.Notify ("UpdateMobQuestLeader", null);
		
		// same as return to zing no current way to keep track of the mobquest previous target refresh these anyway cheap calls.			
		NotificationService<bool>.Notify ("MobQuestCancelItemDelivery", true);
		NotificationService<bool>.Notify ("RespawnMobIfNeeded", true);			

		// in case we spawn inside a store. Update the ones around us.
		ConsumableItemsManager.Instance.UpdatePlayer( ClientManager.Instance.player.oid, true, false );
	}

	public static void CleanUp()
	{
		Keyboard.Instance.RemoveOnKey(101);
		Mouse.Instance.RemoveOnMove(101);
	}
	
	
	/// <summary>
	/// World position of the child named by the MannequinLocObj setting. It is zero when the area
	/// is not loaded or that child is absent.
	/// </summary>
	public static Vector3 MannequinLocRef
	{
		get
		{
			if (mDressingArea == null)
				return Vector3.zero;
			Transform t = mDressingArea.transform.Find(mMannequinLocObjName);
			if (t == null)
				return Vector3.zero;
			return new Vector3(t.position.x, t.position.y, t.position.z);
		}
	}
	
	public static Vector3 CameraDefaultPos
	{
		get { return mCamDefaultPos; }
	}
	
	public override void FireEvent(object param)
	{
		// A new load starts only when none is loading or open, no multiplayer quest runs, no
		// seasonal award is pending and the notification menu is not on top.
		if (!mLoading && mDressingArea == null
			&& !QuestManager.Instance.isMultiplayerRunning
			&& !SeasonalGamesManager.Instance.waitingForAward
			&& HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Notification)
		{
			mLoading = true;
			InstantiateScene();
		}
	}
	
	private void OnDressAvatarManagerSetupComplete()
	{
		DownloadManager.LoadAsset(mMenuLayout, OnLayoutLoaded, typeof(TreeNode));
	}

	public static void RunParticleEffects()
	{
		if (mParticleSystems != null)
		{
			foreach (ParticleRenderer r in mParticleSystems)
			{
				r.gameObject.active=true;
			}
		}
	}
	
	private void OnLayoutLoaded(string path, object treenodeObj, object param)
	{
		// The chain ends here whatever the result, so loading is cleared before the null check. A
		// failed download tears the partial setup down.
		mLoading = false;
		
		if (treenodeObj == null)
		{
			Debugger.LogError("Failed to download layout");
			DestroyDressingArea();
			return;
		}
		
		TreeNode config = treenodeObj as TreeNode;
		USMenuScreen rootFrame = null;
		
		if (UIManager.Instance != null)
		{
			UIManager.Instance.SerializeFrom(config);			
			UIWidget		r = UIManager.Instance.root.FindWidget("root uiwidget DressYourZing_Layout");
			rootFrame = r.GetScript<USDressAvatarRootFrame>();
			// The Dock widget of the new layout is exposed through dressingDock until
			// DestroyDressingArea clears it.
			mDressingDock = r.FindWidget("Dock");
		}
		else Debug.LogWarning("UIManager is missing");
		
		// default to normal mode
		EventReceiver.TriggerEvent("DressAvatarModeEvent: Click");
		
		DressAvatarManager.Instance.AvatarSwitcher.OnEnterSwitch();

		if (PlayerController.Instance.transform.parent != null)
		{
			// Get off mount or other furnishings.
			LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
		}

		HUDManager.Instance.ToggleDressingRoomHUD(true, rootFrame);
		
		//Always hide the portrait and only show upon closing the UI
		if (WindowManager.Instance.PortraitVisible)
		{
			USUserTogglePortrait.HidePortrait();
			// TweenComplete unregisters this handler, so it runs for a single tween end.
			mTweenEndEvent = new EventDelegate();
			mTweenEndEvent.eventName = "PortraitTweenEnd";
			mTweenEndEvent.callback = TweenComplete;
			EventReceiver.RegisterEvent(mTweenEndEvent);
		}

		if (TutorialBase.arrow != null)
		{
			HUDManager.Instance.ToggleTutorialArrow(false);
		}
	}
	
	static string mUnloadPath = null;
	public void OnLoadComplete(string path, object gameObj, object param)
	{
		// Stored statically so DestroyDressingArea can unload this bundle later.
		mUnloadPath = path;
		
		GameObject go = new GameObject("Load Dress Area Helper");
		Unity3DSceneLoader loader = go.AddComponent<Unity3DSceneLoader>();
		
		loader.LoadSceneAdditive("Dress_your_pet", OnSceneLoaded);
	}
	
	public void InstantiateScene()
	{
		//Checks for dresssing area model  
		DownloadManager.LoadAsset("Dress_your_pet.unity3d", OnLoadComplete, typeof(GameObject));
	}
	
	private void OnSceneLoaded()
	{
		// A multiplayer quest that started during the download cancels the setup, and only loading
		// is cleared.
		if (QuestManager.Instance.isMultiplayerRunning)
		{
			mLoading = false;
			return;
		}
		
		// Disable main camera audio listener
		if (CameraController.Instance != null)
		{
			AudioListener lt = CameraController.Instance.gameObject.GetComponent<AudioListener>();
			if (lt != null)
				lt.enabled = false;
		}

		// Disable existing lights, so lights from dressing area can show
		mOldLights = UnityEngine.Object.FindObjectsOfType(typeof(Light)) as Light[];
		// Every light found just now is disabled and remembered, so DestroyDressingArea turns the
		// same ones back on.
		if (mOldLights != null)
		{
			foreach (Light l in mOldLights)
			{
				l.enabled = false;
			}
		}
		
		mDressingArea = GameObject.Find("DressAvatarView");
		if (mDressingArea == null)
		{
			Debugger.LogError("DressAvatarView gameobject cannot be found.");
			return;
		}

		mParticleSystems = mDressingArea.GetComponentsInChildren<ParticleRenderer>();
		if (mParticleSystems != null)
		{
			foreach (ParticleRenderer r in mParticleSystems)
			{
				// The particles stay inactive until RunParticleEffects turns them on.
				r.gameObject.active=false;
			}
		}
		
		// Inherit main camera's depth
		if ((mDressingArea.GetComponentInChildren<Camera>() != null)
			&& (CameraController.Instance != null)
			&& (CameraController.Instance.GetComponent<Camera>() != null))
		{
			Camera cam = mDressingArea.GetComponentInChildren<Camera>();
			if (cam != null)
			{
				GameObject portraitCamgo = GameObject.Find("Portrait Camera");
				if (portraitCamgo != null)
				{
					// One below the portrait camera's depth, so the portrait still draws over the
					// dressing view.
					cam.depth = portraitCamgo.GetComponent<Camera>().depth - 1;
				}
				
				CameraManager.Instance.RegisterCamera(CameraKey, cam);
				CameraManager.Instance.ActivateCamera(CameraKey);
				
				// Stored for CameraDefaultPos before any later camera movement.
				mCamDefaultPos = cam.transform.localPosition;
				
				// clip
				
				cam.nearClipPlane = 0.1f;
				cam.farClipPlane = 20f;
			}
		}
		
		Keyboard.Instance.AddOnKey(101, HandleFocus);
		Mouse.Instance.AddOnMove(101, OnMouseMove);
		
		// Move the current avatar to dressing area
		GameObject avatarObj = AvatarManager.Instance.GetCurrentAvatarAsset().avatarGameObj;
		if (avatarObj != null)
		{
			// The whole area moves to where the avatar stood, and then the avatar moves to the
			// mannequin spot inside it. The order matters because MannequinLocRef reads the
			// child's position after the area has moved.
			mDressingArea.transform.position = avatarObj.transform.position;
			avatarObj.transform.position = MannequinLocRef;
		}		

		// DressAvatarManager will handle enabling the appropriate avatar
		DressAvatarManager.Instance.Setup(OnDressAvatarManagerSetupComplete);

		PlayerController.ignoreInput = true;

		RuleEngineEventManager.Instance.PerformEvent <RuleEngineEventManager.UIElements>( RuleEngineEventManager.Actions.OpenUI, RuleEngineEventManager.UIElements.DressYourZing );

		DownloadManager.Instance.UnloadUnusedResources();
	}
	
	/// <summary>
	/// Both handlers return true for every event while they are registered under id 101.
	/// </summary>
	private bool HandleFocus(KeyCode key, bool isDown)
	{
		return true;
	}

	private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		return true;
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		
		foreach (TreeNode child in node.children)
		{
			if (child.TagIs("MannequinLocObj"))
			{
				// Name of the child that MannequinLocRef looks up.
				mMannequinLocObjName = child.AsString();
			}
			else if (child.TagIs("UILayout"))
			{
				// Layout asset loaded once DressAvatarManager setup completes.
				mMenuLayout = child.AsString();
			}
		}
	}
	
	public void TweenComplete( object param )
	{
		EventReceiver.UnregisterEvent(mTweenEndEvent);
	}
}

/*
 * Runs the intro loading screen, which survives scene loads, shows a loading layout with a
 * progress bar and an optional player avatar, and tears down the intro objects at the end. Setup
 * happens in OnEnable on the second enable. On the first load, the HUD layout is fetched first and
 * OnHudLoaded then chains to the loading layout; otherwise the loading layout is fetched directly.
 * OnLoadingUILoaded either assembles the avatar, whose AvatarLoaded callback sends
 * "TransitionSceneLoaded", or sends that notification itself. Update keeps a single enabled audio
 * listener every frame and stops the outro music once, and DoDestroy restores the gameplay camera,
 * HUD and post-load interfaces.
 */
using System;
using UnityEngine;

public class IntroLoadingScreen : AWLoadingScreen
{
	/// <summary>
	/// Set when setup starts, so later enables of this instance never repeat it.
	/// </summary>
	private bool loaded = false;
	/// <summary>
	/// Static, so the first instance to reach setup claims it and any later instance stops before
	/// registering listeners or cameras.
	/// </summary>
	private static IntroLoadingScreen mInstance = null;

	/// <summary>
	/// Becomes true once the outro music object is destroyed, after which Update stops searching
	/// audio sources.
	/// </summary>
	private bool mDeleted = false;
	/// <summary>
	/// Makes the first OnEnable a no-op; setup only runs from the second enable onward.
	/// </summary>
	private bool first = true;

    /// <summary>
    /// Overridden empty, so the base Awake logic does not run for this screen.
    /// </summary>
    protected override void Awake()
    {
    }

    private void OnEnable()
    {
        if (loaded == true)
            return;

		if (first == true)
		{
			first = false;
			return;
		}

        loaded = true;

        // A second instance still has loaded set to true above, so it never retries setup.
        if (mInstance != null)
        {
            return;
        }
        mInstance = this;

        isActive = true;

		NotificationService<BaseLoadScript>.AddListener("LoadingScreenEvent", HandleLoadComplete);
		// Keeps the loading screen alive while the destination scene loads.
		DontDestroyOnLoad(gameObject);

		Camera loadingScreenCam = gameObject.GetComponentInChildren<Camera>();
        if (loadingScreenCam != null)
		{
            CameraManager.Instance.RegisterCamera(CameraKey, loadingScreenCam);
	        CameraManager.Instance.ActivateCamera(CameraKey);
	     }
	     else
	     {
	     	Debug.LogError("Could not find camera in loading screen.");
	     }

		// Both branches end by loading the loading layout: here through OnHudLoaded after the HUD,
		// below directly.
		if (ClientManager.Instance.firstLoading)
		{
			if (Application.isWebPlayer)
			{
				OptionsLoader.Instance.GetOfflineResolutionInfo();
				ResolutionManager.Instance.SetResolution();
			}

			// Only the test zone clears firstLoading here; on other paths the flag is left as it
			// is.
			if (GameSettings.goTestZone)
				ClientManager.Instance.firstLoading = false;

			DownloadManager.LoadAsset("UI/Layouts/HUD_Layout.txt", OnHudLoaded, typeof(TreeNode), null, true);
	    }
		else
		{
			DownloadManager.LoadAsset("%LocalPath%/Assets/Resources/" + guiLayoutFile, OnLoadingUILoaded, typeof(TreeNode), null, true);
		}

	    UIManager.Instance.tooltipFunction = AWTooltipHandler;

		//need to refresh transparancy
		WindowManager.Instance.CloseOthers(string.Empty, "HUDIconGroup");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        CameraManager.Instance.UnregisterCamera("CameraController_Camera");
        //if the camera control is active, quick hack to fix the issue where camera control does not work for personal shop
        CameraController cameraController = FindObjectOfType(typeof(CameraController)) as CameraController;
        if (cameraController != null)
        {
            // Turning the controller off and on again makes its components run their disable and
            // enable handlers, which resets its state.
            cameraController.gameObject.SetActiveRecursively(false);
            cameraController.gameObject.SetActiveRecursively(true);
        }
    }

    protected override void Update()
    {
        base.Update();		
        //additional listener check for audio
        if (PlayerController.Instance != null && PlayerController.Instance.GetComponent<AudioListener>() == null)
            PlayerController.Instance.gameObject.AddComponent<AudioListener>();

        //extra fix for multiple audio listener if playercontroller is active
        int enabledCount = 0;
        // Counts enabled listeners only; disabled ones do not conflict.
        AudioListener[] audListeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
        if (audListeners != null)
        {
            foreach (AudioListener adt in audListeners)
            {
                if (adt.enabled)
                    enabledCount++;
            }
        }

        // Disables every enabled listener except those on the player object. For example, three
        // enabled listeners with one on the player leaves just the player's.
        if (enabledCount > 1 && PlayerController.Instance != null)
        {
            foreach (AudioListener adt in audListeners)
            {
                if (adt.enabled)
                {
                    if (adt.gameObject != PlayerController.Instance.gameObject)
                        adt.enabled = false;
                }
            }
        }

		// If the outro is found but not playing, mDeleted stays false, so the search runs again
		// next frame.
		if (mDeleted == false)
		{
			GameObject musicOutro = GameObject.Find("MusicOutro");
			if (musicOutro != null)
			{
				AudioSource[] audSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
				if (audSources != null)
				{
					foreach (AudioSource adt in audSources)
					{
						// The outro music is stopped only when the loading loop clip is present
						// somewhere in the scene.
						if (adt.clip != null && adt.clip.name == "BGM_amazing_world_load_screen_loop")
						{
							bool delete = false;
							if(musicOutro.GetComponent<AudioSource>().isPlaying)
							{
								mDeleted = true;
								delete = true;
								musicOutro.GetComponent<AudioSource>().Stop();
								musicOutro.GetComponent<AudioSource>().clip = null;
								Destroy(musicOutro);
							}

							// After the outro is destroyed, the remaining sources are not checked.
							if (delete)
								break;
						}              
					}
				}
			}
		}       
    }

    override protected void OnLoadingUILoaded(string path, object treeNode, object param)
    {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        // The progress bar widget comes from the layout that was just serialized, so this lookup
        // must follow SerializeFrom.
        loadBar = UIManager.Instance.root.FindWidget("IntroLoader") as UISubPicture;
        loadBar.SetFace(mLoadBarFace, true);
        
        // Clears pending downloads and frees unused assets and memory before an avatar is
        // assembled.
        AssetDownloadManager.assetToDownload.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // With an avatar, "TransitionSceneLoaded" waits until AvatarLoaded runs. If the player or
        // avatar is missing, this method logs an error and does not send the notification.
        if (useAvatar)
        {
            if (ClientManager.Instance.player != null && ClientManager.Instance.player.activePlayerAvatar != null)
            {
                AvatarAssembler asa = new AvatarAssembler(ClientManager.Instance.player.activePlayerAvatar, RaycastLayer.OffScreen);
                asa.LoadAvatar(AvatarLoaded);
            }
            else
           {
                Debugger.LogError("Missing player/avatar in this account");
           }
        }
        else
        {
	        NotificationService<MonoBehaviour>.Notify("TransitionSceneLoaded", this);
        }

        HUDManager.Instance.ShowLoadingScreenHUD();
        BIManager.Instance.SendGoogleAnalytics("/intro_travel_to_home");
    }

    override protected void DoDestroy()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs on
        // this object.
        Destroy(gameObject);

        if (AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>() != null)
        {
            AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>().WakeUp();
        }

        // Hands rendering back to the gameplay camera before removing the loading camera's key.
        CameraManager.Instance.ActivateCamera("CameraController_Camera");
        CameraManager.Instance.UnregisterCamera(CameraKey);


        // The layout widget and its skin are removed together.
        UIWidget w = UIManager.Instance.root.FindWidget("root uiwidget IntroLoading_Layout");
        if (w != null)
        {
            w.visible = false;
            w.DestroySelf();
            UIManager.Instance.RemoveSkin("UI/Skins/Loading_Texture.txt");
        }

        // The game object is read before DestroyIntroObjects runs, so it can be destroyed
        // afterwards.
        GameObject obj = IntroManager.Instance.gameObject;
        IntroManager.Instance.DestroyIntroObjects();
        
        Destroy(obj);
        
        HUDManager.Instance.HideLoadingScreenHUD();

        if (MiniGameManager.Instance.isMultiPlaying)
        {
            HUDManager.Instance.ToggleMultiPlayerHUD(true);
        }

        // not persisted accross zone so it might have been destroyed after movement                   
        if (USTutorialInterface.Instance != null && USTutorialInterface.autoDisplay)
        {
            HUDManager.Instance.BackgroundBlur(true);

            USTutorialInterface.Instance.owner.AddScript<USFadeIn>();
        }
        else if (USLoginAnnouncementInterface.Instance != null)
        {
            HUDManager.Instance.ToggleAnnouncementHUD(true);
            USLoginAnnouncementInterface.Instance.owner.visible = true;
            UIManager.Instance.GiveFocusTo(USLoginAnnouncementInterface.Instance.owner);

            // With no announcements to show, the interface is closed right after being opened.
            if (LoginAnnouncementManager.Instance.loginAnnouncements.Count <= 0)
                USLoginAnnouncementInterface.Instance.OnClose();
        }
        else if (mLoadScript.intro == false && USLoginAnnouncementInterface.firstTime == true)
        {
            Debugger.LogError("USLoginAnnouncementInterface.Instance is null, something is wrong!");
            USLoginAnnouncementInterface.firstTime = false;
        }

        if (USPopulateInventoryGrid.Instance != null)
        {
            USPopulateInventoryGrid.Instance.RepopulateGrid();            
        }
    }

    override protected void OnHudLoaded(string path, object treeNode, object param)
    {
        // A back frame stays below all other UI and holds the name, chat bubble and progress
        // layers that the managers are given.
        UIFrame gui = UIManager.Instance.root.AddWidget<UIFrame>(BackFrame);
        gui.eventHandling = (uint)UIWidget.EventHandling.Children;
        gui.AbsolutePosition = true;        
        gui.alwaysOnBottom = true;

        gui.BringToBack();

        UIFrame entityName = gui.AddWidget<UIFrame>("EntityNames");
        entityName.eventHandling = (uint)UIWidget.EventHandling.Children;
        entityName.AbsolutePosition = true;
        EntityName.entityNames = entityName;

        UIFrame npcName = gui.AddWidget<UIFrame>("npcNames");
        npcName.eventHandling = (uint)UIWidget.EventHandling.Children;
        npcName.AbsolutePosition = true;
        NPCName.entityNames = npcName;

        UIFrame chatBubblesName = gui.AddWidget<UIFrame>("ChatBubbles");
        chatBubblesName.eventHandling = (uint)UIWidget.EventHandling.Children;
        chatBubblesName.AddScript<USChatBubbleLayer>();
        chatBubblesName.AbsolutePosition = true;
        ChatManager.Instance.chatBubbleFrame = chatBubblesName;

        UIFrame progressMeter = gui.AddWidget<UIFrame>("ProgressMeter");
        progressMeter.eventHandling = (uint)UIWidget.EventHandling.Children;
        progressMeter.AbsolutePosition = true;
        // Sized to the screen as it is at creation; a later resolution change does not resize it
        // here.
        progressMeter.region.SetRect(0f, 0f, Screen.width, Screen.height);
        RewardSequenceAsyncManager.Instance.progressRoot = progressMeter;

        // The HUD layout is serialized after the back frame exists, so the frame stays beneath the
        // HUD.
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        DownloadManager.LoadAsset("%LocalPath%/Assets/Resources/" + guiLayoutFile, OnLoadingUILoaded, typeof(TreeNode), null, true);
    }

    override protected void AvatarLoaded(GameObject avatar, object param)
    {
        mAvatar = avatar;
        // Stops the avatar's default animation so only the loading animation set below plays.
        mAvatar.GetComponentInChildren<Animation>().Stop();
        mAvatar.name = "LoadingScreenAvatar";

        RimSpecAdjuster adjuster = mAvatar.AddComponent<RimSpecAdjuster>();
        // Components on the 0–255 scale are divided by 255; for example, 95/255 gives about 0.373.
        // Alpha is 0.
        adjuster.SetRimColor(new Color(95.0f / 255, 89.0f / 255, 135.0f / 255, 0.0f));

        if (avatarPlaceHolder == null)
        {
            Debugger.LogWarning("Place holder for player avatar is not specified.");
        }
        else
        {
            mAvatar.transform.parent = avatarPlaceHolder.transform;
            mAvatar.transform.localPosition = Vector3.zero;
            mAvatar.transform.localRotation = Quaternion.identity;

            if (avatarLoadingAnim != null)
            {
                // The Animation component may sit on a child object. The loading clip is added
                // there, played, and made the default clip.
                GameObject visibleAvatar = mAvatar.GetComponentInChildren<Animation>().gameObject;
                visibleAvatar.GetComponent<Animation>().AddClip(avatarLoadingAnim, avatarLoadingAnim.name);
                visibleAvatar.GetComponent<Animation>().Play(avatarLoadingAnim.name);
                visibleAvatar.GetComponent<Animation>().clip = visibleAvatar.GetComponent<Animation>()[avatarLoadingAnim.name].clip;
            }
        }
        // The avatar must survive the scene change together with the loading screen.
        DontDestroyOnLoad(mAvatar);

        NotificationService<MonoBehaviour>.Notify("TransitionSceneLoaded", this);

        // If attire is not known yet, dressing waits for the "CurrentOutfitRetrievedEvent"
        // notification.
        if (DressAvatarManager.Instance.CurrentAttire != null)
        {
            DressAvatarManager.Instance.DressAttire(mAvatar, DressAvatarManager.Instance.CurrentAttire.Clothes, false);
        }
        else
        {
            NotificationService<Outfit>.AddListener("CurrentOutfitRetrievedEvent", DressLoadingScreenAvatar);
        }

        GameObject opc = GameObject.Find("LocalPlayer");
        // Removed immediately rather than at frame end, with asset destruction allowed, before the
        // assembler cleanup runs.
        DestroyImmediate(opc, true);
        AvatarAssembler.Cleanup();
    }
}

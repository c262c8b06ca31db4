/*
 * Shows a persistent loading screen while a scene load script runs, draws a stepped progress bar,
 * and then hands control back to the player camera and HUD. Awake registers the screen's camera
 * and loads the UI layout; on a first load it builds the shared back frame from the HUD layout
 * before that. Begin must be called to start the load script's queue, and Update polls its
 * progress. The "LoadingScreenEvent" notification runs HandleLoadComplete, which sets up the
 * player and starts a three-Update countdown to DoDestroy. The "DestroyLoadingScreen" notification
 * tears the screen down through a separate, shorter path.
 */
using System;
using UnityEngine;

public class AWLoadingScreen : MonoBehaviour
{

    /// <summary>
    /// Key under which the screen's child camera is registered in Awake and unregistered in
    /// DoDestroy.
    /// </summary>
    public const string CameraKey = "Loading Screen Camera";
	/// <summary>
	/// Name of the root frame created in OnHudLoaded, which holds the name, chat bubble and
	/// progress frames.
	/// </summary>
	public const string BackFrame = "BackFrame";
    /// <summary>
    /// Set true in Awake and false in OnDestroy or DestroyLoadingScreen, so it reports whether a
    /// loading screen currently exists.
    /// </summary>
    public static bool isActive;
	/// <summary>
	/// name of the notification fired after loading screen done its works
	/// </summary>
	public static string loadingScreenFinishedEvent = "AwLoadingScreenFinished";
    // set false if no player avatar should be spawned inside the loading screen
    public bool useAvatar = true;
	/// <summary>
	/// Only its parent's transform is used, as the position and rotation for the loaded avatar.
	/// </summary>
	public GameObject avatarPlaceHolder;
	/// <summary>
	/// When set, this clip is added to the avatar, played, and made its default clip.
	/// </summary>
	public AnimationClip avatarLoadingAnim;
    /// <summary>
    /// Layout asset loaded after the HUD layout on a first load, or straight away otherwise.
    /// </summary>
    public string guiLayoutFile;
    /// <summary>
    /// Face name last applied to loadBar, used to skip redundant SetFace calls; Update changes it
    /// only once loadBar has been found.
    /// </summary>
    protected string mLoadBarFace;
    protected UISubPicture loadBar;
    protected BaseLoadScript mLoadScript;
    /// <summary>
    /// Highest percentage seen so far, so the bar never moves backwards even if the computed
    /// progress dips.
    /// </summary>
    protected int mPercentage;
    /// <summary>
    /// Update calls left before DoDestroy runs; zero means no countdown is active.
    /// </summary>
    protected int mWaitCount;
    /// <summary>
    /// When false, Begin unloads the current scene resource before the new load starts.
    /// </summary>
    private bool mIsAdditive;
    protected bool mUserAlternativeCamera;
    /// <summary>
    /// Avatar spawned for the loading screen; this class destroys it in OnDestroy or
    /// DestroyLoadingScreen.
    /// </summary>
    protected GameObject mAvatar;
    protected virtual void Awake()
    {
        isActive = true;
        // Each of these two listeners removes itself when it fires, so each handler runs at most
        // once per screen.
        NotificationService<BaseLoadScript>.AddListener("LoadingScreenEvent", this.HandleLoadComplete);
        NotificationService<bool>.AddListener("DestroyLoadingScreen", this.DestroyLoadingScreen);
        // The screen must survive the scene change it is covering.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        Camera camera = this.gameObject.GetComponentInChildren<Camera>();
        if (camera != null)
        {
            CameraManager.Instance.RegisterCamera(AWLoadingScreen.CameraKey, camera);
            CameraManager.Instance.ActivateCamera(AWLoadingScreen.CameraKey);
        }
        else
        {
            Debug.LogError("Could not find camera in loading screen.");
        }
        // A first load builds the HUD back frame first; OnHudLoaded then chains into loading the
        // loading-screen layout.
        if (ClientManager.Instance.firstLoading)
        {
            if (Application.isWebPlayer)
            {
                OptionsLoader.Instance.GetOfflineResolutionInfo();
                ResolutionManager.Instance.SetResolution();
            }
            DownloadManager.LoadAsset("UI/Layouts/HUD_Layout.txt", this.OnHudLoaded, typeof(TreeNode), null, true);
        }
        else
        {
            DownloadManager.LoadAsset(guiLayoutFile, this.OnLoadingUILoaded, typeof(TreeNode), null, true);
        }
        // Tooltips are drawn by AWTooltipHandler from here on.
        UIManager.Instance.tooltipFunction = this.AWTooltipHandler;

        WindowManager.Instance.CloseOthers(string.Empty, "HUDIconGroup");
    }

    protected virtual void Update()
    {
        if (this.mLoadScript != null)
        {
            // Download progress is split across the script's command count and added to the
            // script's own progress; for example, 40 / 4 + 30 gives 40.
            int percentage =
                (int) ((AssetDownloadManager.progress / (float) this.mLoadScript.commandsToComplete) +
                       this.mLoadScript.progress);
            // The value is capped at 100 because the two parts are summed and can go past 100.
            percentage = Math.Min(100, percentage);
            if (percentage > mPercentage)
            {
                mPercentage = percentage;
            }
            // Rounds to the nearest multiple of 5 to pick one of the bar's face images: 47 gives
            // 9.4, which becomes 9 and then 45, while 48 gives 9.6, which becomes 10 and then 50.
            // Integer percentages divided by 5 never land on .5, so rounding ties cannot occur.
            int step = Convert.ToInt32((Math.Round(mPercentage/5.0d))*5.0d);
            string faceName = "Icon Load_" + step;
            if (this.mLoadBarFace != faceName && loadBar != null)
            {
                if (step == 0)
                {
                    // Step 0 clears the face, so an empty bar shows nothing.
                    loadBar.SetFace(null, true);
                }
                else
                {
                    loadBar.SetFace(faceName, true);
                    // The bar's rect is resized to the new face's size, keeping its current left
                    // and top position.
                    loadBar.region.SetRect(loadBar.region.left.mAbsolute, loadBar.region.top.mAbsolute, loadBar.face.size.x, loadBar.face.size.y);
                }
                
                
                this.mLoadBarFace = faceName;
            }
        }
        // The countdown from HandleLoadComplete reaches zero on the third Update, which gives the
        // scene a few frames to settle before the screen is removed.
        if (mWaitCount > 0)
        {
            mWaitCount--;
            if (mWaitCount == 0)
            {
                this.DoDestroy();
            }
        }
    }

    /// <summary>
    /// Runs only on a first load; it builds the persistent back frame and its child frames and
    /// hands them to their managers.
    /// </summary>
    protected virtual void OnHudLoaded(string path, object treeNode, object param)
    {
        // Every frame gets eventHandling 0, and the back frame is kept behind all other UI.
        UIFrame frame = UIManager.Instance.root.AddWidget<UIFrame>(BackFrame);
        frame.eventHandling = 0u;
        frame.AbsolutePosition = true;
        frame.alwaysOnBottom = true;
        frame.BringToBack();

        UIFrame entityNamesFrame = frame.AddWidget<UIFrame>("EntityNames");
        entityNamesFrame.eventHandling = 0u;
        entityNamesFrame.AbsolutePosition = true;
        EntityName.entityNames = entityNamesFrame;

        UIFrame npcNamesFrame = frame.AddWidget<UIFrame>("npcNames");
        npcNamesFrame.eventHandling = 0u;
        npcNamesFrame.AbsolutePosition = true;
        NPCName.entityNames = npcNamesFrame;

        UIFrame chatBubblesFrame = frame.AddWidget<UIFrame>("ChatBubbles");
        chatBubblesFrame.eventHandling = 0u;
        chatBubblesFrame.AddScript<USChatBubbleLayer>();
        chatBubblesFrame.AbsolutePosition = true;
        ChatManager.Instance.chatBubbleFrame = chatBubblesFrame;

        UIFrame progressFrame = frame.AddWidget<UIFrame>("ProgressMeter");
        progressFrame.eventHandling = 0u;
        progressFrame.AbsolutePosition = true;
        // The progress frame covers the whole screen at the resolution current when it is created.
        progressFrame.region.SetRect(0f, 0f, Screen.width, Screen.height);
        RewardSequenceAsyncManager.Instance.progressRoot = progressFrame;

        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        // Loading the loading-screen layout here, not in Awake, keeps it after the HUD layout.
        DownloadManager.LoadAsset(guiLayoutFile, this.OnLoadingUILoaded, typeof(TreeNode), null, true);
    }

    protected virtual void OnLoadingUILoaded(string path, object treeNode, object param)
    {
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        // The "Loader" widget is looked up by name; the cast yields null if the widget is not a
        // UISubPicture.
        loadBar = UIManager.Instance.root.FindWidget("Loader") as UISubPicture;
        // Passes the last face recorded by Update, which stays null until loadBar has been found.
        loadBar.SetFace(mLoadBarFace, true);       
        if (useAvatar)
        {
            // load avatar
            if (ClientManager.Instance.player != null && ClientManager.Instance.player.activePlayerAvatar != null)
            {
                AvatarAssembler avatarAssembler = new AvatarAssembler(ClientManager.Instance.player.activePlayerAvatar, RaycastLayer.OffScreen);
                avatarAssembler.LoadAvatar(AvatarLoaded, false);
            }
            else
            {
                Debugger.LogError("Missing player/avatar in this account");
            }
        }
        else
        {
            // Without an avatar, "TransitionSceneLoaded" is sent at once; otherwise AvatarLoaded
            // sends it.
            NotificationService<MonoBehaviour>.Notify("TransitionSceneLoaded", this);
        }

        HUDManager.Instance.ShowLoadingScreenHUD();
    }

    protected virtual void OnDestroy()
    {
        NotificationService<bool>.RemoveListener("DestroyLoadingScreen", this.DestroyLoadingScreen);
        if (mAvatar != null)
        {
            Destroy(mAvatar);
            mAvatar = null;
        }
        isActive = false;
    }
    /// <summary>
    /// Must be called once after the screen exists; it frees the old scene and its assets, then
    /// starts the load script that Update polls.
    /// </summary>
    public void Begin(BaseLoadScript loadScript, bool isAdditive, bool userAlternativeCamera)
    {
        mIsAdditive = isAdditive;
        mUserAlternativeCamera = userAlternativeCamera;
        if (!mIsAdditive && DownloadManager.currentSceneId != null)
        {
            DownloadManager.Instance.UnloadResourceByID(DownloadManager.currentSceneId, true);
            DownloadManager.currentSceneId = null;
            DownloadManager.currentSceneIdForCache = null;
        }

        // Clearing pending downloads and unloading unused assets before the forced GC frees memory
        // ahead of the new scene.
        AssetDownloadManager.assetToDownload.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (MiniGameManager.Instance != null)
        {
            if (!MiniGameManager.Instance.isInMinigame)
            {
                // LOD is disabled during loading unless a minigame is running; HandleLoadComplete
                // turns it back on.
                LODScript.useLOD = false;
            }
        }
        mLoadScript = loadScript;
        mLoadScript.StartLoadQueue();
    }

    /// <summary>
    /// Callback from AvatarAssembler; param must be a boxed bool, or the cast throws.
    /// </summary>
    protected virtual void AvatarLoaded(GameObject avatar, object param)
    {
        mAvatar = avatar;

		
		bool placeAtAvatarPosition = (bool) param;
        // The avatar's own animation is stopped before it is styled and positioned for the loading
        // scene.
        mAvatar.GetComponentInChildren<Animation>().Stop();
        mAvatar.name = "LoadingScreenAvatar";
        RimSpecAdjuster rimSpecAdjuster = mAvatar.AddComponent<RimSpecAdjuster>();
        Color rimColor;
        rimColor.r = 0.373f;
        rimColor.g = 0.349f;
        rimColor.b = 0.529f;
        rimColor.a = 0.0f;
        rimSpecAdjuster.SetRimColor(rimColor);
        if (avatarPlaceHolder == null)
        {
            Debugger.LogWarning("Place holder for player avatar is not specified.");            
        }
        else
        {
			// The avatar takes the placeholder's parent transform, not the placeholder's own
			// transform.
			mAvatar.transform.position = avatarPlaceHolder.transform.parent.transform.position;
            mAvatar.transform.rotation = avatarPlaceHolder.transform.parent.transform.rotation;

            if(avatarLoadingAnim != null)
            {
				GameObject avatarRoot = mAvatar.GetComponentInChildren<Animation>().gameObject;
				avatarRoot.transform.localRotation = Quaternion.identity;
				avatarRoot.GetComponent<Animation>().AddClip(avatarLoadingAnim, avatarLoadingAnim.name);
				avatarRoot.GetComponent<Animation>().Play(avatarLoadingAnim.name);
				// Setting the default clip as well as playing it keeps the loading animation as
				// the clip the Animation component uses.
				avatarRoot.GetComponent<Animation>().clip = avatarRoot.GetComponent<Animation>()[avatarLoadingAnim.name].clip;
            }
        }

        // The avatar is not a child of this object, so it needs its own DontDestroyOnLoad to
        // survive the scene change.
        DontDestroyOnLoad(mAvatar);
        NotificationService<MonoBehaviour>.Notify("TransitionSceneLoaded", this);

        if (!placeAtAvatarPosition)
        {
            if (DressAvatarManager.Instance.CurrentAttire != null)
            {
                DressAvatarManager.Instance.DressAttire(mAvatar, DressAvatarManager.Instance.CurrentAttire.Clothes, false);
            }
            else
            {
                // If the outfit is not known yet, dressing waits for the outfit event and is
                // handled by DressLoadingScreenAvatar.
                NotificationService<Outfit>.AddListener("CurrentOutfitRetrievedEvent", DressLoadingScreenAvatar);
            }
        }
    }

    protected void DressLoadingScreenAvatar(Outfit currentAttire)
    {
        // The listener removes itself so the avatar is dressed at most once; the null checks cover
        // an avatar already destroyed.
        NotificationService<Outfit>.RemoveListener("CurrentOutfitRetrievedEvent", DressLoadingScreenAvatar);
        if (mAvatar != null && currentAttire != null)
            DressAvatarManager.Instance.DressAttire(mAvatar, currentAttire.Clothes, false);
    }

    /// <summary>
    /// Teardown triggered by notification: both listeners are removed, the avatar and this object
    /// are destroyed, and the zone and yard targets are cleared. Unlike DoDestroy, it does not
    /// restore the player camera or HUD.
    /// </summary>
    private void DestroyLoadingScreen(bool success)
    {
        NotificationService<bool>.RemoveListener("DestroyLoadingScreen", this.DestroyLoadingScreen);
        NotificationService<BaseLoadScript>.RemoveListener("LoadingScreenEvent", this.HandleLoadComplete);
        if (mAvatar != null)
        {
            Destroy(mAvatar);
            mAvatar = null;
        }
        Destroy(this.gameObject);        
        ZoneManager.Instance.currentTargetZoneId = null;
        ZoneManager.Instance.currentTargetYardId = null;
        AWLoadingScreen.isActive = false;
    }
    /// <summary>
    /// Normal end of loading, reached from Update's countdown; it restores the player camera,
    /// removes the loading layout and HUD, shows the tutorial or announcements, and then fires
    /// loadingScreenFinishedEvent.
    /// </summary>
    protected virtual void DoDestroy()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs.
        Destroy(this.gameObject);
        if (AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>() != null)
        {
            AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>().WakeUp();
        }
        // Control returns to the gameplay camera before the loading camera is unregistered.
        CameraManager.Instance.ActivateCamera("CameraController_Camera");

        CameraManager.Instance.UnregisterCamera(AWLoadingScreen.CameraKey);
        UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Loading_Layout");
        if (widget != null)
        {
            widget.visible = false;
            widget.DestroySelf();

            if (!ZoneManager.Instance.fromIntro)
            {
                // The loading skin is kept when arriving from the intro.
                UIManager.Instance.RemoveSkin("UI/Skins/Loading_Texture.txt");
            }
        }

        // show Hud again
        HUDManager.Instance.HideLoadingScreenHUD();

        if (MiniGameManager.Instance.isMultiPlaying)
        {
            HUDManager.Instance.ToggleMultiPlayerHUD(true);
        }
        // The tutorial takes priority over login announcements, and only one of these branches
        // runs.
        if ((USTutorialInterface.Instance != null) && USTutorialInterface.autoDisplay)
        {
            HUDManager.Instance.BackgroundBlur(true);
            USTutorialInterface.Instance.owner.AddScript<USFadeIn>();
        }
        else if (USLoginAnnouncementInterface.Instance != null)
        {
            HUDManager.Instance.ToggleAnnouncementHUD(true);
            USLoginAnnouncementInterface.Instance.owner.visible = true;
            UIManager.Instance.GiveFocusTo(USLoginAnnouncementInterface.Instance.owner);
            // With no announcements queued, the announcement window is closed as soon as it is
            // shown.
            if (LoginAnnouncementManager.Instance.loginAnnouncements.Count <= 0)
            {
                USLoginAnnouncementInterface.Instance.OnClose();
            }
        }
        else if (!mLoadScript.intro)
        {
            if (USLoginAnnouncementInterface.firstTime)
            {
                USLoginAnnouncementInterface.firstTime = false;
            }
        }

        if (USPopulateInventoryGrid.Instance != null)
        {
            USPopulateInventoryGrid.Instance.RepopulateGrid();
        }

		NotificationService<bool>.Notify(loadingScreenFinishedEvent, true);
        Debugger.LogComment("ZoneLoding Finished " + Time.time, Color.blue);
    }

    protected virtual void HandleLoadComplete(BaseLoadScript screen)
    {
        NotificationService<BaseLoadScript>.RemoveListener("LoadingScreenEvent", this.HandleLoadComplete);

        // A null screen counts as a request to reset the player camera.
        bool resetPlayerController = screen == null || screen.resetPlayerCamera;
        // The intro flag is read from the script given to Begin, not from the notification
        // argument.
        if (!mLoadScript.intro)
        {
            this.Instantiation(resetPlayerController);
        }

        LODScript.useLOD = true;
        PlayerController.ignoreInput = true;
        PlayerControllerCamera playerControllerCamera = null;
        if ((resetPlayerController))
        {
            GameObject cameraObject = GameObject.Find("PlayerCamera(Clone)");
            // If an alternative camera was requested, or no cloned player camera exists, the
            // scene's "Player Camera" is used and the clone's controller is disabled. Otherwise
            // the scene camera is deactivated so that only the clone stays active.
            if (mUserAlternativeCamera || cameraObject == null)
            {
                if (cameraObject != null)
                {
                    cameraObject.GetComponent<PlayerControllerCamera>().enabled = false;
                }
                cameraObject = GameObject.Find("Player Camera");
            }
            else
            {
                GameObject playerCamera = GameObject.Find("Player Camera");
                if (playerCamera != null)
                {
                    playerCamera.active = false;
                    playerCamera.GetComponent<PlayerControllerCamera>().enabled = false;
                }
            }
            if (cameraObject != null)
            {
                playerControllerCamera = cameraObject.GetComponent<PlayerControllerCamera>();
                if (playerControllerCamera != null)
                {
                    CameraController.Instance.Activate(playerControllerCamera);
                    playerControllerCamera.ResetCamera();
                }
            }
            else
            {
                Debug.LogWarning("Camera REALLY not found!");
            }
        }

        // The camera resets below run after the "TransitionComplete" listeners have run.
        NotificationService<object>.Notify("TransitionComplete", this);

        if(CameraController.Instance != null)
        {
            CameraController.Instance.ResetCamera();
        }

        if (resetPlayerController && playerControllerCamera != null)
        {
            playerControllerCamera.ResetCamera();
        }
        if (AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>() != null)
        {
            AvatarManager.Instance.activeAvatarObject.GetComponent<Rigidbody>().WakeUp();
        }
        // Starts the three-Update countdown in Update that leads to DoDestroy.
        mWaitCount = 3;
    }

    /// <summary>
    /// Prepares the active avatar and gameplay systems in the newly loaded scene; it is skipped for
    /// intro loads.
    /// </summary>
    protected void Instantiation(bool resetPlayerController)
    {
        if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play)
        {
            InventoryHiding.HideInventory();
        }

        if (ZoneManager.Instance.currentZone != null)
        {
            // The dock's default preference is true only when a zone is current.
            USUserToggleDock.SetDefaultUserPreference(true);
        }
        else
        {
            USUserToggleDock.SetDefaultUserPreference(false);
        }

        GameObject avatar = AvatarManager.Instance.activeAvatarObject;
        if (DressAvatarManager.Instance.CurrentAttire != null)
        {
            DressAvatarManager.Instance.DressAttire(avatar, DressAvatarManager.Instance.CurrentAttire.Clothes, true);
        }

        if (resetPlayerController)
        {
            // The player is unpaused only when the controller is being reset.
            PlayerController.isPaused = false;
        }
        // Registers a fall-off platform named "platform" with fixed position and size vectors.
        RespawnPlayer.Instance.AddFallOffPlatform(new Vector3(100, -10, 100), new Vector3(250, 1, 250), "platform", null);
        if (SpawnLocationManager.Instance != null)
        {
            SpawnLocationManager.Instance.DelayedSpawn(avatar);
        }
        else
        {
            Debug.LogWarning("SpawnLocationManager is missing.");
        }
        // Movement sync is allowed only after the spawn has been scheduled.
        SyncMoveNotifier.readyToSync = true;
        MissionController.Instance.Activate();
        SeasonalGamesManager.Instance.Activate();

        avatar.GetComponent<CharacterAnimations>().SwitchSet("3d");
    }

    /// <summary>
    /// Builds a tooltip into toolTipWidget sized to the widget's tooltip text; it returns false
    /// when there is nothing to show, and otherwise returns the result of aligning the tooltip.
    /// </summary>
    protected bool AWTooltipHandler(UIWidget toolTipWidget, UIWidget widget)
    {
        string text = (widget != null) ? widget.tooltip : string.Empty;

        if (UIManager.Instance.defaultFont == null)
        {
            Debug.LogWarning("AWLoadingScreen.AWTooltipHandler Warning! NO DEFAULT FONT");
            // Creating a placeholder font lets the size fallback below use defaultFont without a
            // null check.
            UIManager.Instance.defaultFont = new UIFont();
        }

        int border = 0;
        bool customTooltip = false;
        if (customTooltip)
        {
            return UIManager.Instance.CreateDefaultTooltip(text) && UIManager.Instance.AlignDefaultTooltip();
        }

        if (string.IsNullOrEmpty(text))
            return false;

        UIFont font;
        if (customTooltip)
            font = UIManager.Instance.defaultFont;
        else
        {
            font = UIManager.Instance.GetFont("FONT 12 Privaza AW Titling") ?? UIManager.Instance.defaultFont;
        }

        //Determine dimensions   
        int maxX = 0;
        // Each line is measured on its own; the tooltip width is the widest line and its height is
        // the line count times the font size.
        string[] splits = text.Split(new char[] { '\n' });
        foreach (string split in splits)
        {
            int fLength = font.GetSize(split, 0, int.MaxValue);
            // The update sets maxX to fLength, so widths of 30, 80 and 50 give 80.
            if (fLength > maxX)
                maxX += fLength - maxX;
        }

        // Text whose lines all measure zero width produces no tooltip.
        if (maxX == 0)
            return false;

        float fontSize = font.size > 0 ? (float)font.size : UIManager.Instance.defaultFont.size;

        int maxY = (splits.Length);

        UISkin skin = UIManager.Instance.defaultSkin;
        UIFace backgroundFace = (skin != null) ? skin.GetFace("Panel ToolTip", false) : null;

        if (backgroundFace == null)
        {
            UIHighlight highLightBackground = toolTipWidget.AddWidget<UIHighlight>("Tooltip Background");
            highLightBackground.color = Color.white;
            UIRegion backgroundRegion = highLightBackground.region;
            // Without a skin face, a white highlight extends 3 units past each edge of a tooltip
            // sized exactly to the text.
            backgroundRegion.SetLeft(0, -3);
            backgroundRegion.SetRight(1, 3);
            backgroundRegion.SetTop(0, -3);
            backgroundRegion.SetBottom(1, 3);

            UIRegion tooltipRegion = toolTipWidget.region;
            tooltipRegion.SetRight(0, maxX);
            tooltipRegion.SetBottom(0, fontSize * maxY);
        }
        else
        {
            UISubPicture backgroundImage = toolTipWidget.AddWidget<UISubPicture>("Tooltip Background");
            backgroundImage.skin = skin;
            backgroundImage.SetFace(backgroundFace.name, true);
            border = backgroundImage.face.border;
            // A negative face border is clamped to 0 so the size cannot shrink.
            if (border < 0)
            {
                border = 0;
            }
            UIRegion tooltipRegion = toolTipWidget.region;
            // Width is the text plus the border and 2 units of padding on each side; height adds
            // the border top and bottom. For example, maxX 80 with border 4 gives 92 wide, and 2
            // lines at size 12 give 32 high.
            tooltipRegion.SetRight(0, maxX + (border + 2) * 2);
            tooltipRegion.SetBottom(0, fontSize * maxY + border * 2);
        }

        UILabel toolTipLabel = toolTipWidget.AddWidget<UILabel>("Tooltip Label");
        toolTipLabel.layer = 1;
        toolTipLabel.horizontalPadding = border + 1;
        toolTipLabel.textColor = Color.black;
        toolTipLabel.font = font;
        toolTipLabel.text = text;
        // The region is updated first so the label's relativeRect has its laid-out size before it
        // is moved down 3 units.
        toolTipWidget.Update(toolTipWidget.region, true);

        // Adjust Text
        toolTipLabel.relativeRect = new Rect(0, 3, toolTipLabel.relativeRect.width, toolTipLabel.relativeRect.height);

        return UIManager.Instance.AlignDefaultTooltip();
    }
}

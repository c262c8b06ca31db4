/*
 * Base behaviour for microgames. Subclasses count hits and errors through the hitsEarned and
 * errorsEarned properties, which play sounds and player emotes. OnHit, OnMiss or OnSetHitOrMiss
 * turn those counts into check and X markers, and OnUpdate fades each marker's glow in and out.
 * Icons come from the current task's quest asset map without repeats, and SetBGM and RemoveBGM
 * swap the world music for the game's own looping clip. A game ends through CloseMG("good job"),
 * which plays the good-job layout and then notifies winMessage, or through CloseMG, which notifies
 * abortMessage; InitEffects or InitGoodJob loads that layout beforehand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class MicroGameBehaviour : MonoBehaviour {

    public string winMessage;
    public string loseMessage;
    /// <summary>
    /// Sent by both exit paths of DelayCloseMG.
    /// </summary>
    public string abortMessage = "AbortMG";

    public UIWidget microgameWidget;
    /// <summary>
    /// Becomes true in CloseMG(string) and is not cleared anywhere in this class.
    /// </summary>
    public bool isClosing
    {
        get
        {
            return mClosing;
        }
    }
    
    protected string mInstruction;

    /// <summary>
    /// One marker animation. Glow alpha is maxGlow * sin(age * PI), so with the lifeTime of 1 used
    /// here it peaks at 0.5 s, when the marker is revealed, and returns to zero at 1 s, when the
    /// entry is dropped.
    /// </summary>
    private class PointPenaltyGlowStruct {
        public UISubPicture glow;
        public UISubPicture marker;
        public float lifeTime;
        public float maxGlow;
        public float age;
    }

    private GameObject mBGM;
    protected string mAudioBGM = string.Empty;
    private MusicController mMusicController;

    /// <summary>
    /// A value of -1 means no good-job sequence is running. StartGoodJobSequence sets it to 0 and
    /// OnUpdate advances it until it reaches mGoodJobAnimEndTime.
    /// </summary>
    private float mGoodJobAnimElapsedTime = -1.0f;
    private float mGoodJobAnimEndTime = 0.0f;

    /// <summary>
    /// In DelayCloseMG, true plays the failure sound and takes the one-second delayed close, while
    /// false closes at once.
    /// </summary>
    protected bool mPlayerDisabled = true;
    public bool playerDisabled
    {
        get
        {
            return mPlayerDisabled;
        }
    }

    /// <summary>
    /// InitIconUrls fills both collections together. This list shrinks as random icons are drawn,
    /// while the dictionary keeps every icon for lookups by name.
    /// </summary>
    private List<GSFAsset> mAvailableIcons;
    private Dictionary<string, GSFAsset> mIconNameToUrl;

    private bool mClosing = false;

    //Number of hits earned by player.  This is equal to points scored normally.
    protected int mHitsEarned = 0; //0 to the number of hits required.  When this reaches the number of hits required, the minigame is a victory

    protected int mHitsRequired = 1; //i.e. how many checkmarks the player must achieve to win the minigame. 1 by default.

    //Max number of errors permitted.  
    protected int mErrorsAllowed = 0; //When this == the number of errors permitted, the minigame is defeat.

    //Number of errors earned by the player.  This is equal to penalties associated with the minigame.
    private int mErrorsEarned = 0;

    protected bool playStepAnimation = true;
    protected string hitAnimation = "cheer";
    protected string lastHitAnimation = "cheer";
    protected string missAnimation = "cry";

    /// <summary>
    /// Index in mTries where the miss slots begin: OnSetHitOrMiss fills hits from slot 0 and misses
    /// from slot 5.
    /// </summary>
    private int mWinSequecneOffset = 5;

    /// <summary>
    /// Glow animations in progress; OnHit and OnMiss add them and OnUpdate advances and removes
    /// them.
    /// </summary>
    private List<PointPenaltyGlowStruct> mGlowingMarkers = new List<PointPenaltyGlowStruct>();

    //Manages a set of checkmarks displayed onscreen.  Each point is represented by a checkmark, only until the player has won the minigame.  The number of checkmarks does not increase as points are accumulated, only the number of checkmarks required will be shown.  This may be transformed to a set of point containers.
    protected List<UIWidget> mPointImages = null;

    //analogous to the point images above, with an X mark and penalty instead of a check mark and a point.
    protected List<UIWidget> mPenaltyImages = null;

    //Track all explosions in minigame
    protected List<UIWidget> mExplodes = new List<UIWidget>();
    
    /// <summary>
    /// Slots used by OnSetHitOrMiss. Each slot is searched for "Check Mark", "X Mark", "Glowing"
    /// and "Blank" children.
    /// </summary>
    protected List<UIWidget> mTries = new List<UIWidget>();
    protected List<UIWidget> mGoodJobs = new List<UIWidget>();

    //These are for multiple Game_Layout in minigame
    protected List<GSFAsset> Layouts
    {
        // Returns null when there is no current player task, and also when the quest has no
        // "Game_Layout" entry, because TryGetValue then leaves the list null.
        get
        {
            if (TaskController.Instance.currentPlayerTask == null)
            {
                return null;
            }
            List<GSFAsset> iconAssets;
            TaskController.Instance.currentPlayerTask.quest.assetMap.TryGetValue("Game_Layout", out iconAssets);
            return iconAssets;
        }
    }

    //Used by quests to get a list of possible icons to choose from
    protected List<GSFAsset> Icons
    {
        get
        {
            if (TaskController.Instance.currentPlayerTask == null)
            {
                return null;
            }
            List<GSFAsset> iconAssets;
            TaskController.Instance.currentPlayerTask.quest.assetMap.TryGetValue("Icon", out iconAssets);
            return iconAssets;
        }
    }

    /// <summary>
    /// Copies Icons into both collections; Dictionary.Add throws if two icons share a resName. When
    /// Icons is null it returns false and leaves both collections empty but non-null, so later
    /// calls do not retry and just find nothing.
    /// </summary>
    private bool InitIconUrls()
    {
        mAvailableIcons = new List<GSFAsset>();
        mIconNameToUrl = new Dictionary<string, GSFAsset>();
        List<GSFAsset> icons = Icons;
        if (icons == null)
        {
            return false;
        }
        foreach (GSFAsset icon in icons)
        {
            mAvailableIcons.Add(icon);
            mIconNameToUrl.Add(icon.resName, icon);
        }
        return true;
    }

    /// <summary>
    /// Builds the collections on first use. Returns null for an unknown name or when no icons
    /// exist.
    /// </summary>
    protected GSFAsset GetIconUrl(string iconName)
    {
        if (mIconNameToUrl == null && !InitIconUrls())
        {
            return null;
        }
        GSFAsset assetURL;
        mIconNameToUrl.TryGetValue(iconName, out assetURL);
        return assetURL;
    }

    /// <summary>
    /// A default IconPair has a null icon, so IsEmpty is true. GetRandomIcon returns such a pair
    /// when nothing is left.
    /// </summary>
    public struct IconPair
    {
        private string mIconName;
        private GSFAsset mIcon;
        
        public IconPair(string name, GSFAsset asset)
        {
            mIcon = asset;
            mIconName = name;
        }
        
        public bool IsEmpty
        {
            get
            {
                return mIcon == null;
            }
        }

        public string IconName
        {
            get
            {
                return mIconName;
            }
        }

        public GSFAsset Icon
        {
            get
            {
                return mIcon;
            }
        }

        public void Set(string name, GSFAsset asset)
        {
            mIcon = asset;
            mIconName = name;
        }
    }

    /// <summary>
    /// Picks uniformly (the int Range excludes its upper bound) and removes the pick, so each icon
    /// is handed out once. This shares its pool with GetRandomIconUrl: with 3 icons, three calls
    /// across both methods give distinct icons, and a fourth call returns an empty pair.
    /// </summary>
    protected IconPair GetRandomIcon()
    {
        IconPair pair;
        pair = new IconPair();
        if (mIconNameToUrl == null && !InitIconUrls())
        {
            return pair;
        }
        if (mAvailableIcons.Count < 1)
        {
            return pair;
        }
        int index = UnityEngine.Random.Range(0, mAvailableIcons.Count);
        GSFAsset url = mAvailableIcons[index];
        mAvailableIcons.Remove(url);
        pair.Set(url.resName, url);
        return pair;
    }

    protected GSFAsset GetRandomIconUrl()
    {
        // Checking mAvailableIcons instead of the dictionary is equivalent, since InitIconUrls
        // creates both at once.
        if (mAvailableIcons == null && !InitIconUrls())
        {
            return null;
        }
        if (mAvailableIcons.Count < 1)
        {
            return null;
        }
        int index = UnityEngine.Random.Range(0, mAvailableIcons.Count);
        GSFAsset url = mAvailableIcons[index];
        mAvailableIcons.Remove(url);
        return url;
    }

    private int mDefaultIconUsed = 0;
    /// <summary>
    /// The counter is pre-incremented and capped: the first call gives "defaultIcon1.png", the
    /// seventh and every later call give "defaultIcon7.png".
    /// </summary>
    protected string GetDefaultIconUrl()
    {
        return "defaultIcon" + System.Math.Min(++mDefaultIconUsed, 7) + ".png";
    }

    public string hitAnimationName {
        get {
            return hitAnimation;
        }
    }

    public string lastHitAnimationName {
        get {
            return lastHitAnimation;
        }
    }

    public string missAnimationName {
        get {
            return missAnimation;
        }
    }

    /// <summary>
    /// Every assignment, including the ++ in OnHit and OnSetHitOrMiss, plays the chime and an emote
    /// when playStepAnimation is set. hitAnimation is used while the count is below mHitsRequired,
    /// lastHitAnimation once it reaches it.
    /// </summary>
    protected int hitsEarned {
        get {
            return mHitsEarned;
        }
        set {
            mHitsEarned = value;

            if (playStepAnimation) {
                SoundManager.Instance.Play("SFX_mini_games_swap_items_move_chimes", SoundManager.VolumeSource.Sounds);
                if (mHitsEarned < mHitsRequired) {

                    if (PlayerController.Instance != null) {
                        EmoteController emoteController = PlayerController.Instance.GetComponent<EmoteController>();
                        if(emoteController!=null) {
                            emoteController.DoEmote(hitAnimation);
                        } else {
                            Debugger.LogError("EmoteController not found");
                        }
                    }
                    
                } else {
                    if (PlayerController.Instance != null) {
                        EmoteController emoteController = PlayerController.Instance.GetComponent<EmoteController>();
                        if(emoteController!=null) {
                            emoteController.DoEmote(lastHitAnimation);
                        } else {
                            Debugger.LogError("EmoteController not found");
                        }
                    }

                    // Send nix after the last action is successful
                    if(mNixCalled) {
                        // Sends the same null-handler notification as DeInitializeNix, answering
                        // the one OnUpdate sent with OnNixAction.
                        NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
                        mNixCalled = false;
                    }
                }
            }
        }
    }

    protected int errorsEarned {
        get {
            return mErrorsEarned;
        }
        set {
            // Each assignment plays the failure sound and the miss emote when playStepAnimation is
            // set, whether the count rises or not.
            mErrorsEarned = value;
            if (playStepAnimation) {
                SoundManager.Instance.Play("SFX_mini_games_minor_failure", SoundManager.VolumeSource.Sounds);

                if (PlayerController.Instance != null) {
                    EmoteController emoteController = PlayerController.Instance.GetComponent<EmoteController>();
                    if(emoteController!=null) {
                        emoteController.DoEmote(missAnimation);
                    } else {
                        Debugger.LogError("EmoteController not found");
                    }
                }
            }
        }
    }

    void Start() {
        // Cached here; SetBGM and RemoveBGM skip the music controller when this stays null.
        mMusicController = SoundManager.Instance.GetActiveMusicController();
        if (mMusicController == null) {
            Debugger.LogError("MusicController not found, mMusicController = null");
        }
    }

    /// <summary>
    /// Stores the given list itself and hides the marks on each marker. A null argument keeps the
    /// previous list.
    /// </summary>
    protected void SetPointImages(List<UIWidget> pointWidgets)
    {
        if (pointWidgets == null)
        {
            return;
        }
        mPointImages = pointWidgets;
        foreach (UIWidget marker in mPointImages)
        {
            InitPointPenaltyMarker(marker);
        }
    }

    /// <summary>
    /// Creates the list on first use, so markers can be added one by one without calling
    /// SetPointImages.
    /// </summary>
    protected void AddPointImage(UIWidget pointWidget)
    {
        if (pointWidget == null)
        {
            return;
        }
        if (mPointImages == null)
        {
            mPointImages = new List<UIWidget>();
        }
        mPointImages.Add(pointWidget);
        InitPointPenaltyMarker(pointWidget);
    }

    protected void SetPenaltyImages(List<UIWidget> penaltyWidgets)
    {
        if (penaltyWidgets == null)
        {
            return;
        }
        mPenaltyImages = penaltyWidgets;
        foreach (UIWidget marker in mPenaltyImages)
        {
            InitPointPenaltyMarker(marker);
        }
    }

    protected void AddPenaltyImage(UIWidget penaltyWidget)
    {
        if (penaltyWidget == null)
        {
            return;
        }
        if (mPenaltyImages == null)
        {
            mPenaltyImages = new List<UIWidget>();
        }
        mPenaltyImages.Add(penaltyWidget);
        InitPointPenaltyMarker(penaltyWidget);
    }

    /// <summary>
    /// Hides all three marks so the marker starts blank. OnHit and OnMiss later reveal them through
    /// the glow animation. Errors are logged with this GameObject's name.
    /// </summary>
    protected void InitPointPenaltyMarker(UIWidget marker)
    {
        UISubPicture checkMark = marker.FindWidget("Check Mark") as UISubPicture;
        if(checkMark != null) {
            checkMark.visible = false;
        } else {
            Debug.LogError(name + "/Check Mark is not found");
        }
        UISubPicture xMark = marker.FindWidget("X Mark") as UISubPicture;
        if(xMark != null) {
            xMark.visible = false;
        } else {
            Debug.LogError(name + "/X Mark is not found");
        }
        UISubPicture xGlow = marker.FindWidget("Glowing") as UISubPicture;
        if(xGlow != null) {
            xGlow.visible = false;
        } else {
            Debug.LogError(name + "/Glowing is not found");
        }
    }

    void Update() {
        OnUpdate();
    }

    /// <summary>
    /// True from OnUpdate's "ReadyForNix" request until the winning hit answers it.
    /// </summary>
    protected bool mNixCalled = false;

    /// <summary>
    /// Update only forwards here, so an override that skips base.OnUpdate also stops the glows, the
    /// Nix request and the good-job close.
    /// </summary>
    virtual protected void OnUpdate() {
        // Requests at most once while the request is outstanding, only before the game is won, and
        // only when a subclass reports readiness.
        if(mNixCalled == false && mHitsEarned < mHitsRequired && isReadyForNix()) {
            NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", OnNixAction);
            mNixCalled = true;
        }

        // Finished entries are collected and removed afterwards, because removing from a List
        // inside its foreach throws.
        List<PointPenaltyGlowStruct> markersToRemove = new List<PointPenaltyGlowStruct>();

        foreach (PointPenaltyGlowStruct glowingMarker in mGlowingMarkers) {
            if (glowingMarker.glow == null) {
                UnityEngine.Debug.LogError("Missing glow widget");
                continue;
            }
            glowingMarker.age += Time.deltaTime;
            // With maxGlow 0.7: at age 0.25 the alpha is 0.7 * sin(PI/4) ≈ 0.49, and at age 0.5 it
            // is 0.7.
            glowingMarker.glow.alpha = glowingMarker.maxGlow * Mathf.Sin(glowingMarker.age * Mathf.PI);
            if (glowingMarker.age >= glowingMarker.lifeTime / 2.0f) {
            
                //double check to make sure all the check marks are showing all the time.
                glowingMarker.marker.visible = true;
            }
            if (glowingMarker.age >= glowingMarker.lifeTime) {
                glowingMarker.glow = null;
                glowingMarker.marker = null;
                markersToRemove.Add(glowingMarker);
            }
        }

        foreach (PointPenaltyGlowStruct removed in markersToRemove) {
            mGlowingMarkers.Remove(removed);
        }

        if (mGoodJobAnimElapsedTime >= 0.0f)  {
            mGoodJobAnimElapsedTime += Time.deltaTime;
            // Both conditions must hold. While another HUD menu is open, the elapsed time keeps
            // growing and the check repeats each frame.
            if (mGoodJobAnimElapsedTime >= mGoodJobAnimEndTime && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Microgame) {
                mGoodJobAnimEndTime = 0.0f;
                mGoodJobAnimElapsedTime = -1.0f;

                if (microgameWidget != null) {
                    // The layout fades over one second and then runs CleanUpUI. The rest of the
                    // close runs in this frame: win notification, music restore, CleanUp, then
                    // destroy.
                    USFadeOutAndDestroy fade = microgameWidget.AddScript<USFadeOutAndDestroy>();
                    fade.onFadingDone = CleanUpUI;
                    fade.duration = 1.0f;
                }

                NotificationService<string>.Notify(winMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
                RemoveBGM();
                CleanUp();
                Destroy(gameObject);
            }
        }
    }

    virtual public void CloseMG() {
        // Started by name, so the coroutine runs on this component and ends with it.
        StartCoroutine("DelayCloseMG");
    }

    IEnumerator DelayCloseMG() {
        CleanUp();
        if (mPlayerDisabled) {
            // The failure sound plays only when the player is disabled, in either close path.
            SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_complete_failure"), SoundManager.VolumeSource.Sounds, false);
        }

        // If server doesn't know about the minigame, we want to close it right away.
        if (ClientManager.Instance.player == null || TaskController.Instance.IsCleanUp || !mPlayerDisabled || QuestManager.Instance.isMultiplayerRunning) {
            NotificationService<string>.Notify(abortMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
            if (microgameWidget != null) {
                microgameWidget.DestroySelf();
            }
            CleanUpUI();
            // Destroy takes effect at the end of the frame and stops this component's coroutines,
            // so the delayed block below runs only when none of the conditions above hold.
            Destroy(gameObject);
        }

        yield return new WaitForSeconds(1.0f);

        NotificationService<string>.Notify(abortMessage, null, NotificationMode.DONT_REQUIRE_LISTENER);
        if (microgameWidget != null) {
            microgameWidget.DestroySelf();
        }
        CleanUpUI();
        Destroy(gameObject);
    }

    /// <summary>
    /// Scales the picture's absolute rect about its centre. For example, left 0 and right 100 with
    /// ratio 0.5 gives centre 50, offsets ±25, and a result of 25 to 75.
    /// </summary>
    void ScaleSubpicture(UISubPicture picture, float ratio) {
        if (picture == null) {
            return;
        }

        UIRegion region = picture.region;
        
        Vector2 topLeft = new Vector2(region.left.mAbsolute, region.top.mAbsolute);
        Vector2 bottomRight = new Vector2(region.right.mAbsolute, region.bottom.mAbsolute);

        Vector2 center = (topLeft + bottomRight) * 0.5f;
        topLeft -= center;
        bottomRight -= center;
        topLeft *= ratio;
        bottomRight *= ratio;
        topLeft += center;
        bottomRight += center;
        
        picture.region.SetRect(new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y));
        picture.SetDirty();
    }

    /// <summary>
    /// Only the exact string "good job" wins; any other string, including null, aborts. Either way
    /// isClosing becomes true first.
    /// </summary>
    virtual public void CloseMG(string mess) {
        mClosing = true;

        if (mess == "good job") {
            StartGoodJobSequence();
        } else {
            CloseMG();
        }
    }
    
    public static string quitMessage = "QuitMG"; //you can listen to this one in the quest when the player hits the button in the upper right hand corner to close the game.
    

    /// <summary>
    /// Mutes the world music under the MiniGame source and the NPC music, then plays mAudioBGM. The
    /// holder object is always created, so RemoveBGM has something to destroy.
    /// </summary>
    internal void SetBGM() {
        mBGM = new GameObject("MicroGameBGM");

        if (mMusicController != null) {
            mMusicController.MuteBGM(true, false, MusicController.BGMControlSource.MiniGame);
        }

        LDScriptManager.Instance.MuteNPCBGMAudioSource(true);

        // Strips the file extension. If there is no dot, the name is kept as it is.
        string location = "";
        // For example, "theme.ogg" becomes "theme" and "a.b.ogg" becomes "a.b", since only the
        // last dot counts.
        int lastDotIndex = mAudioBGM.LastIndexOf(".");
        if (lastDotIndex < 0) {
            location = mAudioBGM;
        } else {
            location = mAudioBGM.Substring(0, lastDotIndex);
        }
        mAudioBGM = location;
        this.SetBGMClip(SoundManager.Instance.GetClip(mAudioBGM));
    }
    
    /// <summary>
    /// World music is unmuted only when the NPC music source is absent or silent; otherwise the NPC
    /// music, unmuted just before, keeps playing alone.
    /// </summary>
    internal void RemoveBGM() {
        if (null != mBGM)
            Destroy(mBGM);

        LDScriptManager.Instance.MuteNPCBGMAudioSource(false);
        AudioSource audioSource = LDScriptManager.Instance.GetNPCBGMAudioSource();
        if ((audioSource == null || !audioSource.isPlaying) && mMusicController != null) {
            mMusicController.MuteBGM(false, false, MusicController.BGMControlSource.MiniGame);
        }
    }
    
    /// <summary>
    /// A null clip leaves the holder silent. Otherwise the clip plays as a 2D source (spatialBlend
    /// 0), looped, at the current music volume.
    /// </summary>
    void SetBGMClip(AudioClip clip) {
        if (clip == null) {
            return;
        }
        var music = mBGM.AddComponent<AudioSource>();
        if (music != null) {
            music.clip = clip;
            music.playOnAwake = true;
            music.loop = true;
            music.priority = 128;

            music.volume = SoundManager.Instance.musicVolume;
            music.pitch = 1.0f;
            music.dopplerLevel = 0f;
            music.spatialBlend = 0;
            music.Play();
        } else {
            Debugger.LogError("MicroGameBehaviour.SetBGMClip.microGameBGM = null");
        }
    }

    // Hides the unused win/lose effects and collects the glow widgets
    protected void InitEffects() {
        // A single required hit hides "Checkmark", and zero allowed errors hides "Cross".
        // microgameWidget must already be set.
        if (mHitsRequired <= 1) {
            UIWidget checkMarkWidget = microgameWidget.FindWidget("Checkmark");
            if (checkMarkWidget != null) {
                checkMarkWidget.visible = false;
            }
        }

        if (mErrorsAllowed == 0) {
            UIWidget crossWidget = microgameWidget.FindWidget("Cross");
            if (crossWidget != null) {
                crossWidget.visible = false;
            }
        }

        UIWidget panelGlow119 = microgameWidget.FindWidget("PanelGlow 119");
        if (panelGlow119 != null) {
            UIWidget glow = null;
            int i = 1;
            // The post-increment looks up "Glowing1", "Glowing2" and so on, stopping at the first
            // missing name. With Glowing1 to 3 and Glowing5 present, only three are collected.
            while ((glow = panelGlow119.FindWidget("Glowing" + i++, true)) != null) {
                glow.visible = false;
                
                mExplodes.Add(glow);
            }
        }

        InitGoodJob();
    }

    /// <summary>
    /// Loads the layout asynchronously, and only when it is not already in the UI tree.
    /// GoodJobLayoutLoaded places it once it arrives.
    /// </summary>
    protected void InitGoodJob()
    {
        // Don't load the layout if it's already in memory
        UIFrame goodJobLayout = UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout") as UIFrame;
        if (goodJobLayout == null)
        {
            DownloadManager.LoadAsset("UI/Layouts/Task/GoodJob/GoodJob_Layout.txt", GoodJobLayoutLoaded, typeof(TreeNode), null, true);
        }
    }

    /// <summary>
    /// After a random 0.02 to 0.1 s delay, one random explosion glows, and the coroutine restarts
    /// itself until glowIndex reaches twice the explosion count. With 4 explosions that is 8 glows,
    /// possibly repeating the same one. With none it runs once.
    /// </summary>
    IEnumerator WinSequenceGlow() {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.1f));

        if (mExplodes.Count > 0) {
            int i = UnityEngine.Random.Range(0, mExplodes.Count);

            mExplodes[i].AddScript<USGlowAnimationSequencePicture>();
        }

        glowIndex++;
        if (glowIndex < mExplodes.Count * 2) {
            StartCoroutine("WinSequenceGlow");
        }
    }

    virtual protected void CleanUp() {
    }

    /// <summary>
    /// The skin is removed only outside the web player; overrides that skip base keep it loaded.
    /// </summary>
    virtual protected void CleanUpUI()
    {
        if (!Application.isWebPlayer)
        {
            UIManager.Instance.RemoveSkin("UI/Skins/Task/GoodJob/GoodJob_Texture.txt");
        }
    }
    
    private int glowIndex;

    private UIScaleAnimationPicture goodJobPicture;

    /// <summary>
    /// The wait time becomes the longest maxEndTime among the animated children. If the layout is
    /// missing it stays 0, and OnUpdate finishes on the first frame the HUD is in the Microgame
    /// menu.
    /// </summary>
    virtual public void StartGoodJobSequence() {
        mGoodJobAnimElapsedTime = 0.0f;
        mGoodJobAnimEndTime = 0.0f;
        UIWidget goodJobWidget = UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout");
        if (goodJobWidget != null) {
            // play animations for Good Job text and background
            foreach (UIWidget widget in goodJobWidget.children) {
                USAnimateSubpicture animate = widget as USAnimateSubpicture;
                if (animate != null) {
                    animate.Activate();
                    mGoodJobAnimEndTime = Mathf.Max(mGoodJobAnimEndTime, animate.maxEndTime);
                }
            }
        } else {
            Debugger.LogError("root uiwidget GoodJob_Layout is not found.");
        }

        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_ending_sequence"), SoundManager.VolumeSource.Sounds, false);

        StartCoroutine("WinSequenceGlow");
    }

    /// <summary>
    /// Increments the matching counter through its property, which plays the sound and emote, then
    /// marks the first free slot in this hit's range. Returns false when no free slot remains.
    /// </summary>
    protected bool OnSetHitOrMiss(bool hit) {
        UIWidget checkMark = null;
        UIWidget xMark = null;
        UIWidget xGlow = null;
        UIWidget blank = null;

        int i = 0;
        if(!hit) {
            i += mWinSequecneOffset;
            ++errorsEarned;
        } else {
            ++hitsEarned;
        }
        for (; i < mTries.Count; ++i) {
            checkMark = mTries[i].FindWidget("Check Mark", true);
            xMark = mTries[i].FindWidget("X Mark", true);
            xGlow = mTries[i].FindWidget("Glowing", true);
            blank = mTries[i].FindWidget("Blank", true);
            // A slot counts as used once either mark shows, so hits that pass slot 4 go on into
            // the miss slots.
            if (checkMark.visible || xMark.visible) {
                continue;
            }
            checkMark.visible = hit;
            xMark.visible = !hit;
            xGlow.AddScript<USGlowAnimationSequencePicture>();
            xGlow.visible = true;

            blank.visible = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the hit first, then glows the point image at that 1-based position if one exists.
    /// With 3 images, a fourth hit is still counted but gets no glow. The check mark itself appears
    /// halfway through the glow, in OnUpdate.
    /// </summary>
    virtual protected bool OnHit() {
        int pointWidgetCount = mPointImages.Count;
        if (pointWidgetCount >= ++hitsEarned) {
            UIWidget pointWidget = mPointImages[hitsEarned - 1];
            
            UISubPicture checkMark = pointWidget.FindWidget("Check Mark") as UISubPicture;
            if(checkMark == null) {
                Debugger.LogError("checkMark = null");
            }
            
            UISubPicture xGlow = pointWidget.FindWidget("Glowing") as UISubPicture;
            if(xGlow == null) {
                Debugger.LogError("xGlow = null");
            }

            PointPenaltyGlowStruct glowingCheckMark = new PointPenaltyGlowStruct();
            glowingCheckMark.age = 0.0f;
            glowingCheckMark.glow = xGlow;
            glowingCheckMark.marker = checkMark;
            glowingCheckMark.lifeTime = 1.0f;
            glowingCheckMark.maxGlow = 0.7f;
            mGlowingMarkers.Add(glowingCheckMark);
        }

        // With the default mHitsRequired of 1, the first hit returns true.
        if (mHitsEarned >= mHitsRequired) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Works like OnHit for penalty images. With the default mErrorsAllowed of 0, the first miss
    /// already returns true.
    /// </summary>
    virtual protected bool OnMiss() {
        int penaltyWidgetCount = mPenaltyImages.Count;
        if (penaltyWidgetCount >= ++errorsEarned) {
            UIWidget penaltyWidget = mPenaltyImages[errorsEarned - 1];

            UISubPicture xMark = penaltyWidget.FindWidget("X Mark") as UISubPicture;
            if(xMark == null) {
                Debugger.LogError("xMark = null");
            }

            UISubPicture xGlow = penaltyWidget.FindWidget("Glowing") as UISubPicture;
            if(xGlow == null) {
                Debugger.LogError("xGlow = null");
            }

            PointPenaltyGlowStruct glowingXMark = new PointPenaltyGlowStruct();
            glowingXMark.age = 0.0f;
            glowingXMark.glow = xGlow;
            glowingXMark.marker = xMark;
            glowingXMark.lifeTime = 1.0f;
            glowingXMark.maxGlow = 0.7f;
            mGlowingMarkers.Add(glowingXMark);
        }
        if (mErrorsAllowed <= errorsEarned) {
            return true;
        }
        return false;
    }

    //Moves a widget to the left edge of its parent so the draggable sticks to the edge of the screen after the player drags it off screen.
    protected void MoveWidget(UIWidget widget) {
        if (widget != null) {
            widget.region.SetLeft(0f, 100f);
        }
    }

    public void PlayAnimation(string animationName) {
        EmoteController emoteController = PlayerController.Instance.GetComponent<EmoteController>();
        if (emoteController != null) {
            emoteController.DoEmote(animationName);
        } else {
            Debugger.LogError("EmoteController not found");
        }
    }

    /// <summary>
    /// Centres each child horizontally inside the boundary. With a boundary 1000 wide and a child
    /// 400 wide, the padding is 300, so the child spans 300 to 700.
    /// </summary>
    public void GoodJobLayoutLoaded(string path, System.Object treeNode, System.Object windowType)
    {
        UIWidget uiBoundaryWidget = UIManager.Instance.root.FindWidget("Microgame UI Boundary");
        if (uiBoundaryWidget == null)
        {
            Debugger.LogError("Microgame UI Boundary cannot be found.");
            return;
        }
        uiBoundaryWidget.SerializeFrom(treeNode as TreeNode);

        UIFrame goodJobLayout = UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout") as UIFrame;

        foreach (UIWidget widget in goodJobLayout.children)
        {
            // Adjust GoodJob assets to center and fit within the game area
            float width = widget.region.right.mAbsolute - widget.region.left.mAbsolute;
            float padding = (uiBoundaryWidget.region.right.mAbsolute - uiBoundaryWidget.region.left.mAbsolute - width) / 2f;
            widget.region.SetLeft(0f, padding);
            widget.region.SetRight(0f, padding + width);
        }
        goodJobLayout.BringToFront();
    }

	//Changes instruction text.
	protected void ChangeInstructionText() 
	{
        if (mInstruction == null)
        {
            return;
        }

        if (microgameWidget == null) {
            Debugger.LogError("MicroGameBehaviour.microgameWidget(null) not foound");
            return;
        }

        // Without an "Instruction" text area nothing changes.
        UITextArea instructions = microgameWidget.FindWidget("Instruction") as UITextArea;
        if (instructions != null) {
            instructions.text = mInstruction;
        }
    }

    /// <summary>
    /// Called back through the "ReadyForNix" notification sent in OnUpdate; empty by default.
    /// </summary>
    virtual protected void OnNixAction() {
    }

    /// <summary>
    /// The default false means OnUpdate never sends a Nix request unless a subclass overrides this.
    /// </summary>
    virtual protected bool isReadyForNix() {
        return false;
    }

    public void DeInitializeNix() {
        NotificationService<NixRandomizer.NixActionHandler>.Notify("ReadyForNix", null);
    }

    //Adjust the total widget to be centered and fit
    //Useful when you can not control the image ratio from Artist
    protected void AdjustToCenter()
    {
        if (microgameWidget == null)
        {
            return;
        }
        // The children are copied first, because reparenting during the foreach would change the
        // collection being enumerated.
        List<UIWidget> children = new List<UIWidget>();
        foreach (UIWidget widget in microgameWidget.children)
        {
            children.Add(widget);
        }

        // The wrapper is 1000 by 564 units, centred on the microgame widget's midpoint.
        UIWidget containerWidget = microgameWidget.AddWidget<UIWidget>("Microgame Wrapper");
        containerWidget.region.SetLeft(0.5f, -500f);
        containerWidget.region.SetRight(0.5f, 500f);
        containerWidget.region.SetTop(0.5f, -282f);
        containerWidget.region.SetBottom(0.5f, 282f);
        containerWidget.eventHandling = 1;

        foreach (UIWidget widget in children)
        {
            widget.parent = containerWidget;
        }
    }
}

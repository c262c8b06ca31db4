/*
 * Runs a single mini-game session from start to exit, driven by task status notifications and by
 * string stages broadcast on "MiniGameLogicTransition". Load registers the listeners. An accepted
 * task, or a stand-alone start, polls each frame until the HUD shows the mini-game menu and then
 * queues a fade and an additive scene load. An active task broadcasts the start stages, which save
 * the player's position, freeze the surrounding zone and move the audio listener. A completed,
 * failed, quitted or go-to-NPC status runs EndGame and then ExitGame, which restores the player,
 * zone, audio and listeners. The shared singleton is the only instance, and mMiniGameObject marks
 * whether a game is currently built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class MiniGameManager
{
    // CMS names
    public const string MINIGAME_CAMERA = "_MiniGameCamera";
    /// <summary>
    /// Name looked up with GameObject.Find to locate the root of the loaded mini-game scene; Create
    /// caches the result in mMiniGameObject.
    /// </summary>
    public const string MINIGAME_GAMEOBJECT = "_MiniGame";
    public const string PLACEHOLDER_FOR_MINIGAME = "PlaceholderForMinigame(Clone)";
    /// <summary>
    /// Asset name that SetMiniGameAsset ignores, so it is never counted or loaded as an extra
    /// asset.
    /// </summary>
    private const string EXCEPTION_ASSET = "PlaceholderForMinigame";

    public delegate void Callback();
    public delegate void CompleteBuildingTask();
    public delegate void CompleteSubTask();

    private MiniGameManager()
    {
        mMiniGameObject = null;
    }

    /// <summary>
    /// The constructor is private, so every caller shares this one instance and all of its session
    /// state.
    /// </summary>
    public static readonly MiniGameManager Instance = new MiniGameManager();
	
    /// <summary>
    /// Player position captured in PreMiniGameStart. ExitGame moves the player back to it and then
    /// sets it to zero, and PostSceneLoad treats any non-zero value as a game in progress.
    /// </summary>
    public Vector3 savedPosition = Vector3.zero;
    /// <summary>
    /// Second copy of the entry position. Unlike savedPosition it is not cleared on exit, so
    /// MiniGameEnd can still compare against it after ExitGame has zeroed savedPosition.
    /// </summary>
    public Vector3 prevSavedPosition = Vector3.zero;

    private BaseMiniGame mBaseMiniGameState = null;
    private MiniGameBehaviour mMiniGameBehaviour = null;
    /// <summary>
    /// GameObject whose AudioListener StartGame removed. ExitGame adds a listener back to it if it
    /// has none at that point.
    /// </summary>
    private GameObject disabledAudiolistener = null;
    private int mCurrentPlays = 0;
    /// <summary>
    /// Count of extra asset bundles still to load. SetMiniGameAsset raises it for each new name,
    /// and every OnPrefabLoaded call lowers it until the game can be entered.
    /// </summary>
    private int mExtraAssetCnt = 0;
    /// <summary>
    /// Arguments held back from Enter while extra assets load, then passed to EnterGame once the
    /// count reaches zero.
    /// </summary>
    private object[] mEnterObjs;
    private bool mTaskIsMission = false;
    /// <summary>
    /// Set when the game ends by quitting. Together with isMission it makes ResetAll switch back to
    /// the world camera, and ResetAll clears both flags.
    /// </summary>
    private bool mQuitted = false;
    private bool mIsInMinigame = false;

    public bool isInMinigame
    {
        get { return mIsInMinigame; }
        set { mIsInMinigame = value; }
    }

    /// <summary>
    /// Status of the most recent task notification. showMissions reads it, so it decides whether
    /// the mission list appears in the mini-game HUD.
    /// </summary>
    private Task.StatusType mLastTaskStatus = Task.StatusType.Quitted;
    private NixRandomizer mNixRandomizer = new NixRandomizer();
    /// <summary>
    /// Emitters switched off by DisableZone(true), kept so that DisableZone(false) can turn exactly
    /// these back on.
    /// </summary>
    private List<ParticleEmitter> disabledEmitters = new List<ParticleEmitter>();

    
	/// <summary>
	/// Set for Completed or GoToNpc task endings. ExitGame reports it to the server, and ResetAll
	/// uses it to choose the camera.
	/// </summary>
	public bool isMission = false;
    public bool isStandAlone = false;
    public bool isMultiPlaying = false;
	
	/// <summary>
	/// Cleared when a task is accepted and set once the post-start stage arrives, so other code can
	/// tell whether loading has finished.
	/// </summary>
	public bool mLoadingMiniGameDone = false;
    public bool listenerRegistered = false;
    public bool taskListenerRegisterd = false;
    public bool updateListener = false;

    private GameObject mMiniGameObject = null;
    public string sceneUrl { get; set; }
    public string gameName { get; set; }
    public string taskRootName { get; set; }
    public bool IsPaused = false;
    public bool PausedByButton = false;
    public string collectedAssetName = string.Empty;

    /// <summary>
    /// Extra bundles keyed by asset name. Enter loads them before entering the game, and ResetAll
    /// or CleanUp unloads each one by its URL and drops the dictionary.
    /// </summary>
    public Dictionary<string, GSFAsset> extraAssetBundleList = null;

    public BaseMiniGame miniGameState
    {
        get
        {
            return mBaseMiniGameState;
        }
    }

    public Task associatedTask
    {
        get {return mAssociatedTask;}
    }

    private Task mAssociatedTask = null;
	/// <summary>
	/// Receives the task being replaced when a terminal status arrives; it is reset to null
	/// whenever a new task is accepted or becomes active.
	/// </summary>
	private Task mPrevAssociatedTask = null;

    public int current_ItemsCollectedCount = 0;
    public int total_ItemsToCollectCount = 0;

    /// <summary>
    /// One-shot callbacks. Each runs at most once and is then set to null, so a registered callback
    /// does not fire twice.
    /// </summary>
    private CompleteBuildingTask mCompleteBuildingTask = null;
    private CompleteSubTask mCompleteSubTask = null;
	
	/// <summary>
	/// Broader teardown than RemoveListeners. It also declines a task that was accepted but never
	/// reached its game, unloads the extra bundles and clears the in-game and multiplayer flags,
	/// while leaving the game object and the player alone.
	/// </summary>
	public void CleanUp() {
		if(listenerRegistered) {
			NotificationService<string>.RemoveListener("MiniGameLogicTransition", OnGameTransition);
			NotificationService<string>.RemoveListener(MicroGameBehaviour.quitMessage, OnQuitGame);
			listenerRegistered = false;
		}
		
		if(taskListenerRegisterd) {
			NotificationService<Task>.RemoveListener("TaskCompleted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskCompletedGoToNpc", OnTaskTransition);
			NotificationService<Task>.RemoveListener("TaskIncomplete", OnTaskTransition);
			NotificationService<Task>.RemoveListener("TaskFailed", OnTaskTransition);
			NotificationService<Task>.RemoveListener("TaskQuitted", OnTaskTransition);
			NotificationService<Task>.RemoveListener("TaskError", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskAccepted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskAccepting", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskStarted", OnTaskTransition);
            NotificationService<TaskPushInfo>.RemoveListener("TaskStatusPushed", TaskStatusPushCallback);
			taskListenerRegisterd = false;
		}
		
		if(updateListener) {
			NotificationService<float>.RemoveListener("FrameUpdate", MoveToGameUpdate);
			updateListener = false;
			
			// If the move-to-game poll was still registered, the accepted task never reached the
			// game. It is declined here.
			if(mAssociatedTask != null) {
				mAssociatedTask.Decline();
				mAssociatedTask = null;
			}
		}

        if (extraAssetBundleList != null)
        {
            foreach (KeyValuePair<string, GSFAsset> pair in extraAssetBundleList)
            {
                DownloadManager.Instance.ConditionalUnload(pair.Value.fullUrl);
            }
            extraAssetBundleList.Clear();
            extraAssetBundleList = null;
        }

        mIsInMinigame = false;
        isMultiPlaying = false;
    }

    /// <summary>
    /// The flag keeps repeated calls from adding the same handler twice. Every status, including
    /// Accepting and Error, goes to OnTaskTransition, which sorts them by the task's own Status.
    /// </summary>
    private void RegisterTaskListeners()
    {
        if (!taskListenerRegisterd)
        {
            NotificationService<Task>.AddListener("TaskCompleted", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskCompletedGoToNpc", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskIncomplete", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskFailed", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskQuitted", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskAccepted", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskAccepting", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskStarted", OnTaskTransition);
            NotificationService<Task>.AddListener("TaskError", OnTaskTransition);
            // Push Notification
            NotificationService<TaskPushInfo>.AddListener("TaskStatusPushed", TaskStatusPushCallback);

            taskListenerRegisterd = true;
        }
    }

    /// <summary>
    /// Must remove the exact set of handlers that RegisterTaskListeners added, because the flag is
    /// cleared whatever state the service is left in.
    /// </summary>
    private void UnregisterTaskListners()
    {
        if (taskListenerRegisterd)
        {
            NotificationService<Task>.RemoveListener("TaskCompleted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskCompletedGoToNpc", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskIncomplete", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskFailed", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskQuitted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskAccepted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskAccepting", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskStarted", OnTaskTransition);
            NotificationService<Task>.RemoveListener("TaskError", OnTaskTransition);
            // push notification
            NotificationService<TaskPushInfo>.RemoveListener("TaskStatusPushed", TaskStatusPushCallback);
            taskListenerRegisterd = false;
        }
    }

    /// <summary>
    /// These handlers are shared by task-driven and stand-alone games, so Load calls this in both
    /// modes.
    /// </summary>
    private void RegisterListeners()
    {
        if (!listenerRegistered)
        {
            NotificationService<string>.AddListener("MiniGameLogicTransition", OnGameTransition);
            NotificationService<string>.AddListener(MicroGameBehaviour.quitMessage, OnQuitGame);
            listenerRegistered = true;
        }
    }

    private void UnregisterListeners()
    {
        if (listenerRegistered)
        {
            NotificationService<string>.RemoveListener("MiniGameLogicTransition", OnGameTransition);
            NotificationService<string>.RemoveListener(MicroGameBehaviour.quitMessage, OnQuitGame);
            listenerRegistered = false;
        }
    }

    // The job frame's close button (TaskController.QuitTask) quits a stand-alone game, which has no
    // task whose transition ends it; the job frame then goes, as TaskMiniGameBehaviour.cs:22-25 hides it.
    private void OnQuitGame(string message)
    {
        // Task-driven games are ended by OnTaskTransition instead, so this handler acts only in
        // stand-alone mode. Setting mQuitted before ExitGame lets ResetAll bring back the world
        // camera.
        if (isStandAlone)
        {
            mQuitted = true;
            ExitGame(null);
            TaskGUI.Instance.HideUI();
        }
    }

    /// <summary>
    /// Each stage name is broadcast by this class itself, in this order: mgPreMiniGameStart,
    /// mgPreSceneLoad, mgPostSceneLoad and, on exit, mgPreMiniGameEnd and mgPostMiniGameEnd. Names
    /// that match no case are ignored.
    /// </summary>
    private void OnGameTransition(string status)
    {
        switch (status)
        {
			case "mgPreMiniGameStart": PreMiniGameStart(); break;
            // Discards any game left from an earlier run before a new scene is set up.
            case "mgSceneInit": ResetAll(); break;

            case "mgPreSceneLoad":
                TaskGUI.Instance.ShowCancelButton(false);
                SoundManager.Instance.MuteBGM(true);
                PreSceneLoad();
                break;

			case "mgPostSceneLoad": PostSceneLoad(); break;
			case "mgPostMiniGameStart":
                    TaskGUI.Instance.ShowCancelButton(true);
                    MiniGameManager.Instance.mLoadingMiniGameDone = true;
                    NotificationService<bool>.Notify("FinishedLoadingMiniGame", true);
                    // StartGame broadcasts mgPostSceneLoad itself, so the player and zone are
                    // frozen only after the loading flag is set and "FinishedLoadingMiniGame" has
                    // gone out.
                    StartGame(null);
                break;
            case "mgPreMiniGameEnd":
                SoundManager.Instance.MuteAllAudio();
                break;
            case "mgPostMiniGameEnd":
                // The lightmaps are restored before audio is unmuted, and both happen after
                // MiniGameEnd has torn the game down.
                RestroreLightmap();
                SoundManager.Instance.UnMuteAllAudio();
                break;
        }
    }

	public void FinishLoadingAWLoadingScreen() {
        if (isMultiPlaying)
        {
            HUDManager.Instance.ToggleMultiPlayerHUD(true);
        }
	}

    private List<LightmapData> LightmapSnapshot = new List<LightmapData>();

    /// <summary>
    /// Copies the array references so that RestroreLightmap can reassign them after the mini-game
    /// scene has changed LightmapSettings.
    /// </summary>
    public void BackUpLightmap()
    {
        LightmapSnapshot.Clear();
        LightmapData[] arrayLightMap = LightmapSettings.lightmaps;

        foreach (LightmapData data in arrayLightMap)
        {
            LightmapSnapshot.Add(data);
        }

        Debugger.LogError("backup lightmap "+LightmapSnapshot.Count);
    }

    /// <summary>
    /// Runs on mgPostMiniGameEnd and clears the snapshot afterwards. If BackUpLightmap has not been
    /// called since the last restore, the array assigned is empty.
    /// </summary>
    private void RestroreLightmap()
    {
        Debugger.LogError("restore lightmap " + LightmapSnapshot.Count);
        LightmapSettings.lightmaps = LightmapSnapshot.ToArray();
        LightmapSnapshot.Clear();
    }



    /// <summary>
    /// A multiplayer session builds and enters the game straight away and keeps the player's
    /// position. A single-player session saves the position first, then goes through the scene-load
    /// stage and shows the mini-game HUD.
    /// </summary>
    void PreMiniGameStart()
    {
        if (isMultiPlaying)
        {
            Enter(true);
        }
        else
        {
            // Where ExitGame puts the player back (and MiniGameEnd checks against).
            savedPosition = prevSavedPosition = PlayerController.Instance.position;
            LoadFadeScene();
            HUDManager.Instance.ToggleMiniGameHUD(true, showMissions);
            USUserTogglePortrait.HidePortrait();
        }
    }

    /// <summary>
    /// True in stand-alone mode, or when a mission or building task is current and the last task
    /// status was Quitted or Completed. For example, a mission that last reported Failed gives
    /// false.
    /// </summary>
    private bool showMissions {
        get {
            return isStandAlone || (mTaskIsMission && (mLastTaskStatus == Task.StatusType.Quitted || mLastTaskStatus == Task.StatusType.Completed));
        }
    }
    
    void PreSceneLoad()
    {
    }

    /// <summary>
    /// Registers one per-frame poll; the flag prevents a second registration while one is pending.
    /// </summary>
    void MoveToGame() {
        if(!updateListener) {
            NotificationService<float>.AddListener("FrameUpdate", MoveToGameUpdate);
            updateListener = true;
        }
    }
    
    /// <summary>
    /// The poll removes itself on the first frame the mini-game menu is showing, so the transition
    /// is queued at most once per registration. The queue runs a 1.5 second fade and then an
    /// additive scene load for gameName. If multiplayer is running, the poll stops without queuing
    /// anything.
    /// </summary>
    void MoveToGameUpdate(float delta) {
        if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Minigame) {
            NotificationService<float>.RemoveListener("FrameUpdate", MoveToGameUpdate);
            updateListener = false;

            if ( !QuestManager.Instance.isMultiplayerRunning)
            {
                List<QueueableObject> queuedItems = new List<QueueableObject>();
                AutoFadeTransition firstFadeOut = new AutoFadeTransition();
                firstFadeOut.fadeTime = 1.5f;
                TransitionSceneMiniGameAdditive secondchangeScene = new TransitionSceneMiniGameAdditive(GameSettings.loadingScreenRandom, new MiniGameLoader(null, Instance.gameName), false);


                queuedItems.Add(firstFadeOut);
                queuedItems.Add(secondchangeScene);


                TransitionManager.Instance.ProcessQueue(queuedItems, "MiniGameTransitionQueue");
            }
        }
    }



    /// <summary>
    /// Multiplayer keeps its zone and camera, so only the player is made persistent, disabled and
    /// stopped from animating. In single-player, movement sync is paused whenever a position was
    /// saved, the zone is frozen and the front UI frame is removed.
    /// </summary>
    void PostSceneLoad()
    {
        if (isMultiPlaying)
        {
            PlayerController.DontDestroy = true;
            PlayerController.Instance.enabled = false;
            PlayerInstancesManager.Instance.DisableAnimation(true);
            return;
        }

        RadialMenuManager.Instance.DeactivateCamera();

        if (savedPosition != Vector3.zero)
        {
            SyncMoveNotifier.readyToSync = false;
        }

        PlayerController.DontDestroy = true;
        PlayerController.Instance.enabled = false;
        PlayerInstancesManager.Instance.DisableAnimation(true);
        DisableZone(true);

        USHUDInterface.visiblityLocked = false;

        UIManager.Instance.RemoveFrontFrameAt(0);
    }

    // Some games have localized dynamic rigidbodies that reload content upon collision with the triggers in the same area. The result is a lot of screen blockiness. 
    public bool IsLDChangeTriggerType() 
    {
        if (gameName != null)
        {
            if (gameName.ToLower().Contains("sidescroller") || gameName.ToLower().Contains("treasure"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tag "chunk" marks the world pieces around the player. Disabling turns off their LOD scripts,
    /// active colliders and emitters and also turns off the player's gravity so it stays still.
    /// Enabling first restores the remembered emitters, then turns back on the LOD scripts and
    /// every collider, inactive ones included, and restores gravity.
    /// </summary>
    public void DisableZone(bool shouldDisable)
    {
         GameObject[] chunks = GameObject.FindGameObjectsWithTag("chunk");

        if(!shouldDisable) {

            // The emitters remembered at disable time may have been destroyed since, so each one
            // is null-checked before it is turned back on.
            foreach(ParticleEmitter emitter in disabledEmitters)
            {
                if(emitter != null) 
                {
                    emitter.enabled = true;
                }
            }

            disabledEmitters.Clear();
        }

        if (chunks != null)
        {
            for (int i = 0; i < chunks.Length; i++)
            {
                GameObject go = chunks[i];

                if (go != null)
                {
                    LODScript[] lodScripts = go.GetComponentsInChildren<LODScript>();
                    foreach (LODScript lod in lodScripts)
                        lod.enabled = !shouldDisable;

                    if(shouldDisable) {
                        Collider[] colliders = go.GetComponentsInChildren<Collider>();

                        foreach(Collider coll in colliders)
                            coll.enabled = false;

                        ParticleEmitter[] emitters = go.GetComponentsInChildren<ParticleEmitter>();
                        foreach(ParticleEmitter emitter in emitters) {
                            emitter.enabled = false;
                            disabledEmitters.Add(emitter);
                        }
                    } else {
                        // Passing true also reaches colliders on inactive children, a wider set
                        // than the disable pass above switched off.
                        Collider[] colliders = go.GetComponentsInChildren<Collider>(true);

                        foreach(Collider coll in colliders)
                            coll.enabled = true;
                    }
                }
            }
        }

        if(PlayerController.Instance != null)
            PlayerController.Instance.GetComponent<Rigidbody>().useGravity = !shouldDisable;
    }

    /// <summary>
    /// Called near the end of ExitGame. ResetAll destroys the game here, and a mission ending also
    /// unmutes the zone's background music. The player is moved only when its position differs from
    /// the copy saved at entry.
    /// </summary>
    void MiniGameEnd()
    {
        ResetAll();

        if(mTaskIsMission == true)
        {
            MusicController mc = SoundManager.Instance.GetMusicController(MusicController.BGMTheme.SpringZone);
            if(null != mc)
            {
                mc.MuteBGM(false, false, MusicController.BGMControlSource.MiniGame);
            }
        }

        if((PlayerController.Instance != null) && (PlayerController.Instance.position != prevSavedPosition))
        {
            PlayerController.Instance.ResetPosition(prevSavedPosition);
        }
    }
	
	/// <summary>
	/// The status and whether a mission or building task is current are recorded before anything
	/// else, because showMissions reads both during the exit that follows. Accepting is ignored.
	/// Accepted starts the frame poll, and Active broadcasts the pre-start stage. Any other
	/// unmatched status changes only those two fields.
	/// </summary>
	private void OnTaskTransition(Task task) {

        mLastTaskStatus = task.Status;
        mTaskIsMission = (TaskController.Instance.currentMission != null || TaskController.Instance.currentBuildingTask != null);

        if (task.Status == Task.StatusType.Accepting)
        {
        }
        else if (task.Status == Task.StatusType.Accepted)
        {
			mAssociatedTask = task;
			mPrevAssociatedTask = null;
			
            MoveToGame();
            mLoadingMiniGameDone = false;
        }
        else if (task.Status == Task.StatusType.Active)
        {
			mAssociatedTask = task;
            mPrevAssociatedTask = null;
			NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreMiniGameStart");
        }
		else if (task.Status == Task.StatusType.Completed || task.Status == Task.StatusType.Failed || task.Status == Task.StatusType.Quitted || task.Status == Task.StatusType.GoToNpc) {
			// The ending task is moved to mPrevAssociatedTask before teardown, so associatedTask
			// is already null while EndGame and ExitGame run.
			mPrevAssociatedTask = mAssociatedTask;
            mAssociatedTask = null;

            if (task.Status == Task.StatusType.Completed || task.Status == Task.StatusType.GoToNpc) {
                isMission = true;
            } else if (task.Status == Task.StatusType.Quitted) {
                mQuitted = true;
            }

            // End the game and clean up
            EndGame (null);
            ExitGame (null);
        }
    }

    /// <summary>
    /// Marks the session as in a game and stores its mode. Only a task-driven game listens for task
    /// statuses. A stand-alone game starts polling immediately.
    /// </summary>
    public void Load(bool isStandAlone, string gameName, bool isMultiPlaying = false)
    {
        mIsInMinigame = true;
        
        this.gameName = gameName;
        this.isStandAlone = isStandAlone;
        this.isMultiPlaying = isMultiPlaying;

        if (this.isStandAlone == false)
        {
            RegisterListeners();
            RegisterTaskListeners();
        }
        else
        {
            RegisterListeners();
            // A stand-alone start has no task to accept it: the game is moved to once the HUD
            // shows the mini-game menu.
            MoveToGame();
        }
    }

    /// <summary>
    /// A missing name is only logged; the pre-scene-load stage is broadcast either way.
    /// </summary>
    void LoadFadeScene()
    {
        if (string.IsNullOrEmpty(gameName))
            Debug.LogError("MiniGameManager: LoadFadeScene: Not a mini game or mini game name is null or empty. Fix this in CMS.");

        NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreSceneLoad");
    }
    
    /// <summary>
    /// Returns the cached root when one exists, otherwise searches the scene by name. The search
    /// result is not cached here; only Create stores it.
    /// </summary>
    public GameObject FindMiniGameObject()
    {
        if (null != mMiniGameObject)
        {
            return mMiniGameObject;
        }

        return GameObject.Find(MINIGAME_GAMEOBJECT);
    }
    
    /// <summary>
    /// Returns null when no mini-game root exists. Otherwise the camera is taken from the root's
    /// direct child named by MINIGAME_CAMERA.
    /// </summary>
    public Camera FindMiniGameCamera()
    {
        GameObject minigameObject = mMiniGameObject ?? FindMiniGameObject();
        if (null == minigameObject)
        {
            return null;
        }
    
        Camera cameraComponent = minigameObject.transform.FindChild(MINIGAME_CAMERA).GetComponent<Camera>();

        return cameraComponent;
    }

    /// <summary>
    /// Only failure is reported: it notifies "TaskIncomplete" for the player's current task without
    /// requiring a listener. Success sends nothing here.
    /// </summary>
    void SetTaskResult(bool isSucceed)
    {
        if (isSucceed == false)
            NotificationService<Task>.Notify("TaskIncomplete", TaskController.Instance.currentPlayerTask, NotificationMode.DONT_REQUIRE_LISTENER);
    }

    public void SetMiniGamePath(string path)
    {
        sceneUrl = path;
    }

    // set mini game asset
    public void SetMiniGameAsset(string name, GSFAsset item)
    {
        if(name.Equals(EXCEPTION_ASSET)) {
            return;
        }

        if (extraAssetBundleList == null)
        {
            extraAssetBundleList = new Dictionary<string, GSFAsset>();
        }

        if (!extraAssetBundleList.ContainsKey(name))
        {
            extraAssetBundleList.Add(name, item);
            mExtraAssetCnt++;
        }
        else
        {
            Debug.LogError("ERROR:SetMiniGameAsset=>"+name+" is duplicated!");
        }
    }

    /// <summary>
    /// The isShow flag is not read; the callback runs immediately and synchronously.
    /// </summary>
    public void ShowLoadingScreen(bool isShow, Callback callback)
    {
        callback();
    }

    /// <summary>
    /// Does nothing while a game root is cached, so calling it twice builds one game. The state
    /// object comes from ClassFactory and is null for an unknown name. A MiniGameBehaviour is
    /// attached to the root and given that state.
    /// </summary>
    public void Create(string gameName)
    {
        if (null == mMiniGameObject)
        {
            mMiniGameObject = GameObject.Find(MINIGAME_GAMEOBJECT);

            mBaseMiniGameState = ClassFactory.CreateInstance(gameName);

            if (null == mMiniGameBehaviour)
            {
                mMiniGameBehaviour = mMiniGameObject.AddComponent<MiniGameBehaviour>();
            }

            if (null != mMiniGameBehaviour)
            {
                mMiniGameBehaviour.baseMiniGame = mBaseMiniGameState;
            }
        }
    }

    /// <summary>
    /// Runs the teardown only when a state object exists, so calling it twice is harmless. It
    /// destroys the behaviour and root, unloads extra bundles, the scene bundle and temporary
    /// audio, unfreezes the zone and clears a forced pause.
    /// </summary>
    private void ResetAll()
    {
        if (mBaseMiniGameState != null)
        {
            mIsInMinigame = false;

            mBaseMiniGameState = null;
            MonoBehaviour.Destroy(mMiniGameBehaviour);
            MonoBehaviour.Destroy(mMiniGameObject);

            mMiniGameObject = null;

            if (extraAssetBundleList != null)
            {
                foreach (KeyValuePair<string, GSFAsset> pair in extraAssetBundleList)
                {
                    DownloadManager.Instance.ConditionalUnload(pair.Value.fullUrl);
                }
                extraAssetBundleList.Clear();
                extraAssetBundleList = null;
            }
			
			// After a quit or a mission ending, control goes back to the world camera, and the two
			// flags are reset so the next game starts clean.
			if((mQuitted == true) || (isMission == true)) {
                mQuitted = false;
				isMission = false;
                CameraManager.Instance.ActivateCamera ("CameraController_Camera");
			}

            CameraManager.Instance.UnregisterCamera(MINIGAME_CAMERA);

            DownloadManager.Instance.Unload(sceneUrl);

            SoundManager.Instance.UnloadTemporaryAudio();

            DisableZone(false);

            // PausedByButton is cleared first, so UnpauseGame always clears IsPaused here.
            if (IsPaused)
            {
                PausedByButton = false;
                UnpauseGame();
            }
        }
    }

    /// <summary>
    /// Builds the game, then reads the collectable setup from the task's first info entry unless
    /// the game is stand-alone. When no extra assets are pending the game is entered immediately;
    /// otherwise args are stored and entry waits for every asset load to finish.
    /// </summary>
    public void Enter(params object[] args)
    {
        Create(gameName);
        
        // setup collectable aspect of the game 
        if (!isStandAlone && associatedTask != null)
        {
            TaskObjectInfo objectInfo = associatedTask.mInfos[0];
            if (objectInfo != null)
            {
                // The asset bundle name carries a ".unity3d" extension while the
                // spawned item does not, so the extension is cut off here.

                string assetName = objectInfo.AssetBundle;
                // ".unity3d" is eight characters long. For "Egg.unity3d" (11 characters),
                // Substring(0, 3) gives "Egg", so collectedAssetName becomes "Egg(Clone)", the
                // name Unity gives an instantiated copy.
                string modifiedName = assetName.Contains(".unity3d") ? assetName.Substring(0,assetName.Length - 8) : assetName;
                collectedAssetName =  modifiedName + "(Clone)";

                total_ItemsToCollectCount = objectInfo.CollectAmount;
                current_ItemsCollectedCount = objectInfo.amountCollectedAtStart;
            }
        }

        ChatManager.Instance.StopChatNotifications ();

        if (mBaseMiniGameState != null)
        {
            if (mExtraAssetCnt <= 0)
            {
                mBaseMiniGameState.EnterGame(args);
            }
            else
            {
                mEnterObjs = args;
                
                if (extraAssetBundleList != null)
                {
                    foreach (KeyValuePair<string, GSFAsset> pair in extraAssetBundleList)
                    {
						DownloadManager.LoadAsset(	pair.Value, 
													new DownloadManager.LoadAssetCallback(OnPrefabLoaded),
													typeof(GameObject),
													null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates each loaded prefab. The copy named like the collectable is destroyed at once,
    /// and every other copy is parented under the mini-game root so it goes away with it. A failed
    /// or non-GameObject load still counts as finished.
    /// </summary>
    void OnPrefabLoaded(string path, object gameObj, object paradm)
    {
    	if(gameObj != null && gameObj.GetType() == typeof(GameObject)) {
            GameObject go = GameObject.Instantiate(gameObj as GameObject);

            if (go != null)
            {
                if (go.name.Equals(collectedAssetName))
                {
                    MonoBehaviour.Destroy(go);
                }
                else
                {
                    go.transform.parent = mMiniGameObject.transform;
                }
            }
    	} else {
            Debug.LogError("check asset, need to share them");
    	}
		
        CheckTheCountAndEnterTheGame();
    }
	
	/// <summary>
	/// Counts finished loads. With 3 registered assets, the count goes 3 to 2 to 1 to 0, and only
	/// the third call enters the game with the stored args, then releases scene bundles and
	/// collects garbage. Clamping at zero keeps a later call from leaving the count negative.
	/// </summary>
	void CheckTheCountAndEnterTheGame() {
        mExtraAssetCnt--;
        if (mExtraAssetCnt <= 0)
        {
            mExtraAssetCnt = 0;
			
            mBaseMiniGameState.EnterGame(mEnterObjs);
			
            mEnterObjs = null;

         	AssetDownloadManager.UnloadSceneAssetBundles();
            GC.Collect();    
        } 
	}
    
    /// <summary>
    /// Removes the task, stage and frame-poll handlers but does not decline the pending task;
    /// CleanUp does that.
    /// </summary>
    public void RemoveListeners() {
        UnregisterTaskListners();
        UnregisterListeners();

        if(updateListener) {
            NotificationService<float>.RemoveListener("FrameUpdate", MoveToGameUpdate);
            updateListener = false;
        }
    }

    /// <summary>
    /// Order matters here. The pre-end stage mutes audio before the state and the server hear of
    /// the end, and the player is restored before MiniGameEnd destroys the game. The post-end stage
    /// restores lightmaps and audio only after that. Listeners are removed last so those broadcasts
    /// still reach this class.
    /// </summary>
    public void ExitGame(params object[] args)
    {
        ChatManager.Instance.StartChatNotifications ();

        // With no game entered the exit teardown is skipped entirely, and only chat notifications
        // are restarted. (The saved position may be the zone's origin: it is no sign of a game.)
        if (null == mMiniGameObject)
        {
            return;
        }
		
		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreMiniGameEnd");

        mNixRandomizer.Stop();

        if (isMultiPlaying)
        {
            HUDManager.Instance.ToggleMultiPlayerHUD(false);
        }

        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.ExitGame(args);
        }
        // The server hears the end of the game it started (LoadMiniGameSceneCommand) unless the
        // game has told it already, with its score (CarGameMiniGame.cs:139).
        MiniGameServiceManager.Instance.EndGame(isMission, 0, null);

        SyncMoveNotifier.readyToSync = true;
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.enabled = true;
            // Puts the player back at the spot saved before entry. savedPosition is then cleared.
            PlayerController.Instance.position = savedPosition;
            // The NPC's camera that a task's Accept keeps for the game (USActiveCamera's Check) goes
            // here too when the game stopped before its PostSceneLoad dropped it.
            RadialMenuManager.Instance.DeactivateCamera();
            PlayerControllerCamera myCam = UnityEngine.Object.FindObjectOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera;
            if (myCam != null)
            {
                myCam.ResetCamera();
                myCam.DoUpdate();
            }
        }
        else
        {
            Debug.LogError("PlayerController is null");
        }

        PlayerController.DontDestroy = false;
        savedPosition = Vector3.zero;

        // showMissions is read here, after OnTaskTransition has recorded the final status.
        HUDManager.Instance.ToggleMiniGameHUD(false, showMissions);

        PlayerController.ignoreInput = false;

        MiniGameEnd();
		
		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPostMiniGameEnd");

        RemoveListeners();

        // The listener is put back only if that object has none, so there is one listener again
        // once the mini-game's listener has been destroyed with the game.
        if (disabledAudiolistener != null && disabledAudiolistener.GetComponent<AudioListener>() == null)
        {
            disabledAudiolistener.AddComponent<AudioListener>();
        }

        gameName = string.Empty;
        Resources.UnloadUnusedAssets();
        GC.Collect();   
    }
	
    /// <summary>
    /// Moves the scene's single active AudioListener into the mini-game. The old listener is looked
    /// for on the player, then the camera controller, then anywhere. It is removed, and a new one
    /// is added to the mini-game object that already had one or else to its camera child. After
    /// that the post-scene-load stage runs and the state's StartGame begins.
    /// </summary>
    public void StartGame(params object[] args)
    {
        if (null != mMiniGameObject)
        {
            AudioListener listener = mMiniGameObject.GetComponentInChildren<AudioListener>();

            GameObject listenerGameObject = (listener != null) ? listener.gameObject : null;

			//This is a caveat: which camera will be hold the AudioListener(AL) component?
			//If none of the cameras has a AL, we will put it in the parent minigame, if it exists.
			//If it has a AL, we disable the AL on the local camera, destroy it and create a new one on the parent.
			Transform cameraTransform = mMiniGameObject.transform.FindChild(MINIGAME_CAMERA);
			
			if(PlayerController.Instance != null && PlayerController.Instance.gameObject != null) {
	            AudioListener oldListener = PlayerController.Instance.gameObject.GetComponent<AudioListener>()
	                                        ?? CameraController.Instance.gameObject.GetComponent<AudioListener>()
	                                        ?? (AudioListener)UnityEngine.Object.FindObjectOfType(typeof(AudioListener));
	
	            if (oldListener != null)
	            {
	                disabledAudiolistener = oldListener.gameObject;
	                oldListener.enabled = false;
	                // DestroyImmediate removes the old listener within this frame, rather than at
	                // frame end, before the new one is added.
	                UnityEngine.Object.DestroyImmediate(oldListener);
	
	                // now create a new one.
	                if (listenerGameObject != null)
	                {
	                    listener = listenerGameObject.gameObject.AddComponent<AudioListener>();
	                    listener.enabled = true;
	                }
	                else if (cameraTransform != null)
	                {
	                    listener = cameraTransform.gameObject.AddComponent<AudioListener>();
	                    listener.enabled = true;
	                }
	            }
			}
        }
        
        SoundManager.Instance.ApplyAudioSettings(false);
        
		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPostSceneLoad");

        if (mBaseMiniGameState != null)
        {
            // The randomizer is keyed by the state's type name, so each game kind gets its own
            // sequence; ReStartGame stops and restarts it the same way.
            mNixRandomizer.Start(mBaseMiniGameState.GetType().ToString());
            mBaseMiniGameState.StartGame(args);
        }
    }

    public void ReStartGame(params object[] args)
    {
        // The collected count returns to zero only for non-mission tasks of mini-game type;
        // missions keep their progress across a restart.
        if (associatedTask != null && associatedTask.taskCategory != Task.TaskCategory.Mission && associatedTask.TaskType == QuestTypes.MINIGAME)
        {
            current_ItemsCollectedCount = 0;
            TaskGUI.Instance.ResetCollectedCnt(associatedTask);
        }

        TaskGUI.Instance.ToogleVisibility(UIManager.Instance.root.FindWidget("TaskTitle"), true);

        mNixRandomizer.Stop();

        if (mBaseMiniGameState != null)
        {
            mNixRandomizer.Start(mBaseMiniGameState.GetType().ToString());
            mBaseMiniGameState.ReStartGame(args);
        }
    }

    //These methods "talk" directly to the state machine that is corresponding to this minigame
    //and the functions are already implemented in each state machine of this file class factory
    public void GetPoint(params object[] args)
    {
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.GetPoint(args);
        }
    }

    public void WinGame(params object[] args)
    {
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.WinGame(args);
        }
    }

    public void TieGame(params object[] args)
    {
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.TieGame(args);
        }
    }

    /// <summary>
    /// Failure is reported to the task system before the state's own LoseGame runs.
    /// </summary>
    public void LoseGame(params object[] args)
    {
        SetTaskResult(false);

        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.LoseGame(args);
        }
    }

    public void CompleteBuildingTaskForMinigame(CompleteBuildingTask task)
    {
        mCompleteBuildingTask = task;
    }

    /// <summary>
    /// Runs the stored building-task callback once and then forgets it; without a stored callback
    /// nothing happens.
    /// </summary>
    public void CallCompleteBuildingTaskForMinigame()
    {
        if (mCompleteBuildingTask != null)
        {
            mCompleteBuildingTask();
            mCompleteBuildingTask = null;
        }
    }

    /// <summary>
    /// Storing the callback comes first: WinGame may lead to EndGame with a success flag, and that
    /// is what runs the callback.
    /// </summary>
    public void CompleteSubTaskForMinigame(CompleteSubTask subTask)
    {
        mCompleteSubTask = subTask;
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.WinGame(null);
        }
    }

    /// <summary>
    /// When args are given, args[0] must be a bool success flag. On success the stored sub-task
    /// callback runs once and is cleared. The state's EndGame receives the same args either way.
    /// </summary>
    public void EndGame(params object[] args)
    {

        // check if completing subtask from minigame machine
        if (args != null)
        {
            bool isSucceed = (bool)args[0];
            if (mCompleteSubTask != null && isSucceed == true)
            {
                mCompleteSubTask();
                mCompleteSubTask = null;
            }
        }

        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.EndGame(args);
        }       
    }

    public void CallAnyFunc(params object[] args)
    {
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.CallAnyFunc(args);
        }
    }

    /// <summary>
    /// Falls back to 1 when no task is associated, for example in a stand-alone game or after the
    /// task has ended.
    /// </summary>
    public int GetTaskDifficulty()
    {
        if (mAssociatedTask != null)
        {
            return mAssociatedTask.Task_Difficulty;
        }

        return 1;
    }
    
    /// <summary>
    /// IsPaused is only a flag here; nothing in this class stops the game because of it.
    /// </summary>
    public void PauseGame() {
        IsPaused = true;
    }
    
    /// <summary>
    /// A pause set by the button survives this call unless PausedByButton has been cleared first,
    /// as ResetAll does.
    /// </summary>
    public void UnpauseGame() {
        if(!PausedByButton) { 
            IsPaused = false;
        }
    }

    // Push Task status update
    public void TaskStatusPushCallback(TaskPushInfo info)
    {
        current_ItemsCollectedCount++;
    }

    /// <summary>
    /// Destroys the instances named collectedAssetName in the scene, at most the first task
    /// object's Quantity of them. It stops early when none is left, so with Quantity 5 and 2
    /// remaining it removes 2. The task action then spawns a new set.
    /// </summary>
    public void RespawnCollectiableItem()
    {
        TaskAction taskaction = null;

        if (associatedTask != null)
        {
            associatedTask.Actions.TryGetValue("minigame", out taskaction);

            MinigameTaskAction mta = taskaction as MinigameTaskAction;

            int originalObjectsCount = mta.taskObjects[0].Quantity;

            for (int i = 0; i < originalObjectsCount; i++)
            {
                //We could not find the gameObj means it is reset, we stop.
                GameObject gameObj = GameObject.Find(collectedAssetName);
                if (null == gameObj)
                {
                    break;
                }
                GameObject.DestroyImmediate(gameObj);
                gameObj = null;
            }

            mta.Respawn();
        }
    }

    /// <summary>
    /// Unlike ExitGame, this does not restore the player or the HUD. It exits the state, tears down
    /// the game, drops the task and stage handlers and restores the portrait.
    /// </summary>
    public void Destroy()
    {
        if (mBaseMiniGameState != null)
        {
            mBaseMiniGameState.ExitGame(null);
        }

        ResetAll();
        UnregisterTaskListners();
        UnregisterListeners();
        USUserTogglePortrait.RestorePortrait();
        gameName = string.Empty;
    }

    #region ClassFactory for mini game states

    class ClassFactory
    {
        /// <summary>
        /// Maps a CMS game name to its state class by exact, case-sensitive match. Any other name
        /// is logged and gives null, and then every forwarding method above does nothing.
        /// </summary>
        public static BaseMiniGame CreateInstance(string gameName)
        {
            if (gameName == "Driving")
            {
                return new CarGameMiniGame();
            }
            else if (gameName == "Marbles")
            {
                return new MarblesGameMiniGame();
            }
            else if (gameName == "EggDrop")
            {
                return new EggdropGameMiniGame();
            }
            else if (gameName == "Throwing")
            {
                return new ThrowingGameMiniGame();
            }
            else if (gameName == "SideScroller")
            {
                return new JumpGameMiniGame();
            }
            else if (gameName == "Treasure")
            {
                return new TreasureHunterMinigame();
            }
            else if (gameName == "AngryNix")
            {
                return new AngryNixGameMiniGame();
            }
            else
            {
                Debug.LogError("ERROR: There is no name in ClassFactory.BaseMiniGame =>" + gameName + ":::You must check Game CMS if there is this name as a prefab or not!!");
                return null;
            }
        }
    }
    #endregion

    /// <summary>
    /// A stand-alone game has no task and gets an empty string. Otherwise the intro text comes from
    /// the associated task's first info entry.
    /// </summary>
    public string GetGameInfo()
    {
        if(isStandAlone) {
            return string.Empty;
        }

        TaskObjectInfo objectInfo = associatedTask.mInfos[0];
        
        if(objectInfo != null)
        {
            return objectInfo.MinigameInfo.GameIntro;
        }
        
        return string.Empty;
    }

}

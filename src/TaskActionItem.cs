/*
 * Drives one task or mob-quest pickup in the world. Start looks for an NPC standing under the
 * pickup, matches the current task's object info by gsfoid, and builds that info's microgame. Each
 * frame, Update starts region-triggered or immediate microgames, registers walk and cinematic
 * listeners once, rolls a single nix spawn, and opens the delivery dialogue camera after an NPC
 * delivery. Action raises "TaskItemPushed", which finish conditions count. When there is delivery
 * dialogue, that push is held back until the player dismisses it. The static fields are shared by
 * every instance, so only one microgame runs at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskActionItem : TaskItem
{
	/// <summary>
	/// Set to this object while its microgame runs. It is cleared when the microgame, an NPC walk
	/// or a cinematic finishes.
	/// </summary>
	private static GameObject mActiveTaskActionItem;
	/// <summary>
	/// Shared guard across all instances: while true, StartMicrogame on any item returns at once.
	/// ResetGameStarted clears it from outside.
	/// </summary>
	private static bool microgameStarted = false;
	
    /// <summary>
    /// None means there is no microgame or configuration to measure against.
    /// </summary>
    public enum MicrogameDistanceValid
    {
        None,
        Valid,
        Invalid
    }
 
	public static GameObject ActiveTaskActionItem
	{
		get { return mActiveTaskActionItem; }
	}
	
	public bool ActionOnClick = false;

	public bool GenerateNix = false;
    public bool mobQuestItem = false;
    public IMicrogameBase<IMicrogameResult, IMicrogameConfiguration> microgame = null;
    public TaskObjectInfo TaskInfo = null;
    public NPCController underLyingNPC = null;

    /// <summary>
    /// Set by Action. Once true, the nix smoke and the timed removal in Update no longer happen.
    /// </summary>
    internal bool wasActivated = false;
	/// <summary>
	/// Set when a microgame starts. For click-triggered games it is cleared on finish; for
	/// region-triggered games Update clears it while the player is in range.
	/// </summary>
	private bool microgameTriggered = false;
    private bool microgameActivated = false;
    private bool microgameWon = false;
    /// <summary>
    /// True means the listeners are not registered yet. Update registers them and sets these false,
    /// and the finish callbacks set them true again.
    /// </summary>
    private bool mFollowNotSet = true;
    private bool mCinematicSetup = true;
    /// <summary>
    /// Set by Action when the delivery has dialogue and an NPC. Update consumes it once the player
    /// is grounded.
    /// </summary>
    private bool mNPCClicked = false;
    private string mDialogueText = null;
    private TaskPushInfo mPushInfo = null;
    [NonSerialized]
    private EventDelegate mResumeEvent = null;
    private bool mNixGenerated = false;
    /// <summary>
    /// Zero means no removal is scheduled. After the smoke spawns, it holds Time.time plus one
    /// second.
    /// </summary>
    private float mRemovalTime = 0f;

	/// <summary>
	/// False while a microgame that leaves the player active is running. Action ignores calls
	/// during that time.
	/// </summary>
	private bool _enabled = true;
    public bool inactiveDuringMicrogame = false;
	
    void Start()
    {
        // Mob quest items and items spawned with no current task skip all setup, so TaskInfo and
        // microgame stay as set in the inspector.
        if (mobQuestItem ||
            TaskController.Instance.currentPlayerTask == null)
        {
            return;
        }

        // Determine if there's an NPC under the pickup
        Collider[] lColliders = Physics.OverlapSphere(this.transform.position, 2.0f);
        // Scans the colliders within 2 units from last to first and keeps the first NPC it finds.
        for (int i = lColliders.Length - 1; i >= 0; i--)
        {
            NPCController lNPC = lColliders[i].GetComponentInChildren<NPCController>();
            if (lNPC == null) { continue; }

            underLyingNPC = lNPC;
            break;
        }

        if (TaskController.Instance.currentPlayerTask.TaskObjectInfos == null)
        {
            return;
        }

        foreach (TaskObjectInfo lTask in TaskController.Instance.currentPlayerTask.TaskObjectInfos)
        {
            // Takes the first task object info whose GSFOid equals this item's gsfoid.
            if (gsfoid == lTask.GSFOid)
            {
                TaskInfo = lTask;
                break;
            }
        }

        // The item's microgame is the one its task item configuration names.
        if (microgame == null && TaskInfo != null)
        {
            // Only creates a microgame when none was assigned beforehand.
            microgame = CreateMicrogame(TaskInfo.MicroGameType, TaskInfo.MicroGameConfiguration);
        }

        if (TaskInfo == null)
        {
            Debugger.LogError(gameObject.name + " has been started before information initialization. This could be caused by loading this game object in first package. CollectItemsTaskAction.StartAction method only be called when all packages being loaded. See CheckSpawnLoads method in CollectItemsTaskAction class.");
        }
    }

    void OnDestroy()
    {
        // Restores clickability that Action may have removed, but only when the player stands
        // within the NPC's approach distance.
        if (PlayerController.Instance != null &&
            underLyingNPC != null)
        {
            Vector3 lWaypoint = PlayerController.Instance.transform.position - underLyingNPC.transform.position;
            if (lWaypoint.magnitude <= underLyingNPC.approachDistance)
            {
                Properties lProperties = underLyingNPC.gameObject.GetComponent<Properties>();
                if (lProperties != null) { lProperties.clickable = true; }
            }
        }

        // Mirrors the registrations that Update makes for Follow and Cinematic items.
        if (TaskInfo != null &&
            TaskInfo.Follow)
        {
            NotificationService<NPCWalk>.RemoveListener("NPCWalkFinished", OnWalkFinished);
            NotificationService<NPCWalk>.RemoveListener("NPCWalkCancelled", OnWalkCancelled);
        }
        
        if (TaskInfo != null &&
            TaskInfo.Cinematic)
        {
            NotificationService<CameraScript>.RemoveListener("CinematicFinished", OnCinematicFinished);
            NotificationService<CameraScript>.RemoveListener("CinematicCancelled", OnCinematicCancelled);
        } 
    }

    public static void ResetGameStarted() { microgameStarted = false; }

    /// <summary>
    /// The starter of the game a parsed microgame type names, with its configuration; null for
    /// none (or one not yet made).
    /// </summary>
    public static IMicrogameBase<IMicrogameResult, IMicrogameConfiguration> CreateMicrogame(MicrogameType type, IMicrogameConfiguration configuration)
    {
        IMicrogameBase<IMicrogameResult, IMicrogameConfiguration> starter;
        switch (type)
        {
            case MicrogameType.SequenceMatcher: starter = new MicroGameStarter<SequenceMatchGame>(); break;
            case MicrogameType.Matcher: starter = new MicroGameStarter<MatchGame>(); break;
            case MicrogameType.Gesture: starter = new MicroGameStarter<GestureGame>(); break;
            case MicrogameType.SequenceSwap: starter = new MicroGameStarter<SequenceSwapGame>(); break;
            case MicrogameType.SequenceSimon: starter = new MicroGameStarter<SequenceSimonGame>(); break;
            case MicrogameType.BarMatch: starter = new MicroGameStarter<BarMatchGame>(); break;
            case MicrogameType.Memotest: starter = new MicroGameStarter<MemoGame>(); break;
            case MicrogameType.ConnectTheDots: starter = new MicroGameStarter<MgConnectTheDots>(); break;
            case MicrogameType.PuzzleGame: starter = new MicroGameStarter<PuzzleGame>(); break;
            case MicrogameType.NeighborSwap: starter = new MicroGameStarter<NeighborSwapGame>(); break;
            case MicrogameType.ItemDelivery: starter = new MicroGameStarter<ItemDeliveryGame>(); break;
            // Unlisted types return before Initialize, so microgame stays null and Update and
            // OnMouseDown skip it.
            default: return null;
        }
        starter.Initialize(configuration);
        return starter;
    }
    
	public void Update()
	{
	    // Runs every frame for region and immediate triggers. The guards in StartMicrogame make
	    // the call a no-op after the first successful start.
	    if (microgame != null && microgame.MicrogameConfiguration != null)
	        if(microgame.MicrogameConfiguration.triggerType == TriggerType.OnEnterRegion || microgame.MicrogameConfiguration.triggerType == TriggerType.OnImmediate)
	            StartMicrogame();

        if (TaskInfo != null)
        {
            if (TaskInfo.Follow && mFollowNotSet)
            {
                NotificationService<NPCWalk>.AddListener("NPCWalkFinished", OnWalkFinished);
                NotificationService<NPCWalk>.AddListener("NPCWalkCancelled", OnWalkCancelled);

                mFollowNotSet = false;
            } 

            if (TaskInfo.Cinematic && mCinematicSetup)
            {
                NotificationService<CameraScript>.AddListener("CinematicFinished", OnCinematicFinished);
                NotificationService<CameraScript>.AddListener("CinematicCancelled", OnCinematicCancelled);

                mCinematicSetup = false;
            }
        }


        // The microgame is not null-checked here because microgameTriggered only becomes true
        // inside StartMicrogame, which requires a microgame.
        if (microgameTriggered
             && microgame.MicrogameConfiguration.triggerType == TriggerType.OnEnterRegion)
        {
            if (IsMicrogameDistanceValid().Equals(MicrogameDistanceValid.Valid))
            {
                microgameTriggered = false;
            }
        }

        // The roll happens once, when the player first comes within the nix distance.
        // mNixGenerated is set whether the roll succeeds or not. For example, with NixProbability
        // 0.25, a draw of 0.2 spawns nix and 0.3 does not. DistanceToPlayer returns 0 with no
        // player, which counts as in range for any positive trigger distance.
        if (GenerateNix && !mNixGenerated)
        {
            if (TaskController.Instance.currentPlayerTask != null &&
                DistanceToPlayer() < NixManager.Instance.taskNixTriggerDistance)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= TaskController.Instance.currentPlayerTask.NixProbability)
                {
                    NixRandomizer lNixRandomizer = new NixRandomizer();
                    lNixRandomizer.Generate(OnNixAction);
                }

                mNixGenerated = true;
            }
        }

        if (mNPCClicked &&
            PlayerController.Instance != null &&
            PlayerController.Instance.isGrounded)
        {
            // Cleared first so the camera is only activated once per click. The end listener is
            // added before activation so it can catch the camera's end.
            mNPCClicked = false;

            NotificationService<AngleViewCamera>.AddListener("AngleViewCameraEnd", OnCameraEnd);
            RadialMenuManager.Instance.ActivateCamera(new Vector3(1.6f, -0.4f, 0.1f), -15.0f, false, underLyingNPC.gameObject);
        }

        // The timed removal scheduled by OnSmokeLoaded. It is skipped if the item was activated in
        // the meantime.
        if (!wasActivated && 
            mRemovalTime > 0f &&
            Time.time > mRemovalTime)
        {
            mRemovalTime = 0f;
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Callback of nix manager.
    /// </summary>
    private void OnNixAction()
    {
        // The asset loads asynchronously. The item may be collected before it arrives, which
        // OnSmokeLoaded checks.
        DownloadManager.LoadAsset("NixSmoke.unity3d", OnSmokeLoaded, typeof(GameObject));
    }

    /// <summary>
    /// Spawns the nix poof at our location.
    /// </summary>
    private void OnSmokeLoaded(string path, object obj, object param)
    {
        // An item already activated gets no smoke and is not scheduled for removal.
        if (!wasActivated)
        {
            GameObject lSmokePrefab = obj as GameObject;
            if (lSmokePrefab != null)
            {
                GameObject lSmoke = GameObject.Instantiate(lSmokePrefab, transform.localPosition, Quaternion.identity);
                lSmoke.transform.parent = transform.parent;
                mRemovalTime = Time.time + 1.0f;
            }
            else
            {
                Debug.LogError("Smoke effect game object is null!");
            }
        }
   }

    /// <summary>
    /// Clears the shared state, HUD and camera first, so another item can start a microgame even if
    /// the rest of this handler destroys the object.
    /// </summary>
    private void OnMicrogameFinished(IMicrogameResult pResult)
    {
        microgameStarted = false;
        mActiveTaskActionItem = null;
        inactiveDuringMicrogame = false;
        HUDManager.Instance.ToggleMicrogameHUD(false);
        DeactivateMicrogameCamera();

        if (microgame.MicrogameConfiguration.triggerType == TriggerType.OnClickObject)
            microgameTriggered = false;

        // Microgames that do not disable the player give the item back to Action and only credit
        // the active mob quest on a win; nothing else happens here for them.
        if (microgame.MicrogameConfiguration.disablePlayer == false)
        {
            _enabled = true;
            if (pResult.HasWon)
            {
                Mobquest lMobQuest = QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) as Mobquest;
                if (lMobQuest != null)
                {
                    QuestManager.Instance.CollectQuestItem(lMobQuest, itemId);
                }
            }

            return;
        }

        // A win with a disabling game marks it won, which blocks StartMicrogame from starting it
        // again. An immediate game collects and destroys the item at once; other trigger types run
        // the item's trigger scripts without the player-rotate script.
        if (pResult.HasWon)
        {
            GetComponent<LDSimpleTrigger>().triggerActive = true;
            microgameWon = true;
            
            if (microgame.MicrogameConfiguration.triggerType == TriggerType.OnImmediate)
            {
                // This makes it so this pickup can successfully complete the task.
                // The microgame just acts as a Minigame
                Action(1);
                Destroy(gameObject);
            }
            else
            {
                LDSimpleTrigger lLDSimpleTrigger = GetComponent<LDSimpleTrigger>();
                lLDSimpleTrigger.RemoveScripts(typeof(LDRotatePlayer));
                lLDSimpleTrigger.ForceStartScript(true);
            }
        }

        //MicroGame 1 - failed can force a loss
        if (TaskInfo != null &&
            !pResult.HasWon &&
            !pResult.WasAborted)
        {
            TaskInfo.CountFailedItems++;
            // Aborted games do not count as failures. The spare failures allowed are SpawnAmount
            // minus CollectAmount. For example, with 5 spawned and 3 needed, 2 failures only
            // destroy items and the third fails the task. Immediate games fail the task on their
            // first loss.
            if (TaskInfo.CountFailedItems > TaskInfo.SpawnAmount - TaskInfo.CollectAmount || microgame.MicrogameConfiguration.triggerType == TriggerType.OnImmediate)
            {
                FailedTask();
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Removes both walk listeners without resetting mFollowNotSet, so Update does not register
    /// them again.
    /// </summary>
    private void OnWalkCancelled(NPCWalk walk)
    {
        NotificationService<NPCWalk>.RemoveListener("NPCWalkFinished", OnWalkFinished);
        NotificationService<NPCWalk>.RemoveListener("NPCWalkCancelled", OnWalkCancelled);
    }

    /// <summary>
    /// Resets mFollowNotSet, so Update re-registers the listeners next frame while TaskInfo.Follow
    /// holds. Unity's overloaded null check skips GetComponent on a destroyed item. Finally the
    /// walking NPC is switched back to its default script.
    /// </summary>
    private void OnWalkFinished(NPCWalk walk)
    {
        NotificationService<NPCWalk>.RemoveListener("NPCWalkFinished", OnWalkFinished);
        NotificationService<NPCWalk>.RemoveListener("NPCWalkCancelled", OnWalkCancelled);
        mFollowNotSet = true;
        mActiveTaskActionItem = null;

        LDSimpleTrigger lLDSimpleTrigger = (this != null)? GetComponent<LDSimpleTrigger>():null;
        if (lLDSimpleTrigger != null)
        {
            lLDSimpleTrigger.triggerActive = true;
            lLDSimpleTrigger.ForceStartScript(false);
        }

        walk.gameObject.GetComponent<NPCScriptController>().DeactivateScript(walk);
        walk.gameObject.GetComponent<NPCScriptController>().ActivateScript(walk.gameObject.GetComponent<NPCScriptController>().defaultScript);
    }

    private void OnCinematicCancelled(CameraScript script)
    {
        // Setting this true lets Update register the cinematic listeners again next frame.
        mCinematicSetup = true;

        NotificationService<CameraScript>.RemoveListener("CinematicFinished", OnCinematicFinished);
        NotificationService<CameraScript>.RemoveListener("CinematicCancelled", OnCinematicCancelled);

        if(CameraController.Instance != null)
        {
            CameraController.Instance.Deactivate(script);
        }
        else
        {
            Debug.LogError("OnCinematicCancelled: CameraController.Instance is null");
        }
        PlayerController.ignoreInput = false;

        // For a cinematic task, it stops the task waiting on the cinematic and deactivates the
        // task's delayed camera.
        if (TaskController.Instance.currentTask != null &&
            TaskController.Instance.currentTask.TaskType == QuestTypes.CINEMATIC)
        {
            TaskController.Instance.currentTask.CancelWaitForCinematic();
            CameraController.Instance.Deactivate(TaskController.Instance.currentTask.DelayCameraDeactivate);
        }
    }

    /// <summary>
    /// Unlike cancellation, finishing also clears the active item and fires the item's trigger
    /// script.
    /// </summary>
    private void OnCinematicFinished(CameraScript script)
    {
        PlayerController.ignoreInput = false;
        NotificationService<CameraScript>.RemoveListener("CinematicFinished", OnCinematicFinished);
        NotificationService<CameraScript>.RemoveListener("CinematicCancelled", OnCinematicCancelled);

        mCinematicSetup = true;
        mActiveTaskActionItem = null;

        LDSimpleTrigger lLDSimpleTrigger = (this != null) ? GetComponent<LDSimpleTrigger>() : null;
        if (lLDSimpleTrigger != null)
        {
            lLDSimpleTrigger.triggerActive = true;
            lLDSimpleTrigger.ForceStartScript(false);
        }

        if (CameraController.Instance != null)
        {
            CameraController.Instance.Deactivate(script);
        }
        else
        {
            Debug.LogError("OnCinematicFinished: CameraController.Instance is null");
        }

        if (TaskController.Instance.currentTask != null &&
            TaskController.Instance.currentTask.TaskType == QuestTypes.CINEMATIC)
        {
            TaskController.Instance.currentTask.CancelWaitForCinematic();
            CameraController.Instance.Deactivate(TaskController.Instance.currentTask.DelayCameraDeactivate);
        }
    }

    #region Utility

    /// <summary>
    /// Returns 0 when there is no player, which makes range checks pass.
    /// </summary>
    private float DistanceToPlayer()
    {
        if (PlayerController.Instance != null)
        {
            return Vector3.Magnitude(transform.position - PlayerController.Instance.position);
        }

        return 0f;
    }

    #endregion Utility

    /// <summary>
    /// Called by Unity on a click on this collider. It only starts click-triggered microgames, and
    /// not while the UI is paused or the player is mounted.
    /// </summary>
    public void OnMouseDown()
    {
        if (PlayerController.IsUIPaused == true)
            return;

		if (LDScriptManager.Instance.playerMounted)
			return;

		if (this.microgame == null)
			return;
        
        if (this.microgame.MicrogameConfiguration.triggerType != TriggerType.OnClickObject)
            return;
        
        StartMicrogame();
    }

	// Used by LDSimpleTrigger
	public void Action()
	{
        // Lets the task respawn items before this one is counted.
        if (TaskAction != null && TaskAction.Task != null)
        {
            TaskAction.Task.CheckForRespawns();
        }

        Action(1);
	}

	public virtual void Action(int amount)
	{
        Action(amount, true);
	}

    // Call this when the player walks it to the task item
    // so that the point can be removed over the network and not just locally.
    // Use the default Action() method when the player clicks on the mob quest item in the gameworld.
    public virtual void Action(int amount, bool isLocal)
    {
        // Builds the push through GetPushInfo(), which always has amount 1; the amount argument is
        // not passed on.
        if (_enabled == false)
        {
            return;
        }

        // Set before anything else, so the nix smoke and timed removal stop even if no push
        // follows.
        wasActivated = true;

        mPushInfo = GetPushInfo();
        mPushInfo.isLocal = isLocal;

        // With no task action the item is a quest item. A mob quest item picks up the active mob
        // quest if it has none, then collects through QuestManager.
        if (mPushInfo.taskAction == null)
        {
            if (mobQuestItem &&
                quest == null)
            {
                quest = QuestManager.Instance.GetActiveQuest(QuestType.Mobquest);
            }

            QuestManager.Instance.CollectQuestItem(this);
        }

        // If we're in a task, we need to check the type of reward
        // we provide. Otherwise, we're in a quest.
        if (TaskController.Instance.currentPlayerTask != null)
        {
            // A non-blank dialogue with an NPC defers the push. Update then opens the dialogue
            // camera, and ResumeTaskHandler sends the stored mPushInfo after the player dismisses
            // the dialogue.
            mDialogueText = TaskController.Instance.currentPlayerTask.DeliveryActionDialogue;
            if (underLyingNPC != null &&
                mDialogueText != null &&
                mDialogueText.Trim() != string.Empty)
            {
                mNPCClicked = true;
            }
            else
            {
                if (underLyingNPC != null)
                {
                    // If an NPC is in this collectable we need to make them not clickable
                    // so the player doesn't get two dialogues
                    Properties lProperties = underLyingNPC.gameObject.GetComponent<Properties>();
                    if (lProperties != null) { lProperties.clickable = false; }
                }

                // Otherwise - Just push them
                NotificationService<TaskPushInfo>.Notify("TaskItemPushed", mPushInfo);
            }
        }
        else if (mPushInfo.taskAction != null)
        {
            // Outside a task, the push is only sent when the active mob quest is the one this
            // item's task belongs to.
            if (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != null &&
                QuestManager.Instance.GetActiveQuest(QuestType.Mobquest).playerQuestId == mPushInfo.taskAction.Task.PlayerQuestId)
            {
                NotificationService<TaskPushInfo>.Notify("TaskItemPushed", mPushInfo);
            }
        }
    }

    public TaskPushInfo GetPushInfo()
    {
        return GetPushInfo(1);
    }

    /// <summary>
    /// Captures the item's animation length (0 without LDAnimation or a clip) and its world
    /// position at call time.
    /// </summary>
    public TaskPushInfo GetPushInfo(int pAmount)
    {
        LDAnimation lAnimation = GetComponent<LDAnimation>();
        float lAnimLength = (lAnimation != null && lAnimation.anim != null) ? lAnimation.anim.length : 0;

        return new TaskPushInfo
        {
            amount = pAmount,
            oid = gsfoid,
            animationLength = lAnimLength,
            x = transform.position.x,
            y = transform.position.y,
            z = transform.position.z,
            pushedItemId = itemId,
            taskAction = TaskAction,
            item = this,
            isLocal = true,
        };
    }

    /// <summary>
    /// Skipped while any item's game is running or this one has already started. Otherwise it needs
    /// a configured game that is not triggered or won, and either a player-disabling game or an
    /// active mob quest. It also needs range or an immediate trigger, and the trigger's
    /// CheckAndTakeAction must succeed. Only then are the three flags set and any skittering
    /// stopped.
    /// </summary>
    public void StartMicrogame()
    {
        if (microgameStarted || microgameActivated) return;

        if (microgame != null &&
            microgame.MicrogameConfiguration != null &&
            microgameTriggered == false && 
            microgameWon == false && 
            (microgame.MicrogameConfiguration.disablePlayer == true || QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != null))
        {
            if(IsMicrogameDistanceValid().Equals(MicrogameDistanceValid.Valid) || 
                 microgame.MicrogameConfiguration.triggerType == TriggerType.OnImmediate)
            {
                // After microgame scenes and stuff are added, player may have moved away.
                LDSimpleTrigger lLDSimpleTrigger = GetComponent<LDSimpleTrigger>();
                if (lLDSimpleTrigger.CheckAndTakeAction(false))
                {
                    ActivateMicrogameCamera();
                    microgameTriggered = true;
                    microgameStarted = true;
                    microgameActivated = true;

                    // Stop skittering objects
                    SkitteringNPC lSkittering = GetComponent<SkitteringNPC>();
                    if(lSkittering != null)
                    {
                        lSkittering.enabled = false;
                    }
                }
            }
        }
    }

    // Called when we trigger a microgame
    private void ActivateMicrogameCamera()
    {
        // A disabling game hides the Avatar and NPCSyncPlayer layers by clearing their bits in the
        // culling mask. A game that leaves the player active instead disables Action and runs the
        // trigger scripts without rotating the player.
        if (microgame.MicrogameConfiguration.disablePlayer)
        {
            CameraController.Instance.GetComponent<Camera>().cullingMask &= ~((1 << RaycastLayer.Avatar) |
                                                                              (1 << RaycastLayer.NPCSyncPlayer));
        }
        else
        {
            _enabled = false;
            LDSimpleTrigger lLDSimpleTrigger = GetComponent<LDSimpleTrigger>();
            lLDSimpleTrigger.RemoveScripts(typeof(LDRotatePlayer));
            lLDSimpleTrigger.ForceStartScript(true);
        }

        StartMicrogameCallback();
    }

    private void StartMicrogameCallback()
    {
        // Marks this item as the active one before the game starts, so the finish callback can
        // clear it.
        mActiveTaskActionItem = gameObject;
        // The HUD is in the microgame menu while the game runs (the games' wins wait for it).
        HUDManager.Instance.ToggleMicrogameHUD(true);
        microgame.Start(OnMicrogameFinished);
    }

    // Called when our microgame completes.
    private void DeactivateMicrogameCamera()
    {
        // If our player isn't paused, we don't need to deactivate a camera
        if (microgame.MicrogameConfiguration.disablePlayer == true)
        {
            // Sets the same two layer bits that ActivateMicrogameCamera cleared.
            CameraController.Instance.GetComponent<Camera>().cullingMask |= (1 << RaycastLayer.Avatar) |
                                                                            (1 << RaycastLayer.NPCSyncPlayer);
        }
    }

    #region Failure

    private void FailedTask()
    {
        // Mission tasks are quit. Other tasks log a quest-failed BI event with the current task's
        // title and are then failed.
        if(TaskController.Instance.currentPlayerTask.taskCategory == Task.TaskCategory.Mission)
        {
			TaskController.Instance.QuitTask(TaskController.Instance.currentPlayerTask);
        }
        else
        {
            List<string> lArguements = new List<string>();
            lArguements.Add(TaskController.Instance.currentTask.TaskTitle);
            RuleEngineEventManager.Instance.PerformEvent(RuleEngineEventManager.Actions.BI, RuleEngineEventManager.BIElements.QuestFailed, TaskController.Instance.currentTask.Id, lArguements);

            TaskController.Instance.FailTask(TaskController.Instance.currentTask);
        }
    }

    #endregion Failure
    #region Talking

    private void OnCameraEnd(AngleViewCamera camera)
    {
        // Removing the listener here makes the camera-end handler one-shot per delivery.
        NotificationService<AngleViewCamera>.RemoveListener("AngleViewCameraEnd", OnCameraEnd);
        RadialMenuManager.Instance.selectedObj = null;

        // Handling end camera with the task stacking popups
        if (QuestManager.Instance.isMultiplayerRunning == true)
        {
            return;
        }

        // In single-player it loads the delivery layout, plays the task's delivery audio if it has
        // any, and plays the NPC's communication animation.
        DownloadManager.LoadAsset("UI/Layouts/Task/TaskDelivery_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
        if (!string.IsNullOrEmpty(TaskController.Instance.currentPlayerTask.TaskDeliveryAudio))
        {
            SoundManager.Instance.LoadAudioClip(TaskController.Instance.currentPlayerTask.TaskDeliveryAudio, OnAudioLoaded, TaskController.Instance.currentPlayerTask.TaskDeliveryAudio, false);
        }

        if (underLyingNPC != null)
        {
            underLyingNPC.PlayAnimation(underLyingNPC.communication);
        }
    }

    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
        EventReceiver.TriggerEvent("SetDeliveryText", mDialogueText);

        // Kept in a field so ResumeTaskHandler can unregister the same delegate.
        mResumeEvent = new EventDelegate();
        mResumeEvent.eventName = "ResumeDeliveryTask: Click";
        mResumeEvent.callback = ResumeTaskHandler;
        EventReceiver.RegisterEvent(mResumeEvent);

        // Toggle mob quest HUD
        NotificationService<bool>.Notify("ToggleMobQuestHUD", false);

        // Tie in the chat popup script
        UIWidget lRootWidget = UIManager.Instance.root.FindWidget("root uiwidget TaskDelivery_Layout");
        // Body is optional. The bubble and Details widgets are used without null checks.
        UITextArea lBodyWidget = (lRootWidget != null) ? lRootWidget.FindWidget("Body") as UITextArea : null;
        UIWidget lBubble = lRootWidget.FindWidget("Chat Scene");

        USChatPopup lPopup = lBubble.AddScript<USChatPopup>();

        UIWidget lDetails = lRootWidget.FindWidget("Details", true);
        USChatPopup lDetailsPopup = lDetails.AddScript<USChatPopup>();

        // Offset the dialog window to a certain position
        TaskWindow.Instance.OffsetWindow(lBubble, this.underLyingNPC);

        if (lBodyWidget != null)
        {
            // Width of region before it wraps to another line
            float lWidth = lBodyWidget.region.right.mAbsolute - lBodyWidget.region.left.mAbsolute;
            float lHeight = lBodyWidget.region.bottom.mAbsolute - lBodyWidget.region.top.mAbsolute;

            // The text's height at the body width is rounded up. For example, 130 needed against a
            // 100-high body gives an offset of 30, which grows the bubble, details and body and
            // moves the button by 30 on both axes. Text that fits changes nothing.
            float lRequiredHeight = Mathf.Ceil(lBodyWidget.font.GetHeight(mDialogueText, lWidth));
            if (lRequiredHeight > lHeight)
            {
                float lOffset = lRequiredHeight - lHeight;

                // Update the background element to accomodate the size
                EventReceiver.TriggerEvent("SetBubbleHeight", new float[] { lOffset });
                EventReceiver.TriggerEvent("SetDetailsHeight", new float[] { lOffset });
                EventReceiver.TriggerEvent("SetBodyHeight", new float[] { lOffset });
                EventReceiver.TriggerEvent("SetButtonPosition", new float[] { lOffset, lOffset });
            }
        }
    }

    internal void OnAudioLoaded(string path, object asset, object param)
    {
        // param is the audio name that OnCameraEnd passed to LoadAudioClip.
        SoundManager.Instance.AddTemporaryAudio(path, (AudioClip)asset, (string)param);
        SoundManager.Instance.Play((AudioClip)asset, SoundManager.VolumeSource.Dialogue, false);
    }

    private void ResumeTaskHandler(object param)
    {
        if (TaskController.Instance.currentPlayerTask != null && TaskController.Instance.currentPlayerTask.TaskDeliveryAudio != null)
        {
            SoundManager.Instance.Stop(TaskController.Instance.currentPlayerTask.TaskDeliveryAudio);
        }

        if (TaskController.Instance.viewingTask != null)
        {
            TaskController.Instance.viewingTask.NpcController.StopAnimationDuration();
        }

        EventReceiver.UnregisterEvent(mResumeEvent);
        
        RadialMenuManager.Instance.DeactivateCamera();
        PlayerController.isPaused = false;

        // The animation time is zeroed, since the dialogue has already paused the flow.
        mPushInfo.animationLength = 0f;

        // The deferred push is only sent if a task is still current when the dialogue closes.
        if (TaskController.Instance.currentPlayerTask != null)
        {
            NotificationService<TaskPushInfo>.Notify("TaskItemPushed", mPushInfo);
        }
        
        NotificationService<bool>.Notify("ToggleMobQuestHUD", true);
    }

    #endregion Talking
	
	public MicrogameDistanceValid IsMicrogameDistanceValid()
	{
        // Valid needs the distance to be strictly below TriggerDistance. For example, with
        // TriggerDistance 3, a distance of 3 is Invalid and 2.9 is Valid.
        if (this.microgame != null && this.microgame.MicrogameConfiguration != null)
            return (this.microgame.MicrogameConfiguration.TriggerDistance > DistanceToPlayer() ? MicrogameDistanceValid.Valid : MicrogameDistanceValid.Invalid);
		
		return MicrogameDistanceValid.None; 
	}
}

/*
 * Drives the client side of a team quest. It answers server replies and notifications for
 * creating, accepting, starting, collecting items, syncing objects, completing and eviction, and
 * it moves the player into the quest zone and back again. OnAcceptSvc and HandleLFGTimerCount
 * drive the lobby UI found under layoutName. OnStartNotify stores the player's position and sync
 * settings, applies physics overrides from the quest data and queues the zone load.
 * ReturnToGameZone undoes this through LocalCleanup and travels back, reading the fields
 * OnStartNotify filled in. Start registers two listeners that CleanUp removes, so the two calls
 * belong in pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerQuestController : BaseQuestController
{
    /// <summary>
    /// Path of the team-play lobby widget. Every FindWidget lookup in this class uses it, and each
    /// caller does nothing when the widget is absent.
    /// </summary>
    public static string layoutName = "root uiwidget TeamPlay_Layout";
    /// <summary>
    /// Event name that Start binds to ReturnToGameZone; anything that raises it on
    /// NotificationService&lt;bool&gt; sends the player out of the quest zone.
    /// </summary>
    public static string returnToGameZoneEvent = "MultiplayerReturnToZoneEvent";
    /// <summary>
    /// Read-only view of isCompleted. It is true from OnCompleteSvc until TriggerReward consumes
    /// it.
    /// </summary>
    public bool questCompleted {get { return isCompleted; }}
    /// <summary>
    /// Hold the mQuest that the user currently plays
    /// </summary>
    private MultiplayerQuest mActiveQuest;
    /// <summary>
    /// Physics overrides read from the quest's Player_Controller data in OnStartNotify.
    /// LocalCleanup removes it again and subtracts its mass, then sets it to null.
    /// </summary>
    private PlayerControllerState mActiveControllerState;
    /// <summary>
    /// Sync notifier settings captured just before the quest zone loads; LocalCleanup restores them
    /// once and then clears the field.
    /// </summary>
    private SyncNotifierState mSavedNotifierState;
    /// <summary>
    /// Where the player stood before entering the quest, recorded only when a current zone existed,
    /// and used as the return point for the zone trip in ReturnToGameZone.
    /// </summary>
    private Vector3 storedPlayerLocation;
    private Quaternion storedPlayerRotation;
    /// <summary>
    /// Optional return point and rotation from the quest data. ReturnToGameZone prefers them over
    /// the stored values, but only when both are set.
    /// </summary>
    private Vector3? cmsPlayerLocation;
    private Quaternion? cmsPlayerRotation;
    /// <summary>
    /// Set when the quest was started with no current zone; ReturnToGameZone then sends the player
    /// to the home yard and resets it.
    /// </summary>
    private bool mStartFromHomeZone;
    private bool isCompleted = false;
    /// <summary>
    /// Number of consecutive failed accepts that led to a new create request; OnAcceptSvc resets it
    /// on success or after the last retry.
    /// </summary>
    private int retry = 0;
    
    /// <summary>
    /// Passes the owning QuestManager through to the base controller; all other setup happens in
    /// Start.
    /// </summary>
    public MultiplayerQuestController(QuestManager parent) : base(parent)
    {}
    
    /// <summary>
    /// Must be called once before the quest flow starts. It wires the reward check to the end of
    /// the loading screen and the return event to ReturnToGameZone.
    /// </summary>
    public void Start()
    {
        NotificationService<bool>.AddListener(AWLoadingScreen.loadingScreenFinishedEvent, TriggerReward);
        NotificationService<bool>.AddListener(returnToGameZoneEvent, ReturnToGameZone);
    }
    
    /// <summary>
    /// Full teardown: removes the listeners added in Start, destroys the lobby widget if present
    /// and runs LocalCleanup with reset, which also puts the shared player mass back to 1.0.
    /// </summary>
    public override void CleanUp()
    {
        NotificationService<bool>.RemoveListener(AWLoadingScreen.loadingScreenFinishedEvent, TriggerReward);
        NotificationService<bool>.RemoveListener(returnToGameZoneEvent, ReturnToGameZone);
        UIWidget teamPlayRoot = UIManager.Instance.root.FindWidget(layoutName);
        if (teamPlayRoot != null)
        {
            teamPlayRoot.DestroySelf();
        }
        LocalCleanup(true);
    }
    
    /// <summary>
    /// Undoes the quest-specific player and sync changes. With reset false the mass is only reduced
    /// by this quest's share; with reset true it ends at 1.0 whatever was subtracted. Nulling both
    /// fields afterwards makes a second call a no-op for the mass and notifier restore, so the
    /// subtraction never runs twice for one addition in OnStartNotify.
    /// </summary>
    private void LocalCleanup(bool reset)
    {
        MiniGameManager.Instance.isMultiPlaying = false;
        SyncMoveController.blob = false;
        if (mActiveControllerState != null)
        {
            if(PlayerController.Instance != null)
            {
                PlayerController.Instance.RemoveControllerState(mActiveControllerState);
            }
            // A null Player_Mass subtracts zero, which mirrors the GetValueOrDefault used when the
            // mass was added.
            SyncMoveController.playerMass -= mActiveControllerState.playerMass.GetValueOrDefault();
        }
        if(mSavedNotifierState != null && SyncManager.Instance != null)
        {
            SyncManager.Instance.RestoreNotifierState(mSavedNotifierState);
        }
        if(reset)
        {
            SyncMoveController.playerMass = 1.0f;
        }
        mActiveControllerState = null;
        mSavedNotifierState = null;
    }
    
    #region Quest

    public override QuestBase GetActiveQuest()
    {
        return mActiveQuest;
    }
    public override void ClearActiveQuest()
    {
        mActiveQuest = null;
    }

    /// <summary>
    /// Forwards the participant change straight to the quest's game logic; the quest is expected to
    /// be a MultiplayerQuest here.
    /// </summary>
    public override void OnParticipantStateChanged(QuestBase quest, GSFOID playerId, ParticipantState state)
    {
        (quest as MultiplayerQuest).gameLogic.ParticipantStateChange(playerId, state);
    }
    #endregion

    #region Item
    /// <summary>
    /// Lets the base controller handle the confirmation first, then fills the lobby's player name
    /// list from the confirmed quest if the lobby widget is open.
    /// </summary>
    public override void OnPlayerConfirmedQuest(Notification notification)
    {
        base.OnPlayerConfirmedQuest(notification);
        QuestBase quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId);
        if(quest == null)
        {
            Debugger.LogError("OnPlayerConfirmedQuest: Couldn't find quest! " + notification.objectId);
            return;
        }
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if(teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.DisplayPlayerNames(quest);
        }
    }
    
    /// <summary>
    /// called when the queue for loading comes to the turning part (or to another process)
    /// </summary>
    public override void SpawnQuestItems(QuestBase quest)
    {
        if (!quest.spawned)
        {
            LoadQueue loadQueue = new LoadQueue("MultiplayerSpawning" + quest.playerQuestId);
            loadQueue.AddLoadCommand(new CheckStartFlagCollected(quest as MultiplayerQuest));
            SpawnMultiplayerQuestItems spawnQuestItems = new SpawnMultiplayerQuestItems(quest as MultiplayerQuest);
            spawnQuestItems.lastInQueue = true;
            loadQueue.AddLoadCommand(spawnQuestItems);
        }
    }
    
    /// <summary>
    /// Sends one collected item to the server as a quantity of 1, tagged with the current zone and
    /// the item's world position converted to the server's position format. The item id string is
    /// parsed as a long, so a non-numeric id throws a FormatException before any request is sent.
    /// </summary>
    public override void CollectQuestItem(TaskItem taskItem)
    {
        if (!IsAlreadyCollected(taskItem.instanceId))
        {
            GSFObjectPosition pos = AffinityConversion.ToAffinityObjectPosition(taskItem.transform.position);
            QuestManager.Instance.AddQuestItem(
                taskItem.quest.playerQuestId,
                taskItem.quest.template.oid,
                taskItem.instanceId,
                new GSFOID(long.Parse(taskItem.itemId)),
                1,
                string.Empty,
                ZoneManager.Instance.currentZone.oid,
                pos,
                null,
                null,
                string.Empty,
                null,
                null,
                OnAddQuestItemError
            );
        }
        else
        {
            Debugger.LogError("Trying to collect multi-player quest item which was already collected!");
        }
    }

    private bool IsAlreadyCollected(string uuid)
    {
        bool collected = false;
        return collected;
    }
    
    /// <summary>
    /// Turns an instance UUID into a number for logging. It joins the second and third
    /// hyphen-separated parts and parses them as hex. For example, "aa-1f-20-bb" yields "1f20",
    /// which is 7968. Fewer than three parts, or text that is not hex, gives 0.
    /// </summary>
    private long ConvertUUID(string uuid)
    {
        long id = 0;
        var strs = uuid.Split('-');
        if(strs.Length >= 3)
        {
            string strOid = strs[1] + strs[2];
            try
            {
                id = long.Parse(strOid, System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
        }
        return id;
    }
    
    /// <summary>
    /// Error callback for the AddQuestItem request in CollectQuestItem. It logs the server's
    /// message and the item's UUID reduced through ConvertUUID.
    /// </summary>
    private void OnAddQuestItemError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAddQuestItemSvc.GSFRequest rbody = request.Body as GSFAddQuestItemSvc.GSFRequest;
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        Debugger.LogError("Failed to collect multi-player quest item " + ConvertUUID(rbody.itemInstanceUUID));
    }
    #endregion

    #region Start
    /// <summary>
    /// Merges the server's start reply into the quest's local spawn list. Each local item is
    /// matched to a server item by spawnPoint, and the server's UUID and collected sequence are
    /// copied over. Items with a nonzero sequence are grouped per spawn key in a freshly built
    /// itemsToSync.
    /// </summary>
    public override void OnStartSvc(GSFStartQuestSvc.GSFResponse response, GSFStartQuestSvc.GSFRequest request, params object[] viewContext)
    {
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(request.playerQuestId) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnStartSvc: Couldn't find quest! " + request.playerQuestId);
            return;
        }
        // Replaced, not cleared, so entries from an earlier start reply never survive into this
        // one.
        quest.itemsToSync = new Dictionary<GSFOID, List<GSFSpawnedItem>>();
        foreach(var kvp in quest.spawnItems)
        {
            foreach(GSFSpawnedItem item in kvp.Value)
            {
                GSFSpawnedItem confirmedItem = response.spawnedItems.Find(o => o.spawnPoint == item.spawnPoint);
                if(confirmedItem != null)
                {
                    item.instanceUUID = confirmedItem.instanceUUID;
                    item.collectedSequence = confirmedItem.collectedSequence;
                    if (item.collectedSequence != 0)
                    {
                        Debugger.LogError(item.spawnPoint + " " + item.instanceUUID + " " + item.collectedSequence);
                    }
                    
                }
                // Checked for every item, matched or not, so an item keeps its earlier collected
                // sequence when the server sent no match for its spawn point.
                if(item.collectedSequence != 0)
                {
                    if(!quest.itemsToSync.ContainsKey(kvp.Key))
                    {
                        quest.itemsToSync.Add(kvp.Key, new List<GSFSpawnedItem>());
                    }
                    quest.itemsToSync[kvp.Key].Add(item);
                }
            }
        }
        // A quest that has already started is sent through OnStartNotify directly, using a locally
        // built LFQStartNotify notification, so it takes the same path as a server start notice.
        if(response.isStarted)
        {
            GSFPlayerNotification notificationBody = new GSFPlayerNotification();
            notificationBody.notification = new GSFNotification();
            notificationBody.notification.notificationType = (int)NotificationType.LFQStartNotify;
            notificationBody.objectId = quest.playerQuestId;
            Notification notification = new Notification(notificationBody);
            OnStartNotify(notification);
        }
    }

    /// <summary>
    /// Starts the quest for this player: closes the lobby panels, prepares the player, then queues
    /// the trip into the quest zone. The order matters: PreLoadCleanUp and the notifier save happen
    /// before the queue is built, because AdjustSyncMove in the queue receives the saved state and
    /// LocalCleanup later restores it.
    /// </summary>
    public override void OnStartNotify(Notification notification)
    {
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if(teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.HideNPCMenu();
            tpr.HideCountDown();
            tpr.HidePlayerList();
        }
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnStartNotify: Couldn't find quest! " + notification.objectId);
            return;
        }
        // Any one of these (no player controller, a visible loading screen or an active
        // TransitionQueue) removes and abandons the quest and clears the active multiplayer quest
        // instead of loading.
        if(PlayerController.Instance == null || AWLoadingScreen.isActive || TransitionManager.Instance.QueueActive("TransitionQueue"))
        {
            // If the player was unable to start the game because they got transitioned to another zone or
            // if they manually unloaded the zone, abort the quest so it doesn't get stuck in limbo.
            Debugger.LogWarning("Aborting multi-player quest due to zone transition!");
            QuestManager.Instance.RemoveFromQuestList(quest.playerQuestId);
            QuestManager.Instance.AbandonQuest(quest.playerQuestId, quest.template.oid, quest.parentLocationId, false);
            QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
            return;
        }
        // Mouse clicks stay off from here on; nothing in this class turns them back on.
        Mouse.Instance.clickingEnabled = false;
        
        QuestManager.Instance.isMultiplayerRunning = true;
        MiniGameManager.Instance.isInMinigame = false;
        PreLoadCleanUp();
        // Must precede the queue below, which hands this saved state to AdjustSyncMove as the
        // value to come back to.
        mSavedNotifierState = SyncManager.Instance.SaveNotifierState();
        //adjust the number of players to lock
        quest.numParticpantsLocked = quest.participants.Count;
        
        /// load that zone
        List<QueueableObject> queue = new List<QueueableObject>();
        // The queue runs in order: disable gameplay, a 1.5 second fade, the quest scene load, the
        // landing animation, optional controller overrides, sync tuning, the start-flag check,
        // re-enable gameplay, respawn and item spawning.
        AutoFadeTransition fadeTransition = new AutoFadeTransition();
        fadeTransition.fadeTime = 1.5f;
        TransitionScript<PlayerLandingAnimation> postLoadScript = new TransitionScript<PlayerLandingAnimation>(true);
        bool isIndoor = false;
        if(quest.isLocation)
        {
            isIndoor = true;
        }
        // Without a current zone there is no position to come back to, so the return trip goes to
        // the home yard instead.
        if(ZoneManager.Instance.currentZone != null)
        {
            storedPlayerLocation = PlayerController.Instance.position;
            storedPlayerRotation = PlayerController.Instance.rotation;
        }
        else
        {
            mStartFromHomeZone = true;
        }
        // Set for the quest load; ReturnToGameZone clears it again only when it travels to the
        // named zone.
        ZoneManager.Instance.UseOverride = true;
        TransitionScene loadScene = new TransitionScene(GameSettings.loadingCustomFullScreen, new MultiplayerGameLoader(quest, isIndoor), false);
        queue.Add(new EnableGamePlayQueue(false));
        queue.Add(fadeTransition);
        queue.Add(loadScene);
        queue.Add(postLoadScript);
        /// after load:
        /// - bring in player controller parameters
        /// - start the quest item spawning
        
        //apply player controller changes (if any)
        cmsPlayerLocation = null;
        cmsPlayerRotation = null;
        // Each child is optional; a missing one leaves that override unset on the
        // PlayerControllerState.
        TreeNode controller = quest.jsonData.FindChild("Player_Controller");
        if (controller != null)
        {
            mActiveControllerState = new PlayerControllerState();
            if (controller.GetChild("Jump_Constant") != null)
                mActiveControllerState.jumpConstant = controller.GetChild("Jump_Constant").AsFloat();
            if (controller.GetChild("Gravity") != null)
                mActiveControllerState.gravity = controller.GetChild("Gravity").AsVector3();
            if (controller.GetChild("Player_Mass") != null)
                mActiveControllerState.playerMass = controller.GetChild("Player_Mass").AsFloat();
            if (controller.GetChild("Jump_Forward_Speed") != null)
                mActiveControllerState.jumpForwardSpeed = controller.GetChild("Jump_Forward_Speed").AsFloat();
            if (controller.GetChild("Run_Speed") != null)
                mActiveControllerState.runSpeed = controller.GetChild("Run_Speed").AsFloat();
            // Queued after the scene load entries, so the overrides apply in the new zone.
            queue.Add(new AdjustPlayerController(mActiveControllerState));
            GetPlayerPosition(controller);

            // Adds this quest's mass to the shared total. LocalCleanup subtracts the same value
            // later, so the two must stay paired. A missing Player_Mass counts as zero.
            SyncMoveController.playerMass += mActiveControllerState.playerMass.GetValueOrDefault();
        }

        // The first argument is the state saved above; the second is the set of values applied
        // while the quest runs.
        queue.Add(new AdjustSyncMove(mSavedNotifierState, new SyncNotifierState(0.1f, 0.2f, 0.1f)));
        queue.Add(new CheckStartFlagCollected(quest));
        queue.Add(new EnableGamePlayQueue(true));
        queue.Add(new MultiPlayerRespawn());
        queue.Add(new SpawnMultiplayerQuestItems(quest));

        // The queue name includes the quest id, so each quest's transition gets its own name.
        TransitionManager.Instance.ProcessQueue(queue, "MultiplayerTransition" + quest.playerQuestId);
        LDScriptManager.Instance.taskItemState = LDScriptManager.TaskItemState.Default;
        SyncMoveController.blob = true; //overiding spring bay home because we restore notifier state with the alaska default.
    }
    
    /// <summary>
    /// Ends whatever the player was doing in the current zone before the quest zone loads: tasks,
    /// fishing, reward sequences, windows, home edit mode, the dressing area, dialogs and friend
    /// invitations. It also turns off Mobquest event handling.
    /// </summary>
    private void PreLoadCleanUp()
    {
        // clear the current task
        if (TaskController.Instance.currentPlayerTask != null)
        {
            // For a mission the current player task is quit; in every other case the call passes
            // currentTask instead.
            if (TaskController.Instance.currentPlayerTask.taskCategory == Task.TaskCategory.Mission)
            {
                TaskController.Instance.QuitTask(TaskController.Instance.currentPlayerTask, true);
            }
            else
            {
                TaskController.Instance.QuitTask(TaskController.Instance.currentTask, true);
            }
        }
        // disable the multiplayer controller if needed
        NotificationService<GSFOID>.Notify("BeginZoneTransition", null);
        //stop active action
        ActionItemManager.Instance.CancelAction(ItemType.Fishing);
        RewardSequenceManager.Instance.StopSequence();
        RewardSequenceAsyncManager.Instance.StopSequence();
        
        HUDManager.Instance.CloseWindows(true);
        //you can't pass Mario kart if you're locked in the edit trailer
        HUDManager.Instance.CloseSpecialWindows();
        //disable the home edit mode if it's up
        if(BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play)
        {
            BuilderOptions.Instance.OnModeChanged(BuilderOptions.EditMode.Play);
            UIWidget editLayout = UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout");
            if(editLayout != null)
            {
                editLayout.DestroySelf();
            }
        }
        //disable the dress avatar feature if it's up
        if(DressAvatarManager.Instance != null && DressAvatarManager.Instance.AvatarSwitcher != null && DressAvatarManager.Instance.AvatarSwitcher.Avatars != null)
        {
            USDressingArea.DestroyDressingArea();
        }
        //prevent lingering dialogs
        if (MessageDialogManager.Instance != null)
        {
            MessageDialogManager.Instance.ClearQueue();
        }
        //cancel any pending friend requests
        FriendManager.Instance.CancelInvitation();
        //Disable Respawn button showing
        USResumePlayer.ResumePlayer(true);
        QuestManager.Instance.EnableEventHandling(QuestType.Mobquest, false);
    }

    /// <summary>
    /// Reads an optional return point and rotation from the quest's Player_Controller node. The
    /// rotation is stored as Euler angles, so (0, 90, 0) becomes a 90 degree turn about the Y axis.
    /// A missing child sets the matching field to null, and ReturnToGameZone then ignores both.
    /// </summary>
    private void GetPlayerPosition(TreeNode node)
    {
        TreeNode posChild = node.FindChild("Player_Position");
        if (posChild != null)
        {
            cmsPlayerLocation = posChild.AsVector3();
        }
        else
        {
            cmsPlayerLocation = null;
        }
        TreeNode rotChild = node.FindChild("Player_Rotation");
        if (rotChild != null)
        {
            cmsPlayerRotation = Quaternion.Euler(rotChild.AsVector3());
        }
        else
        {
            cmsPlayerRotation = null;
        }
    }
    #endregion

    #region Create
    /// <summary>
    /// After the base handling, the freshly created quest becomes the active one, looked up by the
    /// instance id in the reply.
    /// </summary>
    public override void OnCreateSvc(GSFCreateQuestSvc.GSFResponse response, GSFCreateQuestSvc.GSFRequest request)
    {
        base.OnCreateSvc(response, request);
        mActiveQuest = QuestManager.Instance.GetQuestByInstanceId(response.playerQuestId) as MultiplayerQuest;
    }
    #endregion

    #region Accept
    /// <summary>
    /// Handles the accept reply. A refused accept drops the local quest and asks the lobby to
    /// create it again. Once accepted, the reply decides whether to abandon and recreate, to go
    /// straight to the group UI, or to ask the server for the lobby countdown.
    /// </summary>
    public override void OnAcceptSvc(GSFAcceptQuestSvc.GSFResponse response, GSFAcceptQuestSvc.GSFRequest request)
    {
        base.OnAcceptSvc(response, request);
        Debug.Log(request.playerQuestID);
        if (!response.isAccepted)
        {
            Debugger.Log("Failed to accept and retry " + request.questID + " " + retry);
            QuestManager.Instance.RemoveFromQuestList(request.playerQuestID);
            // Post-increment compares the old value. Failures with retry at 0, 1 and 2 recreate
            // the quest (three retries); the fourth failure sees 3, clears the lobby's processing
            // flag and resets the counter.
            if (retry++ < 3)
            {
                UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
                if (teamPlayLayout != null)
                {
                    USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
                    tpr.CreateQuest(request.questID);
                }
            }
            else
            {
                ClearProcessingFlag();
                retry = 0;
            }
            return;
        }
        retry = 0;
        // A quest that is already playable is not rejoined. The local instance is removed and
        // abandoned, and on success AbandonOldInstanceResponseHandler has the lobby create a new
        // quest with the same questID.
        if (response.canPlay)
        {
            Debugger.Log("Not rejoin if the quest is started");
            QuestManager.Instance.RemoveFromQuestList(request.playerQuestID);
            QuestManager.Instance.AbandonQuest(request.playerQuestID, request.questID, request.locationID, false, AbandonOldInstanceResponseHandler, ServerErrorHandler);
            QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
        }
        else
        {
            // From here canPlay is false, and the accepted quest becomes the active one.
            MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(request.playerQuestID) as MultiplayerQuest;
            mActiveQuest = quest;
            // The server reports enough players to start, so the start-ready notice is built
            // locally and handled right away, after the lobby's processing flag is cleared.
            if (response.canStart && !response.canPlay)
            {
                Debug.Log("CAN START ALREADY....");
                GSFPlayerNotification notificationBody = new GSFPlayerNotification();
                notificationBody.notification = new GSFNotification();
                notificationBody.notification.notificationType = (int)NotificationType.LFQStartReady;
                notificationBody.objectId = quest.playerQuestId;
                Notification notification = new Notification(notificationBody);
                ClearProcessingFlag();
                OnMinPlayersToStartReachedNotify(notification);
            }
            else if (response.canPlay)
            {
                Debug.Log("CAN PLAY ALREADY....");
                GSFPlayerNotification notificationBody = new GSFPlayerNotification();
                notificationBody.notification = new GSFNotification();
                notificationBody.notification.notificationType = (int)NotificationType.LFQStartNotify;
                notificationBody.objectId = quest.playerQuestId;
                Notification notification = new Notification(notificationBody);
                ClearProcessingFlag();
                OnMinPlayersToPlayReachedNotify(notification);
            }
            else
            {
                // The rule name is assembled from fixed parts and passed to GetRuleCount; the
                // reply goes to HandleLFGTimerCount and errors go to ServerErrorHandler.
                string name = "Create" + "@" + "Evaluate:" + "CreateTime" + "." + "Time" + "." + "MilliSecond";
                QuestManager.Instance.GetRuleCount(mActiveQuest.playerQuestId, mActiveQuest.template.oid, mActiveQuest.parentLocationId, name, null, false, HandleLFGTimerCount, ServerErrorHandler);
            }
        }
    }
    
    /// <summary>
    /// Success callback for the abandon sent from OnAcceptSvc. It reads the questID from the
    /// original request and has the lobby create a new quest for it.
    /// </summary>
    private void AbandonOldInstanceResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if (teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.CreateQuest((request.Body as GSFAbandonQuestSvc.GSFRequest).questID);
        }
    }
    #endregion

    #region Abandon

    /// <summary>
    /// Acts only when an active quest exists and the player is inside that quest's instance,
    /// meaning the current building id equals the abandoned playerQuestID. It detaches the quest
    /// prop, aborts the game logic and leaves the zone.
    /// </summary>
    public override void OnAbandonSvc(GSFAbandonQuestSvc.GSFResponse response, GSFAbandonQuestSvc.GSFRequest request, params object[] viewContext)
    {
        if (mActiveQuest != null && ZoneManager.Instance.currentBuildingId != null && ZoneManager.Instance.currentBuildingId.Equals(request.playerQuestID))
        {
            MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(request.playerQuestID) as MultiplayerQuest;
            quest.DetachQuestProp();
            quest.gameLogic.AbortGame();
            ReturnToGameZone(true);
            
        }
    }

    #endregion

    #region Complete

    /// <summary>
    /// Passes the completion reply to the game logic when one exists, then marks the controller
    /// completed. The mark keeps isMultiplayerRunning set through ReturnToGameZone, so
    /// TriggerReward can show the reward once the next loading screen finishes.
    /// </summary>
    public override void OnCompleteSvc(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request, params object[] viewContext)
    {
        base.OnCompleteSvc(response, request);
        Debugger.LogWarning("OnCompleteSvc");
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(request.playerQuestId) as MultiplayerQuest;
        if (quest != null && quest.gameLogic != null)
        {
            Debugger.LogWarning("quest.gameLogic.QuestComplete");
            quest.gameLogic.QuestComplete(response, request);
        }
        isCompleted = true;
    }
    #endregion

    #region Notification

    public override void OnMinPlayersToStartNotReachedNotify(Notification notification)
    {
        Debugger.Log("OnMinPlayersToStartNotReachedNotify");
    }

    /// <summary>
    /// Marks the quest ready and swaps the lobby countdown for the group UI.
    /// </summary>
    public override void OnMinPlayersToStartReachedNotify(Notification notification)
    {
        Debugger.Log("OnMinPlayersToStartReachedNotify");
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnMinPlayersToStartReachedNotify: Couldn't find quest! " + notification.objectId);
            return;
        }
        quest.lfgReady = true;
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if (teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.HideCountDown();
            tpr.ShowGroupUI(quest);
        }
    }

    /// <summary>
    /// Like the start-reached case, but it marks the quest for re-entry and preloads its info.
    /// reEntry is set only when the lobby widget is open.
    /// </summary>
    public override void OnMinPlayersToPlayReachedNotify(Notification notification)
    {
        Debugger.Log("OnMinPlayersToPlayReachedNotify");
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnMinPlayersToPlayReachedNotify: Couldn't find quest! " + notification.objectId);
            return;
        }
        quest.lfgReady = true;
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if (teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.HideCountDown();
            quest.reEntry = true;
            tpr.PreloadQuestInfo(quest);
        }
    }

    /// <summary>
    /// Puts the quest back in the quest list with the third argument true, then asks the manager to
    /// complete it on behalf of the notification's sending object.
    /// </summary>
    public override void OnCompleteNotify(Notification notification)
    {
        Debugger.LogWarning("OnCompleteNotify");
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId) as MultiplayerQuest;
        if (quest == null) {
            Debugger.LogError("OnCompleteNotify: Couldn't find quest! " + notification.objectId);
            return;
        }
        Debugger.LogWarning("QUEST COMPLETED! " + notification.objectId);
        QuestManager.Instance.AddToQuestList(quest.playerQuestId, quest, true);
        QuestManager.Instance.CompleteQuest(quest.playerQuestId, quest.template.oid, notification.sendingObjectId);
    }

    public override void OnFailNotify(Notification notification)
    {
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.objectId) as MultiplayerQuest;
        if (quest != null)
        {
            quest.gameLogic.QuestFailed(notification);
        }
    }

    /// <summary>
    /// Removes the win/lose layout if it is showing, then runs the same return path used for an
    /// abort.
    /// </summary>
    public override void OnEvictNotify(GSFEvictNotify notification)
    {
        Debugger.Log("OnEvictNotify: you are evicted from the zone");
        UIFrame multiCompleteLayout = UIManager.Instance.root.FindWidget("root uiwidget TeamAdventure_WinLose_Layout") as UIFrame;
        if (multiCompleteLayout != null)
        {
            multiCompleteLayout.DestroySelf();
        }
        ReturnToGameZone(true);
    }

    /// <summary>
    /// Ignored unless there is an active quest whose instance is the current building; a null
    /// playerQuestId skips the building check. A known participant is flagged as gone, listeners on
    /// QuestParticipantsChanged are told, and the game logic sees the player move to
    /// ParticipantState.None.
    /// </summary>
    public override void OnSyncPlayerRemovedNotify(GSFRemovePlayerNotify notification)
    {
        MultiplayerQuest activeQuest = GetActiveQuest() as MultiplayerQuest;
        if (activeQuest == null)
        {
            return;
        }
        if(activeQuest.playerQuestId != null && !activeQuest.playerQuestId.Equals(ZoneManager.Instance.currentBuildingId))
        {
            return;
        }
        GSFRemovePlayerNotify.GSFRequest rBody = notification.Body as GSFRemovePlayerNotify.GSFRequest;
        if (activeQuest.participants.ContainsKey(rBody.pid))
        {
            activeQuest.participants[rBody.pid].playerLeft = true;
            NotificationService<QuestBase>.Notify("QuestParticipantsChanged", activeQuest);
            if (activeQuest.gameLogic != null)
            {
                activeQuest.gameLogic.ParticipantStateChange(rBody.pid, ParticipantState.None);
            }
        }
    }
    
    public override void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
    {
        MultiplayerQuest activeQuest = GetActiveQuest() as MultiplayerQuest;
        if (activeQuest == null)
            return;
        if (activeQuest.gameLogic != null)
        {
            activeQuest.gameLogic.OnSyncPlayerAction(request);
        }
    }

    /// <summary>
    /// Sorts a collection notice by the collected template id: the start flag spawns the quest
    /// items once, the end, fail and intro flags are only logged, and any other id is treated as a
    /// collectible. Whatever the branch, the game logic gets the notice at the end.
    /// </summary>
    public override void OnQuestItemCollected(Notification notification)
    {
        base.OnQuestItemCollected(notification);
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notification.sendingObjectId) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnQuestItemCollected: Couldn't find quest! " + notification.sendingObjectId);
            return;
        }
        if(notification.objectId2 == quest.startFlagId)
        {
            if(!quest.spawned)
            {
                Debugger.LogWarning("Receiving StartFlag " + quest.startFlagId + " " + System.DateTime.Now);
                QuestManager.Instance.SpawnQuestItems(quest);
                // Tells ButtonPressed listeners that the start flag has been taken.
                NotificationService<bool>.Notify("ButtonPressed", true);
            }
        }
        else if(notification.objectId2 == quest.endFlagId || notification.objectId2 == quest.failFlagId || notification.objectId2 == quest.introFlagId)
        {
            Debugger.LogWarning("Receiving End/Intro/FailedFlag " + notification.objectId2 + " " + System.DateTime.Now);
        }
        else
        {
            //update the goal count
            EventReceiver.TriggerEvent("QuestCollectionAmount", quest.GetTotalCollectAmount(notification.objectId2).ToString());
            
            // Finds the spawned object whose TaskItem instance UUID maps to the same object number
            // as the notification's object id.
            if (quest.spawnedObjects != null)
            {
                GameObject obj = null;
                foreach (GameObject go in quest.spawnedObjects)
                {
                    if (go != null)
                    {
                        TaskItem item = go.GetComponent<TaskItem>();
                        if (item != null && AffinityConversion.UUIDToOID(item.instanceId).ObjectNumber == notification.objectId.ObjectNumber)
                        {
                            obj = go;
                            break;
                        }
                    }
                }
                if (obj != null)
                {
                    // The next item is spawned before the collected one is detached. If the spawn
                    // point is missing from spawnPoints, the detach loop below is skipped.
                    if (quest.spawnPoints.ContainsKey(notification.objectId2) &&
                        quest.spawnPoints[notification.objectId2].allowRespawn)
                    {
                        quest.spawnPoints[notification.objectId2].SpawnNext(quest, false);
                    }
                    // The foreach below belongs to this if. It detaches obj from the first spawn
                    // point that holds it and stops there.
                    if (quest.spawnPoints.ContainsKey(notification.objectId2))
                    foreach(SpawnPoint item in quest.spawnPoints[notification.objectId2].Sps)
                    {
                        if (item.attachedObjects.Contains(obj))
                        {
                            item.DetachObject(obj);
                            break;
                        }
                    }
                    quest.spawnedObjects.Remove(obj);
                    
                    // Objects with an LDSimpleTrigger are not destroyed; their script is started
                    // with collection turned off. Objects without one are destroyed.
                    LDSimpleTrigger ldst = obj.GetComponent<LDSimpleTrigger>();
                    if (ldst != null)
                    {
                        ldst.addCollectableItem = false;
                        ldst.ForceStartScript(false);
                    }
                    else
                    {
                        GameObject.Destroy(obj);
                    }
                }
                else if (quest.spawnPoints.ContainsKey(notification.objectId2))
                {
                    quest.spawnPoints[notification.objectId2].Disable(notification.objectId.ObjectNumber);
                    quest.spawnPoints[notification.objectId2].SpawnNext(quest, false);
                }
            }
            else
            {
                // With no spawned objects, the matching spawn item is recorded in itemsToSync
                // under its spawn key, the same grouping OnStartSvc builds.
                foreach (var kvp in quest.spawnItems)
                {
                    foreach (GSFSpawnedItem item in kvp.Value)
                    {
                        if (AffinityConversion.UUIDToOID(item.instanceUUID).ObjectNumber ==
                            notification.objectId.ObjectNumber)
                        {
                            item.collectedSequence = quest.itemsToSync.Count;
                            if (!quest.itemsToSync.ContainsKey(kvp.Key))
                            {
                                quest.itemsToSync.Add(kvp.Key, new List<GSFSpawnedItem>());
                            }
                            quest.itemsToSync[kvp.Key].Add(item);
                            Debugger.LogError("ADD" + item.spawnPoint + " " + item.instanceUUID + " " +
                                              item.collectedSequence);
                        }
                    }
                }
            }
        }
        if (quest.gameLogic != null)
        {
            quest.gameLogic.QuestItemCollected(notification);
        }
    }
    #endregion

    #region sync_object

    /// <summary>
    /// Action 1 replaces the quest's sync object list with the server's. Action 2 copies state and
    /// version onto existing entries with the same instanceID, and drops updates that have no
    /// match. Other actions change nothing.
    /// </summary>
    public override void OnManageSyncObjectsSvc(GSFManageSynchronizedObjectsSvc.GSFResponse response, GSFManageSynchronizedObjectsSvc.GSFRequest request, params object[] viewContext)
    {
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(request.playerQuestID) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnManageSyncObjectsSvc: Couldn't find quest! " + request.playerQuestID);
            return;
        }
        if(request.action == 1)
        {//REGISTER_VIEW
            quest.syncObjects = response.synchObjects;
            Debug.Log("******SYNC OBJECTS REGISTERED");
            foreach (GSFSynchronizableObject item in quest.syncObjects)
            {
                Debug.Log("----id:" + item.instanceID 
                        + " --ver: " + item.version
                        + " --state: " + item.state["PushState"]);
            }
        }
        else if (request.action == 2)
        {//SETTING
            Debug.Log("Response: **** UPADTING " + response.synchObjects.Count + " OBJECTS...");
            Debug.Log("Response: quest.syncObjects " + quest.syncObjects.Count + " OBJECTS...");
            foreach (GSFSynchronizableObject item in response.synchObjects)
            {
                foreach (GSFSynchronizableObject existing in quest.syncObjects)
                {
                    if (existing.instanceID == item.instanceID)
                    {
                        Debug.Log("OLD STATE: " + existing.state + " NEW STATE: " + item.state);
                        existing.state = item.state;
                        existing.version = item.version;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a server state change to the matching sync object, then drives the level trigger
    /// tied to it. Every state value is copied, and the last one, parsed as an integer, becomes the
    /// synced stage. For example, a state of {"PushState": "2"} sets the trigger's stage to 2 and
    /// fires each ItemStateChange behaviour numbered 2.
    /// </summary>
    public override void OnChangeObjectStateNotify(GSFChangeObjectNotify.GSFRequest notificationRequest)
    {
        base.OnChangeObjectStateNotify(notificationRequest);
        Debug.Log("Notify***** Object State Change Notify OID " + notificationRequest.instanceId + " VERSION " + notificationRequest.ver);
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(notificationRequest.lid) as MultiplayerQuest;
        if(quest == null)
        {
            Debugger.LogError("OnChangeObjectStateNotify: Couldn't find quest! " + notificationRequest.lid);
            return;
        }
        foreach (GSFSynchronizableObject item in quest.syncObjects)
        {
            Debug.Log("All GSFSynchronizableOblects (same as Notify OID) = " + item.instanceID);
            // Starts at -1 for each object, so an empty state leaves the trigger's stage
            // unchanged.
            int syncedStage = -1;
            if (item.instanceID == notificationRequest.instanceId)
            {
                foreach (KeyValuePair<string, string> kvp in notificationRequest.state)
                {
                    Debug.Log("OLD STATE On Client Changed from : " + item.state[kvp.Key] + "to NEW STATE From Server: " + kvp.Value);
                    item.state[kvp.Key] = kvp.Value.ToString();
                    syncedStage = int.Parse(kvp.Value);
                }
                item.version = notificationRequest.ver;
                LDMultiStageTrigger ldmst = null;
                // The trigger is looked up by the sync object's uniqueName parsed as an integer;
                // int.Parse throws if that name is not a number.
                LDMultiStageTrigger.AllLDMSTs.TryGetValue(int.Parse(item.uniqueName), out ldmst);
                if (ldmst != null)
                {
                    Debug.Log("Found the unique ldmst");
                    if (syncedStage >= 0)
                    {
                        ldmst.stage = syncedStage;
                    }
                    LDItemBehaviour[] behaviours = ldmst.gameObject.GetComponents<LDItemBehaviour>();
                    foreach (LDItemBehaviour behaviour in behaviours)
                    {
                        if (behaviour.behaviourType == LDItemBehaviour.BehaviourType.ItemStateChange &&
                            behaviour.ItemStateElementNumber == syncedStage)
                        {
                            Debug.Log("got the ld item behaviour with itemstateelementnumber = " + syncedStage);
                            LDSimpleTrigger[] ldtriggers = ldmst.gameObject.GetComponents<LDSimpleTrigger>();
                            foreach (LDSimpleTrigger ldtrigger in ldtriggers)
                            {
                                // Only triggers whose script name equals the behaviour's callback
                                // are force-started.
                                if (ldtrigger.scriptName == behaviour.ItemStateChangeCallback)
                                {
                                    Debug.Log("force triggering LDST with name = " + ldtrigger.scriptName);
                                    ldtrigger.ForceStartScript(false);
                                }
                            }
                        }
                    }
                }
                // Instance ids are treated as unique, so the scan stops at the first match.
                break;
            }
        }
        if (quest.gameLogic != null)
        {
            quest.gameLogic.ObjectStateChange(notificationRequest);
        }
    }

    /// <summary>
    /// Logs each participant's total of collected items whose template is one of the game logic's
    /// collectables. For example, entries of 2 and 3 where only the first template counts log 2.
    /// The local player is marked by comparing its sync player object with the controller's game
    /// object.
    /// </summary>
    public override void DebugQuestProgress(GSFOID playerQuestId)
    {
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(playerQuestId) as MultiplayerQuest;
        if(quest != null)
        {
            string output = "Current progress for multi-player quest with " + quest.participants.Count + " participant(s):\r\n";
            int total = 0;
            foreach(KeyValuePair<GSFOID, QuestParticipant> playerProgress in quest.participants)
            {
                int progress = 0;
                foreach(QuestParticipant.QuestItemCollectInfo info in playerProgress.Value.collectedItems)
                {
                    if(quest.gameLogic.collectableIds.Contains(info.templateId))
                    {
                        progress += info.quantity;
                    }
                }
                output += playerProgress.Key + " collected " + progress;
                if(PlayerInstancesManager.Instance.GetSyncPlayer(playerProgress.Key.ToLong()) == PlayerController.Instance.gameObject)
                {
                    output += " (player)";
                }
                output += "\r\n";
                total += progress;
            }
            output += "Total collected = " + total + "\r\n";
            Debugger.LogError(output);
        }
    }
    
    #endregion sync_object
    
    #region Utility
    /// <summary>
    /// Runs whenever the loading screen finishes, but acts only once per completion: it clears
    /// isCompleted before loading the reward layout, so the next loading screen does nothing.
    /// </summary>
    private void TriggerReward(bool param)
    {
        if(QuestManager.Instance.isMultiplayerRunning && isCompleted)
        {
            isCompleted = false;
            DownloadManager.LoadAsset("UI/Layouts/CosmicCrystalsReward_Layout.txt", RewardLayoutLoaded, typeof(TreeNode));
        }
    }
    
    /// <summary>
    /// Builds the reward UI from the loaded layout tree.
    /// </summary>
    private void RewardLayoutLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }

    /// <summary>
    /// Handles the GetRuleCount reply sent from OnAcceptSvc. A positive count on a quest not yet
    /// ready shows a countdown with that count. A count of zero, or a quest already marked ready,
    /// shows the group UI instead.
    /// </summary>
    private void HandleLFGTimerCount(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleCountSvc.GSFResponse rBody = response.Body as GSFGetRuleCountSvc.GSFResponse;
        MultiplayerQuest quest = QuestManager.Instance.GetQuestByInstanceId(rBody.instanceID) as MultiplayerQuest;
        //actually this would return when the number of players is not satisfying and it would start immediately when it does
        if(rBody.count > 0 && !quest.lfgReady)
        {
            UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
            if (teamPlayLayout != null)
            {
                USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
                tpr.DisplayCountDown(quest, (int)rBody.count);
            }            
        }
        else
        {
            UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
            if(teamPlayLayout != null)
            {
                USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
                tpr.HideCountDown();
                tpr.ShowGroupUI(quest);
            }
        }
    }
    
    private void RemoveLFGTimer()
    {
        USTeamPlayRoot tpr = UIManager.Instance.root.FindWidget(layoutName).GetScript<USTeamPlayRoot>();
        tpr.HideCountDown();
    }

    /// <summary>
    /// Shared error callback: logs the server message and clears the lobby's processing flag so the
    /// lobby can send a new request.
    /// </summary>
    private void ServerErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        ClearProcessingFlag();
    }
    
    /// <summary>
    /// Clears the lobby's processingQuest flag; it does nothing when the lobby widget is closed.
    /// </summary>
    private void ClearProcessingFlag()
    {
        UIWidget teamPlayLayout = UIManager.Instance.root.FindWidget(layoutName);
        if(teamPlayLayout != null)
        {
            USTeamPlayRoot tpr = teamPlayLayout.GetScript<USTeamPlayRoot>();
            tpr.processingQuest = false;
        }
    }

    /// <summary>
    /// Leaves the quest zone: hides the multiplayer HUD, removes the quest layouts and skin, undoes
    /// the player and sync changes without resetting the mass, unpauses, then travels. A return
    /// point from the quest data wins. Otherwise a quest started without a zone goes to the home
    /// yard, and any other quest returns to the stored position in the zone named "Spring Bay".
    /// </summary>
    private void ReturnToGameZone(bool param)
    {
        HUDManager.Instance.ToggleMultiPlayerHUD(false);
        //get rid of MultiplayerQuestBarController
        UIWidget treatBarWidget = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if(treatBarWidget != null)
        {
            treatBarWidget.DestroySelf();
        }
        treatBarWidget = UIManager.Instance.root.FindWidget("root uiwidget RuneIMP_Layout");
        if(treatBarWidget != null)
        {
            treatBarWidget.DestroySelf();
        }
        UIManager.Instance.RemoveSkin("UI/Skins/CosmicCrystals_Texture.txt");
        LocalCleanup(false);
        PlayerController.IsUIPaused = false;
        MiniGameManager.Instance.UnpauseGame();
        //try to go back to previous location
        if(cmsPlayerLocation != null && cmsPlayerRotation != null)
        {
            storedPlayerLocation = cmsPlayerLocation.Value;
            storedPlayerRotation = cmsPlayerRotation.Value;
            mStartFromHomeZone = false;
        }
        if (mStartFromHomeZone)
        {
            mStartFromHomeZone = false;
            ZoneManager.Instance.TravelToHomeYard(true, null);
        }
        else
        {
            if(ZoneManager.Instance != null)
            {
                // Travel happens only if a zone with this exact name is in the dictionary;
                // otherwise no travel is requested.
                foreach(GSFZone zone in ZoneManager.Instance.ZoneDictionary.Values)
                {
                    if(zone.name == "Spring Bay")
                    {
                        ZoneManager.Instance.UseOverride = false;
                        ZoneManager.Instance.TravelToZone(
                            zone.oid,
                            true,
                            null,
                            false,
                            storedPlayerLocation,
                            storedPlayerRotation
                        );
                        break;
                    }
                }
            }
        }
        // we go back only when the game is finished/aborted
        // if not we don't
        if(!isCompleted)
        {
            QuestManager.Instance.isMultiplayerRunning = false;
            mActiveQuest = null;
        }
        LDScriptManager.Instance.taskItemState = LDScriptManager.TaskItemState.Default;
    }
    #endregion Utility
}

/*
 * Runs the client side of mob quests, one stage calling the next: create, accept, start, spawn
 * items, collect, complete, then show the award. The server callbacks pass each quest back through
 * the parent QuestManager, and the accept and start steps call the next handler directly.
 * Completions and award displays that cannot run yet wait in two queues, which FrameUpdate drains
 * on the "FrameUpdate100" notification once canCompleteQuest or canDisplayAward allows it. The
 * controller also works out the current leader from participant progress and moves a crown object
 * between players. Start must run first to register the notification listeners, and CleanUp
 * removes them and resets the shared state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobquestController : BaseQuestController
{
    /// <summary>
    /// Pending quests between the create request and its response, keyed by template oid. The field
    /// is static, so every instance shares it. OnCreateSvc reads an entry by request.questID and
    /// removes it by template oid.
    /// </summary>
    public static new Dictionary<GSFOID, Mobquest> creatingMobQuest = new Dictionary<GSFOID, Mobquest>();
    /// <summary>
    /// Name given to the crown object when it is parented under a player. It is also the key that
    /// FindChild uses to locate or remove the crown.
    /// </summary>
    public const string cLeaderCrown = "LeaderCrown";
    private const string mRewardLayout = "UI/Layouts/MobQuestReward_Layout.txt";

    /// <summary>
    /// Quest whose HUD is currently shown. It is cleared on leaving the task area, on completing
    /// the active quest, and on a zone reset.
    /// </summary>
    private Mobquest mActiveQuest = null;
    /// <summary>
    /// Quest with a CompleteQuest request in flight. While it is non-null, canCompleteQuest is
    /// false, so only one completion is sent at a time. ClearCompletedQuest or OnAbandonSvc
    /// releases it.
    /// </summary>
    private Mobquest mCurrentCompletingQuest = null;
    /// <summary>
    /// Completions that were held back by canCompleteQuest or by the completion delay. FrameUpdate
    /// sends them one per call.
    /// </summary>
    private Queue<Mobquest> mCompleteQuestQueue = new Queue<Mobquest>();
    /// <summary>
    /// Completed quests that earned an award while canDisplayAward was false or another award was
    /// showing. FrameUpdate dequeues them in order.
    /// </summary>
    private Queue<Mobquest> mCompletedMobQuests = new Queue<Mobquest>();
    /// <summary>
    /// Quest whose award is queued through NotificationQueue but not yet shown. DisplayAward
    /// consumes it and sets it back to null.
    /// </summary>
    private Mobquest mAwardMobQuest = null;
    /// <summary>
    /// Quest templates fetched for in-progress events, keyed by template oid. A later fetch
    /// replaces an earlier entry. They back the details view, template-path lookups and the outro
    /// text when an event ends.
    /// </summary>
    private Dictionary<GSFOID, Mobquest> mTemplateList = new Dictionary<GSFOID, Mobquest>();
    /// <summary>
    /// Crown prefab, loaded lazily by UpdateLeader on first use and then cloned for leaders.
    /// </summary>
    private GameObject mCrownAsset;
    private MobQuestUI mUIScript = new MobQuestUI();
    /// <summary>
    /// When false, OnEventInProgressNotify drops incoming events.
    /// </summary>
    private bool mHandleEvents = false;
    /// <summary>
    /// Detail-loading queues still in flight. They are kept so that ClearMobQuestQueues can cancel
    /// them.
    /// </summary>
    private List<LoadQueue> mMobQuestQueues = new List<LoadQueue>();
    /// <summary>
    /// True from the moment DisplayAward starts loading the reward layout until FrameUpdate sees
    /// that neither reward layout widget exists anymore.
    /// </summary>
    private bool mDisplayingAward = false;
    /// <summary>
    /// Earliest Time.time at which a queued completion may be sent. Each completion notification
    /// overwrites it, so the most recent delay gates the whole queue.
    /// </summary>
    private float mCompletionTime = 0.0F;

    public MobquestController(QuestManager parent) : base(parent)
    { }

    /// <summary>
    /// False while a loading screen is up, while multiplayer is running, while a mission is
    /// completing, or while another mob quest completion is still waiting for its response.
    /// </summary>
    public bool canCompleteQuest
    {
        get
        {
            if (AWLoadingScreen.isActive || parent.isMultiplayerRunning)
                return false;

            if (MissionController.Instance.AlreadyCompletingMission)
                return false;

            if (mCurrentCompletingQuest != null)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Awards show only when missions can complete, no mission, task or building task is current,
    /// no mission completion is running, and neither the loading screen nor the fishing UI is
    /// active.
    /// </summary>
    public bool canDisplayAward
    {
        get
        {
            return MissionController.Instance.CanCompleteMissions && !MissionController.Instance.AlreadyCompletingMission
                && TaskController.Instance.currentMission == null && TaskController.Instance.currentTask == null && TaskController.Instance.currentBuildingTask == null
                && !AWLoadingScreen.isActive && !FishingGameState.fishingUIActive;
        }
    }

    /// <summary>
    /// Each listener registered here has a matching removal in CleanUp. Both lists must stay in
    /// step, or stale handlers stay subscribed.
    /// </summary>
    public void Start()
    {
        NotificationService<Mobquest>.AddListener("UpdateMobQuestLeader", UpdateLeader);
        NotificationService<bool>.AddListener("MobQuestCancelItemDelivery", CancelItemDelivery);
        NotificationService<bool>.AddListener("RespawnMobIfNeeded", RespawnIfNeeded);
        NotificationService<bool>.AddListener("EnableMobQuestHud", EnableMobQuestHud);
        NotificationService<bool>.AddListener("ToggleMobQuestHUD", ShowMobQuestHud);
        NotificationService<USToggleMobDetails.UIQuestDetails>.AddListener("ShowMobUIDetails", ShowUIDetails);
        NotificationService<float>.AddListener("FrameUpdate100", FrameUpdate);
        NotificationService<GSFOID>.AddListener("BeginZoneTransition", OnZoneTransition);
        NotificationService<SpawnPoint>.AddListener("SpawnObjectDetached", CheckRespawns);
        GamePlayQueue.Instance.Initialize();
    }

    public override void CleanUp()
    {
        NotificationService<Mobquest>.RemoveListener("UpdateMobQuestLeader", UpdateLeader);
        NotificationService<bool>.RemoveListener("MobQuestCancelItemDelivery", CancelItemDelivery);
        NotificationService<bool>.RemoveListener("RespawnMobIfNeeded", RespawnIfNeeded);
        NotificationService<bool>.RemoveListener("EnableMobQuestHud", EnableMobQuestHud);
        NotificationService<bool>.RemoveListener("ToggleMobQuestHUD", ShowMobQuestHud);
        NotificationService<USToggleMobDetails.UIQuestDetails>.RemoveListener("ShowMobUIDetails", ShowUIDetails);
        NotificationService<float>.RemoveListener("FrameUpdate100", FrameUpdate);
        NotificationService<GSFOID>.RemoveListener("BeginZoneTransition", OnZoneTransition);
        NotificationService<SpawnPoint>.RemoveListener("SpawnObjectDetached", CheckRespawns);
        
        // The static pending-create map is cleared as well, so any create response that arrives
        // later will not find its quest.
        creatingMobQuest.Clear();
        mCompletedMobQuests.Clear();
        mCompleteQuestQueue.Clear();
        mAwardMobQuest = null;

        mDisplayingAward = false;
        mCurrentCompletingQuest = null;
        // ResetData also cancels item delivery, drops the template list and re-initialises
        // GamePlayQueue. The queue is then cleared.
        ResetData();
        GamePlayQueue.Instance.Clear();
        ClearMobQuestQueues();
    }

    /// <summary>
    /// The crown and HUD are removed only when the quest being left is the active one. Item
    /// delivery is cancelled in every case.
    /// </summary>
    public override void OnLeftTaskArea(QuestBase quest)
    {
        if (mActiveQuest != null && mActiveQuest == quest)
        {
            if (mActiveQuest.currentLeader != null)
            {
                GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(mActiveQuest.currentLeader.ToLong());
                if (syncPlayer != null)
                {
                    Transform crownTransform = syncPlayer.transform.FindChild(cLeaderCrown);
                    if (crownTransform != null)
                        UnityEngine.Object.Destroy(crownTransform.gameObject);
                }
            }
            mUIScript.ShowMobQuestHud(false, quest.questType);
            mActiveQuest = null;
        }
        CancelItemDelivery(true);
    }

    public override void CompleteOffline(QuestBase quest)
    {
        // purposely do nothing
    }

    /// <summary>
    /// The leader is recalculated only when the collected item belongs to the active quest. The
    /// reward sequence starts once the active quest's collected count equals its total.
    /// </summary>
    public override void OnQuestItemCollected(Notification notification)
    {
        base.OnQuestItemCollected(notification);
        
        Mobquest mq = parent.GetQuestByInstanceId(notification.sendingObjectId) as Mobquest;
        if (mq == null)
        {
            Debugger.LogError("OnQuestItemCollected: Couldn't find quest! " + notification.sendingObjectId);
            return;
        }

        if (mActiveQuest != null)
        {
            if (mq == mActiveQuest)
            {
                UpdateLeader(mq);
            }

            // This compares the active quest's counts even when the notification came from another
            // quest.
            if (mActiveQuest.collectedAmount == mActiveQuest.totalAmount)
            {
                RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence(mActiveQuest.playerQuestId, string.Empty, string.Empty);
            }
        }
        mUIScript.UpdateHudCounts(QuestType.Mobquest);
    }

    /// <summary>
    /// Counts participants who have collected at least one item, plus the local player even with
    /// zero items. Example: A has 3 items, B (local) has 0 and C (remote) has 0, so the result is
    /// 2. An unknown quest id gives 0.
    /// </summary>
    public override int GetPlayerCount(GSFOID playerQuestId)
    {
        int count = 0;
        Mobquest quest = parent.GetQuestByInstanceId(playerQuestId) as Mobquest;
        if (quest != null)
        {
            foreach (KeyValuePair<GSFOID, QuestParticipant> pair in quest.participants)
            {
                if (pair.Value.collectedItems.Count > 0 || // on server, participants go away
                    PlayerInstancesManager.Instance.GetSyncPlayer(pair.Key.ToLong()) == PlayerController.Instance.gameObject) // handle local too
                {
                    ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Builds one line per participant, for example "X collected 4; last at T (player)", then a
    /// total line, and logs the whole report at error level so it always appears.
    /// </summary>
    public override void DebugQuestProgress(GSFOID playerQuestId)
    {
        Mobquest mq = parent.GetQuestByInstanceId(playerQuestId) as Mobquest;
        if (mq != null)
        {
            string debugLog = "Current progress for " + mq.playerQuestId + " (" + mq.participants.Count + " participant(s))\r\n";
            int total = 0;
            foreach (KeyValuePair<GSFOID, QuestParticipant> pair in mq.participants)
            {
                debugLog += pair.Key + " collected " + (pair.Value.collectedItems.Count) + "; last at " + pair.Value.lastCollectTime;
                if (PlayerInstancesManager.Instance.GetSyncPlayer(pair.Key.ToLong()) == PlayerController.Instance.gameObject) // handle local too
                {
                    debugLog += " (player)";
                }
                debugLog += "\r\n";
                total += pair.Value.collectedItems.Count;
            }
            debugLog += "Total collected = " + total + "\r\n";
            Debugger.LogError(debugLog);
        }
    }

    public override QuestBase GetActiveQuest()
    {
        return mActiveQuest;
    }

    /// <summary>
    /// The quest must be a Mobquest, because the cast result is dereferenced straight away.
    /// Respawning runs first. A load queue then fetches details, assets and participants, and ends
    /// with the tracker-grid entry, whose click opens ShowMobquestDetails.
    /// </summary>
    public override void SetActiveQuest(QuestBase quest)
    {
        mActiveQuest = quest as Mobquest;
        RespawnIfNeeded(true); // respawn if needed
        
        LoadQueue rootQueue = new LoadQueue("mobLoader" + mActiveQuest.playerQuestId);
        LoadQuestDetails loadQuestDetails = new LoadQuestDetails(mActiveQuest);
        LoadMobQuestAssets loadAssets = new LoadMobQuestAssets(mActiveQuest);
        GetMobQuestParticipants getParticipants = new GetMobQuestParticipants(mActiveQuest);
        AddMobquestTweenGrid addTweenGrid = new AddMobquestTweenGrid(mActiveQuest, ShowMobquestDetails, true);
        addTweenGrid.lastInQueue = true;

        rootQueue.AddLoadCommand(loadQuestDetails);
        rootQueue.AddLoadCommand(loadAssets);
        rootQueue.AddLoadCommand(getParticipants);
        rootQueue.AddLoadCommand(addTweenGrid);
    }

    public override void ClearActiveQuest()
    {
        mActiveQuest = null;
    }

    /// <summary>
    /// Turning handling off also cancels any in-flight detail queues, so their intro dialogs never
    /// appear.
    /// </summary>
    public override void EnableEventHandling(bool enable)
    {
        mHandleEvents = enable;
        if (!mHandleEvents)
            ClearMobQuestQueues();
    }

    public override bool EventHandlingEnabled()
    {
        return mHandleEvents;
    }

    /// <summary>
    /// Runs after the server has created the quest instance. It fills in the pending Mobquest from
    /// the response and moves the quest to the accept step. It does nothing if GamePlayQueue is
    /// disabled.
    /// </summary>
    public override void OnCreateSvc(GSFCreateQuestSvc.GSFResponse response, GSFCreateQuestSvc.GSFRequest request)
    {
        if (!GamePlayQueue.Instance.queueEnabled)
        {
            Debugger.LogWarning("CreateTaskCallback: Abort due to GamePlayQueue state");
            return;
        }

        // Location quests enter their building at the player's current position and rotation
        // before the quest is accepted.
        if (response.isLocation)
        {
            ZoneManager.Instance.EnterBuilding(ZoneManager.Instance.currentZone.oid, response.playerQuestId, PlayerController.Instance.position, PlayerController.Instance.rotation);
        }

        // request.questID must already be a key here, or the indexer throws. The entry is removed
        // under q.template.oid, so the two ids must match.
        Mobquest q = creatingMobQuest[request.questID];

        q.isLocation = response.isLocation;
        q.trigger = parent.activeMobTrigger;
        q.playerQuestId = response.playerQuestId;
        q.parentLocationId = response.parentLocationId;
        creatingMobQuest.Remove(q.template.oid);

        //start task
        parent.AcceptQuest(q.playerQuestId, q.template.oid, q.parentLocationId, null, null);
    }

    /// <summary>
    /// When the server allows a start, this skips waiting for a min-players notification and calls
    /// that handler itself, which leads to StartQuest and then OnStartSvc.
    /// </summary>
    public override void OnAcceptSvc(GSFAcceptQuestSvc.GSFResponse response, GSFAcceptQuestSvc.GSFRequest request)
    {
        base.OnAcceptSvc(response, request);

        if (!GamePlayQueue.Instance.queueEnabled)
        {
            Debugger.LogWarning("AcceptTaskCallback: Abort due to GamePlayQueue state");
            return;
        }
        Mobquest mq = parent.GetQuestByInstanceId(request.playerQuestID) as Mobquest;
        if (mq== null)
        {
            Debugger.LogError("Mob Quest Accept - quest not found.");
            return;
        }
        // need to UpdateAssetPackages here so we know what to spawn later
        if (ZoneManager.Instance.currentZone == null)
        {
            AssetPackages.Instance.UpdateAssetPackages();
        }

        // When canStart is false, only an error is logged, and the quest stays accepted but
        // unstarted.
        if (!response.canStart)
        {
            Debugger.LogError("We enter a state that cannot be recover in mobquest");
        }
        else
        {
            // Only objectId is read by OnMinPlayersToStartReachedNotify. The other fields are
            // informational.
            Notification notification = new Notification(new GSFOID());
            notification.objectId = request.playerQuestID;
            notification.source = "AcceptTaskCallback";
            // Hack to fix missing game engine notification
            OnMinPlayersToStartReachedNotify(notification);
        }
    }

    /// <summary>
    /// The notification's objectId must resolve to a Mobquest, and a current zone must exist,
    /// because both are dereferenced without checks.
    /// </summary>
    public override void OnMinPlayersToStartReachedNotify(Notification notification)
    {
        Mobquest q = parent.GetQuestByInstanceId(notification.objectId) as Mobquest;

        parent.StartQuest(q.playerQuestId, q.template.oid, ZoneManager.Instance.currentZone.oid, null, null, null);
    }

    /// <summary>
    /// The quest is made active before the start check, so the HUD load runs even if isStarted is
    /// false. On a start, a local "mission start" notification (type 20) is built and passed to
    /// OnStartNotify, which spawns the items.
    /// </summary>
    public override void OnStartSvc(GSFStartQuestSvc.GSFResponse response, GSFStartQuestSvc.GSFRequest request, params object[] viewContext)
    {
        Mobquest q = parent.GetQuestByInstanceId(request.playerQuestId) as Mobquest;
        parent.SetActiveQuest(q);

        if (response.isStarted)
        {
            GSFPlayerNotification playerNotification = new GSFPlayerNotification();
            playerNotification.notification = new GSFNotification();
            playerNotification.notification.notificationType = 20; // mission start.
            playerNotification.objectId = request.playerQuestId;
            Notification notification = new Notification(playerNotification);
            OnStartNotify(notification);
        }
    }
    
    public override void OnStartNotify(Notification notification)
    {
        Mobquest q = parent.GetQuestByInstanceId(notification.objectId) as Mobquest;
        parent.SpawnQuestItems(q);
    }

    /// <summary>
    /// Completion can carry a "Task_Completion_Event" value of the form name:delay. For example,
    /// "SomeEvent:2.5" notifies SomeEvent with true and sets mCompletionTime to now + 2.5, so the
    /// quest waits in the queue until FrameUpdate sends it. If the value is missing, has a single
    /// field or does not parse, the delay is 0.
    /// </summary>
    public override void OnCompleteNotify(Notification notification)
    {
        Mobquest q = parent.GetQuestByInstanceId(notification.objectId) as Mobquest;
        if (q != null)
        {
            Debugger.LogWarning(notification.objectId.ToString());
            Debugger.Log("CompleteTask");

            // try to extract task event from mission complete event
            float completionTime = 0.0F;
            if (q.jsonData.FindChild("Task_Completion_Event") != null)
            {
                string eventString = q.jsonData.FindChild("Task_Completion_Event").AsString();
                string[] eventFields = eventString.Split(':');
                if (eventFields.Length > 1)
                {
                    NotificationService<bool>.Notify(eventFields[0], true); // completeEvent => true
                    // potentially handle any time delay in completion
                    float.TryParse(eventFields[1], out completionTime);
                }
            }

            mCompletionTime = Time.time + completionTime;
            // The quest is queued if completion is blocked or a delay is pending. Otherwise the
            // request is sent now and marked as in flight.
            if (!canCompleteQuest || Time.time < mCompletionTime)
            {
                mCompleteQuestQueue.Enqueue(q);
            }
            else
            {
                mCurrentCompletingQuest = q;
                parent.CompleteQuest(q.playerQuestId, q.template.oid, q.parentLocationId, null, null);
            }
        }
        else // We missed this notification, enqueue it for later
        {
            Debugger.LogError("QuestComplete comes from none active quest (offline) " + notification.objectId);
            GamePlayQueue.Instance.AddToGamePlayQueue(new OfflineMobQuest(notification));
        }
    }

    /// <summary>
    /// Collects award notifications per quest instance in parent.pendingAwards, creating the list
    /// on first use. Notifications for unknown quests, or for ids still in the pending-create map,
    /// are dropped.
    /// </summary>
    public override void OnAwardOfferedNotify(Notification notification)
    {
        if (notification.sendingObjectId == null) // notification is for another user
            return;

        Mobquest q = parent.GetQuestByInstanceId(notification.sendingObjectId) as Mobquest;
        if (q != null && !creatingMobQuest.ContainsKey(notification.sendingObjectId))
        {
            if (!parent.pendingAwards.ContainsKey(notification.sendingObjectId))
            {
                parent.pendingAwards.Add(notification.sendingObjectId, new List<Notification>());
            }
            parent.pendingAwards[notification.sendingObjectId].Add(notification);
        }
    }

    public override void OnNewPlayerJoinedNotify(Notification notification)
    {
        base.OnNewPlayerJoinedNotify(notification);
        mUIScript.UpdateHudCounts(QuestType.Mobquest);
    }

    /// <summary>
    /// Only the hosting client has mHandleEvents set. Others return before locking or fetching
    /// anything.
    /// </summary>
    public override void OnEventInProgressNotify(Notification notification)
    {
        if (!mHandleEvents) // if someone else who is not hosting tryes to notify, just discard it
            return;

        // lock event while we wait for the respsone (avoid duplicates on rapid events)
        NotificationService<bool>.Notify("MobQuestLockEvent", false);
        parent.GetQuestById(notification.objectId2, OnEventInProgressNotifyHandler);
    }

    /// <summary>
    /// A locked quest is ignored. Otherwise the template path is built by joining parentComponents
    /// with dots, so ["A","B","C"] becomes "A.B.C". The template is stored and a queue loads its
    /// details and assets and adds the tracker entry. When the queue finishes, HandleMobDetails
    /// shows the intro.
    /// </summary>
    private void OnEventInProgressNotifyHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestByIdSvc.GSFResponse res = response.Body as GSFGetQuestByIdSvc.GSFResponse;
        GSFQuest quest = res.quest;
        if (quest.locked)
            return;

        // build template path - GetQuestById is called when you're in range, so generic cell/zone
        // checks will be invalid - use the quest template path
        string templateHierarchy = String.Empty;
        if (quest.ruleProperty != null && quest.ruleProperty.parentComponents != null)
        {
            foreach (string pathStep in quest.ruleProperty.parentComponents)
            {
                if (templateHierarchy != String.Empty)
                    templateHierarchy += ".";
                templateHierarchy += pathStep;
            }
        }
        
        Mobquest q = new Mobquest();
        q.template = quest;
        q.templateHierarchy = templateHierarchy;
        if (mTemplateList.ContainsKey(quest.oid))
            mTemplateList[quest.oid] = q;
        else
            mTemplateList.Add(quest.oid, q);

        AddMobquestTweenGrid addTweenGrid = new AddMobquestTweenGrid(q, ShowMobquestDetails, true);
        addTweenGrid.lastInQueue = true;

        // The queue is tracked in mMobQuestQueues until HandleMobDetails removes it or
        // ClearMobQuestQueues cancels it.
        LoadQueue queue = new LoadQueue("MobQuestDetails_" + quest.oid);
        queue.mCallback = HandleMobDetails;
        queue.mCallbackParam = q;
        queue.AddLoadCommand(new LoadQuestDetails(q));
        queue.AddLoadCommand(new LoadMobQuestAssets(q));
        queue.AddLoadCommand(addTweenGrid);
        mMobQuestQueues.Add(queue);
    }

    /// <summary>
    /// Spawning is skipped for a quest already marked spawned. Otherwise one SpawnMobquestItems
    /// command runs in its own queue.
    /// </summary>
    public override void SpawnQuestItems(QuestBase quest)
    {
        if (!quest.spawned)
        {
            LoadQueue queue = new LoadQueue("MobquestSpawning" + quest.playerQuestId);
            SpawnMobquestItems spawnCommand = new SpawnMobquestItems(quest as Mobquest);
            spawnCommand.lastInQueue = true;
            queue.AddLoadCommand(spawnCommand);
        }
    }

    /// <summary>
    /// Whenever any spawn point detaches an object, every spawn set of the active quest that has
    /// fewer occupied slots than its minimum spawns one more.
    /// </summary>
    private void CheckRespawns(SpawnPoint sp)
    {
        if (mActiveQuest != null)
        {
            foreach (KeyValuePair<GSFOID, SpawnItemSet> pair in mActiveQuest.spawnPoints)
            {
                if (pair.Value.numOccupied < pair.Value.minSpawnAmount)
                    pair.Value.SpawnNext(mActiveQuest, false);               
            }
        }
    }


    /// <summary>
    /// Respawns only when the quest's JSON has "Auto_Respawn" set explicitly to false and no
    /// TaskCollectableItem remains under the spawned root. Then each spawn set with a microgame
    /// config spawns its next item.
    /// </summary>
    public void RespawnIfNeeded(bool param)
    {
        if (mActiveQuest != null &&
            mActiveQuest.jsonData.FindChild("Auto_Respawn") != null && mActiveQuest.jsonData.FindChild("Auto_Respawn").AsBool() == false &&
            mActiveQuest.spawnedObjectRoot != null && mActiveQuest.spawnedObjectRoot.GetComponentInChildren<TaskCollectableItem>() == null)
        {
            foreach (KeyValuePair<GSFOID, SpawnItemSet> pair in mActiveQuest.spawnPoints)
            {
                if (pair.Value.microgameConfig != null)
                    pair.Value.SpawnNext(mActiveQuest, false);
            }
        }
    }

    /// <summary>
    /// Each call does at most one thing. It either sends one queued completion, when completion is
    /// allowed and the delay has passed, or it advances the award display. A pending completion
    /// therefore takes priority over awards.
    /// </summary>
    public void FrameUpdate(float time)
    {
        if (canCompleteQuest && Time.time >= mCompletionTime && mCompleteQuestQueue.Count > 0)
        {
            Mobquest q = mCompleteQuestQueue.Dequeue();
            mCurrentCompletingQuest = q;
            parent.CompleteQuest(q.playerQuestId, q.template.oid, q.parentLocationId, null, null);
        }
        else if (canDisplayAward && mCompletedMobQuests.Count > 0)
        {
            // The award is treated as closed only when both the mob quest reward layout and the
            // item reward layout are gone from the UI root.
            if (mDisplayingAward == true)
            {
                if (UIManager.Instance.root.FindWidget("root uiwidget MobQuestReward_Layout") == null &&
                    UIManager.Instance.root.FindWidget("root uiwidget ItemReward_Layout") == null)
                    mDisplayingAward = false;
            }
            
            // A new award is dequeued only when nothing is showing and no award is already waiting
            // in NotificationQueue.
            if (!mDisplayingAward && mAwardMobQuest == null)
            {
                mAwardMobQuest = mCompletedMobQuests.Dequeue();
                SetUpAwardNotification();
            }
        }
    }

    /// <summary>
    /// The queue is removed from tracking before the cancel check, so cancelled and finished queues
    /// both leave the list.
    /// </summary>
    private void HandleMobDetails(LoadQueue queue, bool cancelled, object param)
    {
        mMobQuestQueues.Remove(queue);
        if (cancelled)
        {
            return;
        }

        Mobquest mq = param as Mobquest;

        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "World Event", mq.jsonData.FindChild("Mobquest_intro").AsString(), true);
    }

    /// <summary>
    /// The listener is added before the notification is queued so that it is ready when
    /// NotificationQueue delivers it. DisplayAward unregisters it, so each award uses one listener.
    /// </summary>
    private void SetUpAwardNotification()
    {
        NotificationService<Notification>.AddListener("QueuedMobQuestAward", DisplayAward);
        Notification notification = new Notification(new GSFOID(ClientManager.Instance.player.oid));
        NotificationQueue.Instance.AddNotification("QueuedMobQuestAward", notification, NotificationQueue.blockedOtherRequests);
    }

    /// <summary>
    /// Searches the fetched templates first, then the pending creations. It returns the template
    /// oid of the first match in dictionary order, or null if neither contains the path.
    /// </summary>
    public GSFOID QuestFromTemplateHierarchy(string templateHierarchy)
    {
        GSFOID id = null;

        foreach (KeyValuePair<GSFOID, Mobquest> pair in mTemplateList)
        {
            if (pair.Value.templateHierarchy == templateHierarchy)
            {
                id = pair.Key;
                break;
            }
        }

        if (id == null)
        {
            foreach (KeyValuePair<GSFOID, Mobquest> pair in MobquestController.creatingMobQuest)
            {
                if (pair.Value.templateHierarchy == templateHierarchy)
                {
                    id = pair.Value.template.oid;
                    break;
                }
            }
        }

        return id;
    }

    /// <summary>
    /// Prefers a live quest instance from parent.questList with the matching template oid. It falls
    /// back to the fetched template, and logs if neither exists.
    /// </summary>
    private void ShowMobquestDetails(UIWidget widget, GSFOID oid)
    {
        Mobquest mq = null;
        foreach (KeyValuePair<GSFOID, QuestBase> pair in parent.questList)
        {
            if ((pair.Value is Mobquest) && pair.Value.template.oid == oid)
            {
                mq = (Mobquest) pair.Value;
                break;
            }
        }

        if (mq != null || (mTemplateList.TryGetValue(oid, out mq) && mq != null))
        {
            mUIScript.ShowUIDetails(true, mq);
        }
        else
            Debug.Log("SHOW DETAILS - QUEST NULL!");
    }

    /// <summary>
    /// Requests for other quest types are ignored. The details shown are always those of the active
    /// quest, which may be null.
    /// </summary>
    private void ShowUIDetails(USToggleMobDetails.UIQuestDetails details)
    {
        if (details.questType != QuestType.Mobquest)
            return;

        mUIScript.ShowUIDetails(details.show, mActiveQuest);
    }

    /// <summary>
    /// Shared by CleanUp and zone transitions. It drops the active quest, UI state and fetched
    /// templates, and re-initialises GamePlayQueue.
    /// </summary>
    private void ResetData()
    {
        CancelItemDelivery(true);
        mActiveQuest = null;
        if (mUIScript != null)
            mUIScript.CleanUp();
        ClearTemplateList();
        GamePlayQueue.Instance.Initialize();
    }

    private void OnZoneTransition(GSFOID zoneId)
    {
        mUIScript.ShowMobQuestHud(false, QuestType.Mobquest);
        ResetData();
        ArrowManager.Instance.Deactive();
    }
    
    /// <summary>
    /// Tracker-grid entries are removed only if the tracker layout and its grid script exist. The
    /// template list is cleared in either case.
    /// </summary>
    private void ClearTemplateList()
    {
        UIWidget missionSWTrackerRoot = UIManager.Instance.root.FindWidget("root uiwidget MissionSW_Tracker_Layout");
        UIWidget mqGrid = missionSWTrackerRoot != null ? missionSWTrackerRoot.FindWidget("MissionGrid", true) : null;
        USPopulateTweenGrid mqGridScript = mqGrid != null ? mqGrid.GetScript<USPopulateTweenGrid>() : null;
        if (mqGridScript != null)
        {
            foreach (KeyValuePair<GSFOID, Mobquest> pair in mTemplateList)
            {
                mqGridScript.RemoveGridItem(pair.Value.template.oid);
            }
            mqGridScript.RepopulateGrid();
        }
        mTemplateList.Clear();
    }

    /// <summary>
    /// The callback is nulled before cancelling so that HandleMobDetails, which removes the queue
    /// from mMobQuestQueues, cannot run while this loop is enumerating that list.
    /// </summary>
    private void ClearMobQuestQueues()
    {
        foreach(LoadQueue queue in mMobQuestQueues)
        {
            queue.mCallback = null;
            queue.CancelQueue();
        }
        mMobQuestQueues.Clear();
    }

    /// <summary>
    /// Reports one item at the item's world position. itemId must parse as Int64 and be a key in
    /// the quest's spawnPoints, or this throws. The object is then detached from the spawn point
    /// that holds it and dropped from spawnedObjects.
    /// </summary>
    public override void CollectQuestItem(TaskItem taskItem)
    {
        if (taskItem == null)
            return;

        GSFObjectPosition position = AffinityConversion.ToAffinityObjectPosition(taskItem.transform.position);
        GSFOID objectInstanceId = new GSFOID(Int64.Parse(taskItem.itemId));

        parent.AddQuestItem(taskItem.quest.playerQuestId, taskItem.quest.template.oid, String.Empty, objectInstanceId, 1, String.Empty, ZoneManager.Instance.currentZone.oid, position, null, null, String.Empty, null, null, null);
        GameObject OccupySpot = taskItem.gameObject;
        // Climbs to the topmost ancestor whose parent is not a "QUEST ITEMS " group, because that
        // ancestor is the object attached to the spawn point. Example: in the chain Mesh, Crate,
        // "QUEST ITEMS 1", the loop stops at Crate. With no such group, it stops at the scene
        // root.
        while (OccupySpot.transform.parent != null && !OccupySpot.transform.parent.name.StartsWith("QUEST ITEMS "))
            OccupySpot = OccupySpot.transform.parent.gameObject;
        foreach (SpawnPoint sp in taskItem.quest.spawnPoints[objectInstanceId].Sps)
        {
            if (sp.attachedObjects.Contains(OccupySpot))
            {
                sp.DetachObject(OccupySpot);
                break;
            }
        }
        taskItem.quest.spawnedObjects.Remove(taskItem.gameObject);
    }
    
    /// <summary>
    /// Used when there is no item in the world, so the position is the origin and quantity is
    /// passed through. For each spawn point, the first attached object that Unity reports as
    /// destroyed is detached. The break leaves only the inner loop.
    /// </summary>
    public override void CollectQuestItem(QuestBase quest, string itemId, int quantity)
    {
        GSFObjectPosition position = AffinityConversion.ToAffinityObjectPosition(Vector3.zero);
        GSFOID objectInstanceId = new GSFOID(Int64.Parse(itemId));

        parent.AddQuestItem(quest.playerQuestId, quest.template.oid, String.Empty, objectInstanceId, quantity, String.Empty, ZoneManager.Instance.currentZone.oid, position, null, null, String.Empty, null, null, null);
        foreach (SpawnPoint sp in quest.spawnPoints[objectInstanceId].Sps)
        foreach (var obj in sp.attachedObjects)
        {
            if (obj is GameObject && (GameObject)obj == null)
            {
                sp.DetachObject((GameObject)obj);
                break;
            }
        }
    }

    /// <summary>
    /// The quest instance is found by template oid (objectId2). Its spawned objects and tracker
    /// entry are removed, the HUD is hidden if it was active, and the quest is dropped from the
    /// list.
    /// </summary>
    public void OnEventFailedNotify(Notification notification)
    {
        Mobquest mq = null;
        foreach (KeyValuePair<GSFOID, QuestBase> pair in parent.questList)
        {
            if (pair.Value is Mobquest && pair.Value.template.oid == notification.objectId2)
            {
                mq = (Mobquest)pair.Value;
                break;
            }
        }

        if (mq != null)
        {
            if (mq.spawnedObjectRoot != null)
                UnityEngine.Object.Destroy(mq.spawnedObjectRoot);

            UIWidget missionSWTrackerRoot = UIManager.Instance.root.FindWidget("MissionSW Tracker");
            USPopulateTweenGrid missionGridScript = missionSWTrackerRoot.FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
            missionGridScript.RemoveGridItem(notification.objectId2);
            missionGridScript.RepopulateGrid();

            if (mActiveQuest != null && mq.playerQuestId == mActiveQuest.playerQuestId)
                mUIScript.ShowMobQuestHud(false, QuestType.Mobquest);

            parent.RemoveFromQuestList(mq.playerQuestId);
        }
    }

    /// <summary>
    /// Only events whose template was fetched into mTemplateList are handled. The outro text is
    /// read before removal and shown through GamePlayQueue, so it waits its turn behind other
    /// gameplay items.
    /// </summary>
    public override void OnEventEndedNotify(Notification notification)
    {
        Mobquest mq = null;
        if (mTemplateList.TryGetValue(notification.objectId2, out mq) && mq != null)
        {
            string outroText = mq.jsonData.FindChild("Mobquest_outro").AsString();

            UIWidget missionSWTrackerRoot = UIManager.Instance.root.FindWidget("MissionSW Tracker");
            USPopulateTweenGrid missionGridScript = missionSWTrackerRoot.FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
            missionGridScript.RemoveGridItem(notification.objectId2);
            missionGridScript.RepopulateGrid();

            parent.RemoveFromQuestList(mq.playerQuestId);

            GamePlayQueue.Instance.AddToGamePlayQueue(new MessageDialogCommand(MessageDialogManager.MessageType.TimedWarning, "World Event", outroText, true));
        }
    }

    /// <summary>
    /// The quest must still be in the list, because it is dereferenced without a null check. It is
    /// removed from the tracker, its crown is cleared, its trigger is released and it is dropped
    /// from the list.
    /// </summary>
    public override void OnAbandonSvc(GSFAbandonQuestSvc.GSFResponse response, GSFAbandonQuestSvc.GSFRequest request, params object[] viewContext)
    {
        Mobquest quest = parent.GetQuestByInstanceId(request.playerQuestID) as Mobquest;
        UIWidget missionSWTrackerRoot = UIManager.Instance.root.FindWidget("root uiwidget MissionSW_Tracker_Layout");
        USPopulateTweenGrid missionGridScript = missionSWTrackerRoot.FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
        missionGridScript.RemoveGridItem(request.questID);
        missionGridScript.RepopulateGrid();

        // remove leader crown child on abandon, if we can find it
        if (quest.currentLeader != null)
        {
            GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(quest.currentLeader.ToLong());
            if (syncPlayer != null)
            {
                Transform crownTransform = syncPlayer.transform.FindChild(cLeaderCrown);
                if (crownTransform != null)
                    UnityEngine.Object.Destroy(crownTransform.gameObject);
            }
        }
        // Clearing this lets canCompleteQuest go true again, so FrameUpdate can send the next
        // queued completion.
        mCurrentCompletingQuest = null;
        quest.trigger.inProgress = false;
        quest.trigger.quest = null;
        parent.RemoveFromQuestList(quest.playerQuestId);
    }

    /// <summary>
    /// Hides the HUD if the quest was active, refreshes stats and destroys spawned objects. The
    /// award is shown now if possible and queued otherwise. Cleanup of the quest entry comes last.
    /// </summary>
    public override void OnCompleteSvc(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request, params object[] viewContext)
    {
        base.OnCompleteSvc(response, request);
        Mobquest quest = parent.GetQuestByInstanceId(request.playerQuestId) as Mobquest;
        if (quest == parent.GetActiveQuest(QuestType.Mobquest))
        {
            mUIScript.ShowMobQuestHud(false, QuestType.Mobquest);
            mActiveQuest = null;
            CancelItemDelivery(true);
        }
        PlayerStatsUpdater.Instance.GetPlayerStats();

        if (quest.spawnedObjectRoot != null)
            UnityEngine.Object.Destroy(quest.spawnedObjectRoot);
        if (response.awardSet.Count > 0)
        {
            if (!mDisplayingAward && canDisplayAward)
            {
                mAwardMobQuest = quest;
                SetUpAwardNotification();
            }
            else
            {
                Debugger.LogComment("Enqueue award ui display " + mDisplayingAward + " " + MissionController.Instance.CanCompleteMissions);
                mCompletedMobQuests.Enqueue(quest);
            }
        }
        else
        {
            Debugger.LogWarning("res.awarsSet is empty, if contributed, will process on Notification, might be bug");
        }
        if (ZoneManager.Instance.currentZone == null)
        {
            AssetPackages.Instance.UpdateAssetPackages();
        }
        
        // ClearCompletedQuest looks the quest up again and removes it from the list. It must run
        // after every other use of the quest in this method.
        ClearCompletedQuest(quest.playerQuestId);
    }

    /// <summary>
    /// The quit message is sent only when an object named "microGame" exists and carries an
    /// ItemDeliveryGame component.
    /// </summary>
    public void CancelItemDelivery(bool param)
    {
        GameObject microGame = GameObject.Find("microGame");
        if (microGame != null)
        {
            ItemDeliveryGame itemDelivery = microGame.GetComponent<ItemDeliveryGame>();
            if (itemDelivery != null)
            {
                NotificationService<String>.Notify(MicroGameBehaviour.quitMessage, null);
            }
        }
    }
    
    /// <summary>
    /// A null argument falls back to the active quest. If neither exists, nothing happens. On first
    /// use the crown asset is loaded, and the method runs again with the same quest once the asset
    /// arrives.
    /// </summary>
    public void UpdateLeader(Mobquest quest)
    {
        if (quest == null)
        {
            if (mActiveQuest == null)
                return;
            quest = mActiveQuest;
        }

        if (mCrownAsset == null)
        {
            DownloadManager.LoadAsset("Crown.unity3d", (string path, object crownObject, object param) =>
            {
                mCrownAsset = crownObject as GameObject;
                UpdateLeader(quest);
            }, typeof(GameObject));
        }
        else
        {
            GSFOID leaderOid = null;
            QuestParticipant leader = null;

            // The leader is the participant with the most items, and ties go to the earlier
            // lastCollectTime. Participants with zero items are never chosen. Example: A has 2
            // items at t=10, B has 2 at t=8, C has 0, so B leads. If nobody has collected,
            // leaderOid stays null.
            foreach (KeyValuePair<GSFOID, QuestParticipant> pair in quest.participants)
            {
                if (leaderOid == null && pair.Value.collectedItems.Count > 0)
                {
                    leaderOid = pair.Key;
                    leader = pair.Value;
                }
                else if (leader != null)
                {
                    if (pair.Value.collectedItems.Count > leader.collectedItems.Count)
                    {
                        leaderOid = pair.Key;
                        leader = pair.Value;
                    }
                    else if (pair.Value.collectedItems.Count == leader.collectedItems.Count && pair.Value.lastCollectTime < leader.lastCollectTime)
                    {
                        leaderOid = pair.Key;
                        leader = pair.Value;
                    }
                }
            }

            if (leaderOid != null)
            {
                // remove crown from old leader
                Transform crownTransform = null;
                // When the leader changes, the old crown is detached and its parts are deactivated
                // rather than destroyed, so it can be moved onto the new leader below.
                if (quest.currentLeader != null && leaderOid != quest.currentLeader)
                {
                    GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(quest.currentLeader.ToLong());
                    if (syncPlayer != null)
                    {
                        crownTransform = syncPlayer.transform.FindChild(cLeaderCrown);
                        if(crownTransform != null )
                        {
                            crownTransform.parent = null;

                            foreach (Transform c in crownTransform.gameObject.GetComponentsInChildren<Transform>())
                            {
                                c.gameObject.active = false;
                            }
                        }
                    }
                }

                // add crown to new leader if local
                GameObject newLeader = PlayerInstancesManager.Instance.GetSyncPlayer(leaderOid.ToLong());
                if (newLeader != null)
                {
                    // if it's active quest, set the name of new leader
                    if (quest == mActiveQuest)
                    {
                        string leaderName;
                        bool isPlayer;
                        // The local player's name comes from the player record. A remote leader's
                        // name is taken from its GameObject name.
                        if (newLeader == PlayerController.Instance.gameObject)
                        {
                            leaderName = ClientManager.Instance.player.playerName;
                            isPlayer = true;
                        }
                        else
                        {
                            leaderName = newLeader.name;
                            isPlayer = false;
                        }
                        mUIScript.UpdateLeader(leaderName, isPlayer);
                    }
                    
                    Transform leaderCrownTransform = newLeader.transform.FindChild(cLeaderCrown);
                    // If the new leader has no crown, the detached old crown is reused, or a fresh
                    // copy is made on the Avatar layer. It is placed at the leader's origin,
                    // rotated 90 degrees about X.
                    if (leaderCrownTransform == null)
                    {
                        if (crownTransform == null)
                        {
                            GameObject crownCopy = UnityEngine.Object.Instantiate(mCrownAsset);
                            crownCopy.name = cLeaderCrown;

                            foreach (Transform c in crownCopy.GetComponentsInChildren<Transform>())
                            {
                                c.gameObject.layer = RaycastLayer.Avatar;
                            }

                            crownTransform = crownCopy.transform;
                        }
                        crownTransform.parent = newLeader.transform;
                        crownTransform.localPosition = Vector3.zero;
                        crownTransform.localRotation = Quaternion.Euler(90.0F, 0, 0);

                        // The include-inactive overload is needed because a reused crown's parts
                        // were deactivated above.
                        foreach (Transform c in crownTransform.gameObject.GetComponentsInChildren<Transform>(true))
                        {
                            c.gameObject.active = true;
                        }
                    }
                    else
                    {
                        foreach (Transform c in leaderCrownTransform.gameObject.GetComponentsInChildren<Transform>(true))
                        {
                            c.gameObject.active = true;
                        }
                    }
                }
                else
                {
                    // The leader is not instantiated locally, so the name is fetched
                    // asynchronously and the detached old crown is destroyed instead of being
                    // reused.
                    PlayerInfoCache.Instance.GetPlayerDetails(leaderOid, HandleLeaderDetails);
                    if (crownTransform != null)
                        UnityEngine.Object.Destroy(crownTransform.gameObject);
                }
            }
            else
            {
                mUIScript.HideLeader();
            }

            // The stored leader is updated even to null, so the next change check compares against
            // the latest result.
            quest.currentLeader = leaderOid;

            // only show leader crown on the local player's RT
            if (leaderOid != null)
                parent.ShowLeaderCrown(leaderOid, !ConsumableItemsManager.Instance.HasTransferableItem(leaderOid));
        }
    }
    
    /// <summary>
    /// A remote leader's name comes from the fetched details, or is shown empty if the fetch
    /// returned nothing.
    /// </summary>
    private void HandleLeaderDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        if (details != null)
        {
            mUIScript.UpdateLeader(details.worldName, false);
        }
        else
        {
            mUIScript.UpdateLeader(String.Empty, false);
        }
    }

    /// <summary>
    /// The "ToggleMobQuestHUD" notification goes through the conditional show. "EnableMobQuestHud"
    /// goes through the direct one.
    /// </summary>
    public void ShowMobQuestHud(bool show)
    {
        mUIScript.ShowMobQuestHudIfNeeded(show, QuestType.Mobquest);
    }

    public void EnableMobQuestHud(bool show)
    {
        mUIScript.ShowMobQuestHud(show, QuestType.Mobquest);
    }

    /// <summary>
    /// The quest must still be in the list. Its tracker entry and crown are removed, the completion
    /// slot is freed for FrameUpdate, the trigger is released and the quest is dropped from the
    /// list.
    /// </summary>
    private void ClearCompletedQuest(GSFOID playerQuestId)
    {
        Mobquest quest = parent.GetQuestByInstanceId(playerQuestId) as Mobquest;

        UIWidget missionSWTrackerRoot = UIManager.Instance.root.FindWidget("root uiwidget MissionSW_Tracker_Layout");
        USPopulateTweenGrid missionGridScript = missionSWTrackerRoot.FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
        missionGridScript.RemoveGridItem(quest.template.oid);
        missionGridScript.RepopulateGrid();

        // remove leader crown child on completion, if we can find it
        if (quest.currentLeader != null)
        {
            GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(quest.currentLeader.ToLong());
            if (syncPlayer != null)
            {
                Transform crownTransform = syncPlayer.transform.FindChild(cLeaderCrown);
                if (crownTransform != null)
                    UnityEngine.Object.Destroy(crownTransform.gameObject);
            }
        }
        mCurrentCompletingQuest = null;
        quest.trigger.inProgress = false;
        quest.trigger.quest = null;

        parent.RemoveFromQuestList(playerQuestId);
    }

    /// <summary>
    /// The listener is removed first, so the handler fires once per award. mDisplayingAward stays
    /// true until FrameUpdate sees the reward layouts closed. mAwardMobQuest is cleared after it is
    /// passed to the load, which lets the next queued award be picked.
    /// </summary>
    private void DisplayAward(Notification notification)
    {
        NotificationService<Notification>.RemoveListener("QueuedMobQuestAward", DisplayAward);
        if (mAwardMobQuest != null)
        {
            FriendManager.Instance.CloseWindows();
            mDisplayingAward = true;
            DownloadManager.LoadAsset(mRewardLayout, mUIScript.OnRewardLayoutLoaded, typeof(TreeNode), mAwardMobQuest);
            mAwardMobQuest = null;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a unique manager that handles all different aspects of the different varieties of Quest. It is a
/// singleton and declared as such on initialization
/// </summary>
public class QuestManager
{
    /// <summary>
    /// The single instance is created eagerly when the type is first touched, so the constructor
    /// below runs before any caller can reach Instance.
    /// </summary>
    public static readonly QuestManager Instance = new QuestManager(); //Make it a singleton.
    private QuestManager()
    {
        // Each service and controller receives this manager so they can route replies back through
        // it; they are built before Start so Start can assume none is null.
        this.mQuestServices = new QuestServices(this);
        this.mMultiPlayerQuestController = new MultiplayerQuestController(this);
        this.mMobquestController = new MobquestController(this);
        this.mWorldEventController = new WorldEventController(this);
    }
    

    //Stores a list of all of our quests. Use the instance playerQuestId to grab a quest by its Id.
    private Dictionary<GSFOID, QuestBase> mQuestList = new Dictionary<GSFOID, QuestBase>();
    public Dictionary<GSFOID, QuestBase> questList
    {
        get { return mQuestList; }
    }

    //There are different quest controllers depending on the quest type. You can retrieve the controller for a specific
    //quest type by calling QuestManager.GetController(QuestType);
    private QuestServices mQuestServices;              //This class handles all quest services.
    private MultiplayerQuestController mMultiPlayerQuestController;
    private MobquestController mMobquestController;
    private WorldEventController mWorldEventController;


    //We call a special method to start the quest manager. This pretty much handles starting all the necesary controllers
    //and also listening for any notifications we're interested in.
    public void Start()
    {
        // Subscribes to object state changes before the controllers start, so a change arriving
        // during controller startup is already routed to ObjectStateChanged.
        NotificationService<GSFClientNotify>.AddListener("GSFChangeObjectNotify", ObjectStateChanged); 
        mMultiPlayerQuestController.Start();
        mMobquestController.Start();
        mWorldEventController.Start();
    }

    public void CleanUp()
    {
        // Unsubscribing first keeps ObjectStateChanged from touching the quest list while it is
        // being torn down below.
        NotificationService<GSFClientNotify>.RemoveListener("GSFChangeObjectNotify", ObjectStateChanged);
        foreach (KeyValuePair<GSFOID, QuestBase> iter in mQuestList)
		{
			// Only multiplayer quests are abandoned on the backend here; they are sent as not
			// failed and with no callbacks, so any reply is ignored.
			if (iter.Value.questType == QuestType.Multiplayer)
			{
				// AbandonQuest is only issued here and not awaited, so the entry is cleared from
				// the list below before any reply can arrive.
				Instance.AbandonQuest(iter.Value.playerQuestId, iter.Value.template.oid, iter.Value.parentLocationId, false, null, null);
			}
			// Destroy is deferred by Unity until the end of the frame, so the spawned objects may
			// still exist briefly after CleanUp returns.
			if (iter.Value.spawnedObjectRoot != null)
			{
				UnityEngine.Object.Destroy(iter.Value.spawnedObjectRoot);
			}
		}
        // The list is cleared only after the loop, because removing entries while enumerating the
        // dictionary would throw.
        mQuestList.Clear();
        Instance.isMultiplayerRunning = false;
        // Controllers are cleaned up last, after the quests they managed have already been removed
        // from the list.
        mMultiPlayerQuestController.CleanUp();
        mMobquestController.CleanUp();
        mWorldEventController.CleanUp();
    }

    /// <summary>
    /// Spawn quest items for the specified quest.
    /// </summary>
    /// <param name="quest"></param>
    public void SpawnQuestItems(QuestBase quest)
    {
        // GetController returns null for an unrecognised quest type, so this and the other direct
        // calls below throw in that case; only ClearActiveQuest and ActiveQuestCompleted check for
        // null.
        GetController(quest.questType).SpawnQuestItems(quest);
    }

    /// <summary>
    /// Use this to get the active quest for that particular quest type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public QuestBase GetActiveQuest(QuestType type)
    {
        return GetController(type).GetActiveQuest();
    }

    /// <summary>
    /// Allows you to set the active quest for that quest type.
    /// </summary>
    /// <param name="quest"></param>
    public void SetActiveQuest(QuestBase quest)
    {
        GetController(quest.questType).SetActiveQuest(quest);
    }

    /// <summary>
    /// Calling this method will clear the active quest for that quest type. This will cause any tasks you may have active where you
    /// participated in that quest to be deactivated, and you will no longer be able to participate in that quest type until a new
    /// quest is set to the active quest again.
    /// </summary>
    /// <param name="type"></param>
    public void ClearActiveQuest(QuestType type)
    {
        // This is one of the few callers that tolerates an unknown type by doing nothing.
        BaseQuestController controller = GetController(type);
        if(controller != null)
        {
            controller.ClearActiveQuest();
        }
    }

    public void EnableEventHandling(QuestType type, bool enable)
    {
        GetController(type).EnableEventHandling(enable);
    }

    public bool EventHandlingEnabled(QuestType type)
    {
        return GetController(type).EventHandlingEnabled();
    }

    public void CompleteOffline(QuestBase quest)
    {
        GetController(quest.questType).CompleteOffline(quest);
    }

    /// <summary>
    /// Returns false for any controller other than the multiplayer one, and for an unknown type.
    /// </summary>
    public bool ActiveQuestCompleted(QuestType type)
    {
        //Can only check active quest for multiplayer quests at present because they only complete by time
        bool questCompleted = false;
        BaseQuestController controller = GetController(type);
        // The type test alone already excludes null; the explicit check only makes that plain.
        if (controller != null && controller is MultiplayerQuestController)
        {
            questCompleted = ((MultiplayerQuestController)controller).questCompleted;
        }
        return questCompleted;
    }

    /// <summary>
    /// If the player leaves the task area while the quest is in progress, we will call this method.
    /// </summary>
    /// <param name="quest"></param>
    public void OnLeftTaskArea(QuestBase quest)
    {
        if (quest != null)
        {
            GetController(quest.questType).OnLeftTaskArea(quest);
        }
    }

    /// <summary>
    /// Call this when the player collides with a quest item to indicate that they are collecting it. NOTE: if you ROUTE
    /// quest items through here, located in MultiplayerQuestController.cs line 807, must add the same ROUTING of those quest item types
    /// otherwise, validate quest items passes even though the conditions aren't correct in the first place.
    /// </summary>
    /// <param name="taskItem"></param>
    public void CollectQuestItem(TaskItem taskItem)
    {
        GetController(taskItem.quest.questType).CollectQuestItem(taskItem);
    }

    public void CollectQuestItem(QuestBase quest, string itemId)
    {
        // A collection routed through this overload always reports a count of 1.
        GetController(quest.questType).CollectQuestItem(quest, itemId, 1); //Hard coded to count 1 for now.
    }

    /// <summary>
    /// This method is called every time a quest participant state changes. This is really just a pass through to the corresponding
    /// quest controller. We need to pass that along in case the quest wants to handle this differently.
    /// </summary>
    /// <param name="quest"></param>
    /// <param name="playerId"></param>
    /// <param name="state"></param>
    public void OnParticipantStateChanged(QuestBase quest, GSFOID playerId, ParticipantState state)
    {
        GetController(quest.questType).OnParticipantStateChanged(quest, playerId, state);
    }

    /// <summary>
    /// HACK!!! This method is called when any object is evicted from the zone. This is pretty much only used for mobs at present.
    /// </summary>
    /// <param name="notification"></param>
    public void OnEvictNotify(GSFClientNotify notification)
    {
        // The notification body is cast with "as", so a body of another type gives null here and
        // this line throws.
        GSFOID evictNotify = (notification.Body as GSFEvictNotify.GSFRequest).lid;
        // Notifications for objects that are not tracked quests are dropped without logging.
        if (mQuestList.ContainsKey(evictNotify))
        {
            // The whole notification is handed on cast with "as", so the controller receives null
            // if it is not a GSFEvictNotify.
            GetController(mQuestList[evictNotify].questType).OnEvictNotify(notification as GSFEvictNotify);
        }
    }

    /// <summary>
    /// When a player leaves the zone, we will get this notification. We may have to use it in one form or another
    /// to determine how to remove the sync player from the quest instance. May need to revisit.
    /// </summary>
    /// <param name="notification"></param>
    public void OnSyncPlayerRemovedNotify(GSFRemovePlayerNotify notification)
    {
        // Player removal is always sent to the multiplayer controller, whatever type the quest is.
        mMultiPlayerQuestController.OnSyncPlayerRemovedNotify(notification);
    }

    /// <summary>
    /// Whenever a player does some action while in a multiplayer quest, we will get this notification. You can then
    /// use that information to assist with any sort of logic you may have to do on the client.
    /// </summary>
    /// <param name="request"></param>
    public void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
    {
        mMultiPlayerQuestController.OnSyncPlayerAction(request);
    }

    /// <summary>
    /// You can grab a quest from the quest manager if you know the instance playerQuestId. You should
    /// always use the playerQuestId to grab a specific quest.
    /// </summary>
    /// <param name="playerQuestId"></param>
    /// <returns></returns>
    public QuestBase GetQuestByInstanceId(GSFOID playerQuestId)
    {
        // Returns null rather than throwing when the id is not tracked.
        if (mQuestList.ContainsKey(playerQuestId))
        {
            return mQuestList[playerQuestId];
        }

        return null;
    }
	
    // Use GetPlayerQuestsByIds instead since it now returns Template GSFOID and added to mQuestList
    public QuestBase GetQuestByTemplateId(GSFOID templateId)
    {
        QuestBase returnQuest = null;

        // This is a linear scan that returns the first match; if two tracked instances share a
        // template, which one wins depends on dictionary order.
        foreach (KeyValuePair<GSFOID, QuestBase> quest in mQuestList)
        {
            // This logs once for every quest visited on each call.
            Debug.Log("TEMPLATEID: " + templateId + " QUESTID: " + quest.Value.template.oid);
            if (templateId == quest.Value.template.oid)
            {
                returnQuest = quest.Value;
                break;
            }
        }

        return returnQuest;
    }

    /// <summary>
    /// Adds a quest to the quest list. You can add a quest to the quest list at any time as long as you know objectId. The quest manager
    /// does not retain a history of the quests and handles them as they occur.
    /// </summary>
    /// <param name="playerQuestId"></param>
    /// <param name="quest"></param>
    public void AddToQuestList(GSFOID playerQuestId, QuestBase quest, bool replaceExisting)
    {
        // With replaceExisting false, a duplicate id leaves the stored quest as it is and discards
        // the new one without notice.
        if(mQuestList.ContainsKey(playerQuestId))
        {
            if(replaceExisting)
            {
               mQuestList[playerQuestId] = quest;
            }
        }
        else
        {
            mQuestList.Add(playerQuestId, quest);
        }
    }

    /// <summary>
    /// Call this when you want a quest removed from the quest manager. You should always use the playerQuestId to remove the quest,
    /// otherwise you won't remove the correct one.
    /// </summary>
    /// <param name="playerQuestId"></param>
    public void RemoveFromQuestList(GSFOID playerQuestId)
    {
        // A null id is checked first because Dictionary.ContainsKey throws on a null key; unknown
        // ids are ignored.
        if (playerQuestId != null && mQuestList.ContainsKey(playerQuestId))
        {
            mQuestList.Remove(playerQuestId);
        }
    }

    /// <summary>
    /// Sometimes we want to show the crown of the remote player if they are the current leader. So this method allows us to
    /// control that.
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="show"></param>
    public void ShowLeaderCrown(GSFOID playerId, bool show)
    {
        // The crown is only ever shown or hidden for the current mobquest leader; for any other
        // player this method does nothing.
        Mobquest mobquest = GetActiveQuest(QuestType.Mobquest) as Mobquest;
        if (mobquest != null && mobquest.currentLeader != null && mobquest.currentLeader == playerId)
        {
            GameObject syncPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(playerId.ToLong());
            if (syncPlayer != null)
            {
                // If the sync player has no child named LeaderCrown, nothing is changed.
                Transform crown = syncPlayer.transform.FindChild("LeaderCrown");
                if (crown == null)
                {
                    return;
                }
                // The crown is hidden by moving it to another raycast layer, not by deactivating
                // it, so the objects stay active.
                int crownRaycastLayer = show ? RaycastLayer.Avatar : RaycastLayer.Hidden;
                // GetComponentsInChildren also returns the crown's own transform, so the root is
                // moved to the new layer as well.
                foreach(Transform iter in crown.GetComponentsInChildren<Transform>())
                {
                    iter.gameObject.layer = crownRaycastLayer;
                }
            }
        }
    }

    /// <summary>
    /// We receive this notification when a quest has started. This notification means that the player has answered the quest 
    /// offer from the NPC.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestStartedNotify(Notification msg)
    {
        // Quest notifications are keyed by msg.objectId; a message for a quest that is not tracked
        // is dropped without logging.
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnStartNotify(msg);
        }
    }

    /// <summary>
    /// This is another method used by mobquest to denote when the player has clicked the continue button prior to starting
    /// the quest. These events are not submitted to the client by the zone server but by the webservices
    /// since they occur outside of the zone.
    /// </summary>
    /// <param name="msg"></param>
    public void NewPlayerJoinedNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnNewPlayerJoinedNotify(msg);
        }
    }

    /// <summary>
    /// This is another method used by mobquest to denote when the player has left a quest prior to starting.
    /// </summary>
    /// <param name="msg"></param>
    public void OnPlayerLeftNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnPlayerLeftNotify(msg);
        }
    }

    /// <summary>
    /// Used by mobquest to denote when a mobquest has the min number of players to start the quest.
    /// </summary>
    /// <param name="msg"></param>
    public void MinPlayersToStartReachedNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnMinPlayersToStartReachedNotify(msg);
        }
    }

    /// <summary>
    /// Has the opposite effect as MinPlayersToStartReached.
    /// </summary>
    /// <param name="msg"></param>
    public void MinPlayersToStartNotReachedNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnMinPlayersToStartNotReachedNotify(msg);
        }
    }

    /// <summary>
    /// I don't actually know when we receive this one. I'm guessing this is called when the number of players falls below
    /// minimum requirements, but I'm not sure.
    /// </summary>
    /// <param name="msg"></param>
    public void MinPlayersToPlayNotReachedNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnMinPlayersToPlayNotReachedNotify(msg);
        }
    }

    /// <summary>
    /// We get this when a quest event begins.
    /// </summary>
    /// <param name="msg"></param>
    public void EventInProgressNotify(Notification msg)
    {
        // Event notices carry no lookup; they always go to the mobquest controller.
        mMobquestController.OnEventInProgressNotify(msg);
    }

    /// <summary>
    /// We get this when a quest event ends.
    /// </summary>
    /// <param name="msg"></param>
    public void EventEndedNotify(Notification msg)
    {
        mMobquestController.OnEventEndedNotify(msg);
    }

    /// <summary>
    /// Currently not used. Probably will not be used.
    /// </summary>
    /// <param name="msg"></param>
    public void EventFailedNotify(Notification msg)
    {
        mMobquestController.OnEventFailedNotify(msg);
    }

    public GSFOID QuestFromTemplateHierarchy(string templateHierarchy)
    {
        return mMobquestController.QuestFromTemplateHierarchy(templateHierarchy);
    }

    /// <summary>
    /// We get this notification when the player completes the quests before actually getting confirmation from the webservices that
    /// the quest has been completed. This is different from OnQuestCompletedSvc in that we don't get the OnQuestCompletedSvc
    /// until the notification has already reached the client.
    /// </summary>
    /// <param name="msg"></param>
    public void OnCompleteNotify(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnCompleteNotify(msg);
        }
    }

    /// <summary>
    /// We only declare a quest failed if the player abandons the quest before the quest is completed by the webservices.
    /// </summary>
    /// <param name="msg"></param>
    public void OnQuestFailed(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnFailNotify(msg);
        }
    }

    /// <summary>
    /// Whenever a player collects a quest we wil receive this notification. You may
    /// want to record that a player has dont this if you are trying to base logic on
    /// the status of a player, but that will need to be handled on the individual
    /// quest controller.
    /// </summary>
    /// <param name="msg"></param>
    public void OnQuestItemCollected(Notification msg)
    {
        // Item collection is keyed by sendingObjectId, not objectId as the other notifications
        // are.
        if (mQuestList.ContainsKey(msg.sendingObjectId))
        {
            QuestBase quest = mQuestList[msg.sendingObjectId];
            GetController(quest.questType).OnQuestItemCollected(msg);
        }
        else
        {
            Debug.Log("QUEST ITEM COLLECTED, BUT NO QUEST FOUND. . .");
        }
    }

    /// <summary>
    /// If there is an NPC that offers an award, we will get a notify for this when that award has been offered.
    /// </summary>
    /// <param name="msg"></param>
    public void OnAwardOffered(Notification msg)
    {
        // The null check guards ContainsKey, which throws on a null key.
        if (msg.sendingObjectId != null && mQuestList.ContainsKey(msg.sendingObjectId))
        {
            QuestBase quest = mQuestList[msg.sendingObjectId];
            GetController(quest.questType).OnAwardOfferedNotify(msg);
        }
		
    }

    /// <summary>
    /// We get this notification if the player decides to confirm a quest with a group.
    /// </summary>
    /// <param name="msg"></param>
    public void OnPlayerConfirmedQuest(Notification msg)
    {
        if (mQuestList.ContainsKey(msg.objectId))
        {
            QuestBase quest = mQuestList[msg.objectId];
            GetController(quest.questType).OnPlayerConfirmedQuest(msg);
        }
    }

    /// <summary>
    /// This notification is received once we've received confirmation from the webservices that the quest has started.
    /// It's at this time you can add the new quest to the questlist, and also load all the objects that may need to be spawned.
    /// Note that we could also get a "started" event from GSFStatusChangeNotify and both are useful. GSFStatusChangeNotfiy will
    /// tell us when other players start quests, while GSFStartQuestSvc is only received when the user starts a quest themselves.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestStartedSvc(GSFStartQuestSvc.GSFResponse response, GSFStartQuestSvc.GSFRequest request, object[] viewContext)
    {
        // A null playerQuestId is logged as an error, while an unknown non-null id is silently
        // ignored.
        if (request.playerQuestId != null)
        {
            if (mQuestList.ContainsKey(request.playerQuestId))
            {
                QuestBase quest = mQuestList[request.playerQuestId];
                GetController(quest.questType).OnStartSvc(response, request, viewContext);
            }
        }
        else
        {
            Debug.LogError("GSFStartQuestSvc.GSFResponse.playerQuestId is null check cause");
        }
    }

    /// <summary>
    /// This notification is called once the player has completed the quest and reported the quest to the webservices.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestCompletedSvc(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request)
    {
        // Awards are handed out before the completion is routed, and each award goes to whichever
        // tracked quest is keyed by its npcID.
        if (response.awardSet != null)
        {
            foreach(GSFQuestAwardElement award in response.awardSet)
            {
                // Awards whose npcID is null or not tracked are skipped.
                if (award.npcID != null && mQuestList.ContainsKey(award.npcID))
                {
                    GetController(mQuestList[award.npcID].questType).OnAwardOffered(award, mQuestList[award.npcID]);
                }
            }
        }

        // The completion is looked up by the request's id, not the response's, so it follows the
        // quest this client asked to complete.
        if (request.playerQuestId != null)
        {
            if (mQuestList.ContainsKey(request.playerQuestId))
            {
                QuestBase quest = mQuestList[request.playerQuestId];
                GetController(quest.questType).OnCompleteSvc(response, request);
            }
        }
        else
        {
            Debug.LogError("GSFCompleteQuestSvc.GSFRequest.playerQuestId is null check cause");
        }
    }

    /// <summary>
    /// Notify when a quest has been created? I'm not honestly sure what this does, but we reference this in several controllers
    /// so I guess we should also do it here. I never get this notification back when I do createquest, so I'm not sure how useful it
    /// is. Maybe this just happens behind the scenes? I know we don't need to call create to start a quest. I'm not sure that we ever call
    /// createquest before starting it.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestCreated(GSFCreateQuestSvc.GSFResponse response, GSFCreateQuestSvc.GSFRequest request)
    {
        // This looks up response.playerQuestId with no null check, so a null id makes ContainsKey
        // throw.
        if (mQuestList.ContainsKey(response.playerQuestId))
        {
            QuestBase quest = mQuestList[response.playerQuestId];
            GetController(quest.questType).OnCreateSvc(response, request);
        }
    }

    /// <summary>
    /// Notify when a quest has been accepted. I'm not sure what this does, or why we need it. Perhaps it's for when multiplayer NPCs have accepted
    /// your invite to do a mission, but I'm not sure.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestAccepted(GSFAcceptQuestSvc.GSFResponse response, GSFAcceptQuestSvc.GSFRequest request)
    {
        // These service replies look up request.playerQuestID with no null check, so a null id
        // makes ContainsKey throw.
        if (mQuestList.ContainsKey(request.playerQuestID))
        {
            QuestBase quest = mQuestList[request.playerQuestID];
            GetController(quest.questType).OnAcceptSvc(response, request);
        }
    }

    /// <summary>
    /// This won't happen typically since we won't be able to abandon a multiplayer quest, and mobquest will abandon itself at the end of the quest, so we won't need
    /// to call this.
    /// </summary>
    /// <param name="msg"></param>
    public void QuestAbandoned(GSFAbandonQuestSvc.GSFResponse response, GSFAbandonQuestSvc.GSFRequest request)
    {
        if (mQuestList.ContainsKey(request.playerQuestID))
        {
            QuestBase quest = mQuestList[request.playerQuestID];
            GetController(quest.questType).OnAbandonSvc(response, request);
        }
    }
    
    /// <summary>
    /// Called after ManageSynchronizedObjectsSvc has been initialized.
    /// </summary>
    /// <param name="response"></param>
    /// <param name="viewContext"></param>
    public void OnManageSyncObjects(GSFManageSynchronizedObjectsSvc.GSFResponse response, GSFManageSynchronizedObjectsSvc.GSFRequest request)
    {
        if (mQuestList.ContainsKey(request.playerQuestID))
        {
            QuestBase quest = mQuestList[request.playerQuestID];
            GetController(quest.questType).OnManageSyncObjectsSvc(response, request);
        }
    }

    /// <summary>
    /// A quick and dirty mechanism to get the current number of players in the quest instance. Not currently used.
    /// </summary>
    /// <param name="playerQuestId"></param>
    /// <returns></returns>
    public int GetPlayerCount(GSFOID playerQuestId)
    {
        // Stays 0 when the quest is not tracked.
        int playerCount = 0;
        if (mQuestList.ContainsKey(playerQuestId))
        {
            QuestBase quest = mQuestList[playerQuestId];
            playerCount = GetController(quest.questType).GetPlayerCount(playerQuestId);
        }

        return playerCount;
    }

    /// <summary>
    /// If you want to see the progress each player has made on the quest, you can call this method instead of
    /// logging the quest progress.
    /// </summary>
    /// <param name="playerQuestId"></param>
    public void DebugQuestProgress(GSFOID  playerQuestId)
    {
        if (mQuestList.ContainsKey(playerQuestId))
        {
            QuestBase quest = mQuestList[playerQuestId];
            GetController(quest.questType).DebugQuestProgress(playerQuestId);
        }
    }

    /// <summary>
    /// We can call a quest object to change the object's state. The QuestObject.cs HandleChangeObjectState method will be called
    /// to handle the change. That method can change visual or behavior aspects of the object only.
    /// </summary>
    /// <param name="notification"></param>
    private void ObjectStateChanged(GSFClientNotify notification)
    {
        GSFChangeObjectNotify obj = notification as GSFChangeObjectNotify;
        // If the notification is not a GSFChangeObjectNotify, obj is null and this line throws.
        GSFChangeObjectNotify.GSFRequest changeState = obj.Body as GSFChangeObjectNotify.GSFRequest;

        // Object changes are matched by the object's lid against quest ids, so only changes to
        // tracked quest objects are forwarded.
        if (mQuestList.ContainsKey(changeState.lid))
        {
            QuestBase quest = mQuestList[changeState.lid];
            GetController(quest.questType).OnChangeObjectStateNotify(changeState);
        }
    }

    public Dictionary<GSFOID, List<Notification>> pendingAwards { get { return mPendingAwards; } }

    /// <summary>
    /// This holds a list of notifications per id; no code in this class adds to it or reads it.
    /// </summary>
    private System.Collections.Generic.Dictionary<GSFOID, System.Collections.Generic.List<Notification>> mPendingAwards =
        new System.Collections.Generic.Dictionary<GSFOID, System.Collections.Generic.List<Notification>>();

    /// <summary>
    /// Gets a list of quests based on a provided list of HierarchyValues.
    /// </summary>
    /// <param name="hierarchies">The list of hierarchies to return quests for.</param>
    /// <param name="returnLocked"></param>
    /// <param name="callback"></param>
    /// <param name="error"></param>
    public void GetQuestsByHierarchy(List<string> hierarchies
                                   , bool returnLocked
                                   , GSFSession.CallResponseHandler callback
                                   , GSFSession.CallErrorHandler error = null)
    {
        // The null first argument is passed on unchanged; replies return through OnGetCmsMissions,
        // where viewContext[0] decides the route.
        mQuestServices.GetCmsMissions(null, hierarchies, returnLocked, callback, error);
    }

    /// <summary>
    /// Gets a list of quests based on a provided QuestType and list of HierarchyValues.
    /// </summary>
    /// <param name="questType">The required QuestType.</param>
    /// <param name="hierarchies">The list of hierarchies to return quests for.</param>
    /// <param name="viewContext"></param>
    public void GetQuestsByHierarchy(QuestType questType
                                   , List<string> hierarchies
                                   , bool returnLocked
                                   , params object[] viewContext)
    {
        // Here the quest type becomes the first view context entry, so OnGetCmsMissions routes the
        // reply to that type's controller.
        mQuestServices.GetCmsMissions(null, hierarchies, returnLocked, questType, viewContext);
    }

    /// <summary>
    /// Called after GetCmsMissionsSvc has been initialized. The quest services will generically handle the quests data returned
    /// by services and restructure it into usable quest data. Then it will return that quest list as a generic list, which we will
    /// pass the list to the required quest controllers.
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    /// <param name="viewContext"></param>
    public void OnGetCmsMissions(GSFResponseMessage response, GSFRequestMessage request, object[] viewContext)
    {
        // viewContext must hold at least one entry; an empty array throws on this indexing.
        if (viewContext[0] is QuestType)
        {
            // Body is read before response is checked for null, so the null test in the next
            // statement cannot prevent a throw when response is null.
            GSFGetCmsMissionsSvc.GSFResponse getCmsMissions = (GSFGetCmsMissionsSvc.GSFResponse)response.Body;
            GetController((QuestType)viewContext[0]).OnGetCmsMissions(
                response != null ? getCmsMissions.missions : null
              , viewContext.Length > 1 ? (object[])viewContext[1] : null);
        }
        else
        {
            // Without a quest type, entry 0 is taken to be the success callback; any other type
            // there fails the cast.
            GSFSession.CallResponseHandler callback = (GSFSession.CallResponseHandler)viewContext[0];
            if (callback != null)
            {
                callback(null, response, request);
            }
        }
    }

    /// <summary>
    /// Called in the event that the OnGetCmsMissions has failed.
    /// </summary>
    /// <param name="error"></param>
    /// <param name="request"></param>
    /// <param name="viewContext"></param>
    public void OnGetCmsMissionsError(GSFErrorMessage error, GSFRequestMessage request, object[] viewContext)
    {
        // The same routing applies to errors, but the error callback is read from entry 1 and not
        // entry 0.
        if (viewContext[0] is QuestType)
        {
            GetController((QuestType)viewContext[0]).OnGetCmsMissionsError(error);
        }
        else
        {
            // This requires at least two context entries; a shorter array throws here.
            GSFSession.CallErrorHandler callback = (GSFSession.CallErrorHandler)viewContext[1];
            if (callback != null)
            {
                callback(null, error, request);
            }
        }
    }

    /// <summary>
    /// This is called so that we can fetch a list of quests the player has started but have not yet completed.
    /// </summary>
    /// <param name="hierarchies"></param>
    /// <param name="pageSize"></param>
    /// <param name="offset"></param>
    /// <param name="status"></param>
    /// <param name="callback"></param>
    /// <param name="viewContext"></param>
    public void GetPlayerMissions(List<string> hierarchies, int pageSize, int offset, GSFGetPlayerQuestAction status,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        mQuestServices.GetPlayerMissions(hierarchies, pageSize, offset, status, callback, errorCallback, viewContext);
    }

    public void GetQuestById(GSFOID templateId, GSFSession.CallResponseHandler callback)
    {
        // Passing a null error callback leaves failures unreported to the caller.
        GetQuestById(templateId, callback, null);
    }

    public void GetQuestById(GSFOID templateId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetQuestFromId(templateId, callback, errorCallback);
    }

    /// <summary>
    /// When an invitee accepts a mobquest invite, we call this to get information about the invite and get the player added to the quest
    /// instance.
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="playerQuestId"></param>
    /// <param name="zoneId"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    public void GetInvitedPlayerQuest(GSFOID playerId, GSFOID playerQuestId, GSFOID zoneId, GSFSession.CallResponseHandler callback,
     GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetInvitedPlayerQuest(playerId, playerQuestId, zoneId, callback, errorCallback);
    }

    public void AcceptQuestTransaction(GSFOID playerQuestId, GSFOID questId, GSFOID zoneId, string transactionType,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.AcceptQuestTransaction(playerQuestId, questId, zoneId, transactionType, callback, errorCallback);
    }
    
    public void FinalizeQuestTransaction(GSFOID playerQuestId, GSFOID questId, GSFOID zoneId, string transactionType,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.FinalizeQuestTransaction(playerQuestId, questId, zoneId, transactionType, callback, errorCallback);
    }

    public void GetQuestFromParent(GSFOID parentId, string parentHierarchy,
     GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetQuestFromParent(parentId, parentHierarchy, callback, errorCallback);
    }

    public void GetQuestAllFromParent(GSFOID parentId, string parentHierarchy, GSFOID questTypeID,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetQuestAllFromParent(parentId, parentHierarchy, questTypeID, callback, errorCallback);
    }
    
    public void AbandonQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, bool isFailed = false,
        GSFSession.CallResponseHandler callback = null, GSFSession.CallErrorHandler errorCallback = null)
    {
        //Adding this check in case you call abandon quest with a null playerQuest Id.
        if(playerQuestId == null)
        {
            Debugger.LogError("AbandonQuest, the playerQuest Id cannot be null. Please check");
            return;
        }

        mQuestServices.AbandonQuest(playerQuestId, questId, locationId, isFailed, callback, errorCallback);
    }

    public void AcceptQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, GSFSession.CallResponseHandler callback,
     GSFSession.CallErrorHandler errorCallback = null)
    {
        mQuestServices.AcceptQuest(playerQuestId, questId, locationId, callback, errorCallback);
    }

    public void CompleteQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, GSFSession.CallResponseHandler callback = null,
     GSFSession.CallErrorHandler errorCallback = null, params object[] viewContext)
    {
        mQuestServices.CompleteQuest(playerQuestId, questId, locationId, callback, errorCallback, viewContext);
    }

    /// <summary>
    /// Used to start the quest from the client. The client will pass in a starting NPC if there is one, so that we can add that
    /// oid to the sync list and make sure they show as well to all players.
    /// </summary>
    /// <param name="playerQuestId"></param>
    /// <param name="questId"></param>
    /// <param name="locationId"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    /// <param name="viewContext"></param>
    public void StartQuest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, List<GSFSpawnedItem> spawnedItems,
     GSFSession.CallResponseHandler callback = null, GSFSession.CallErrorHandler errorCallback = null, params object[] viewContext)
    {
        mQuestServices.StartQuest(playerQuestId, questId, locationId, spawnedItems, callback, errorCallback, viewContext);
    }

    /// <summary>
    /// Retrieves a list of player quests based on a lot of filtering criteria such as NPC, action, limit, and offset.
    /// </summary>
    /// <param name="npcId"></param>
    /// <param name="limit"></param>
    /// <param name="offset"></param>
    /// <param name="action"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    public void GetPlayerQuests(GSFOID npcId, int limit, int offset, int action, GSFSession.CallResponseHandler callback,
     GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetPlayerQuests(npcId, limit, offset, action, callback, errorCallback);
    }

    /// <summary>
    /// Gets a list of players active quests using just the quest ids. ie. Get player all active quests. 
    /// </summary>
    /// <param name="questIds"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    public void GetPlayerQuestsByIds(List<GSFOID> questIds, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback = null)
    {
        mQuestServices.GetPlayerQuestsByIds(questIds, callback, errorCallback);
    }

    public void CreatePlayerMission(GSFOID missionId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback = null, params object[] viewContext)
    {
        mQuestServices.CreatePlayerMission(missionId, callback, errorCallback, viewContext);
    }

    public void CreateQuest(GSFOID questId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.CreateQuest(questId, callback, errorCallback);
    }

    public void CreateQuest(QuestBase quest, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        // Only the quest's template oid is sent, so this overload behaves like the one taking an
        // id.
        mQuestServices.CreateQuest(quest.template.oid, callback, errorCallback);
    }

    public void AddQuestItem(GSFOID playerQuestId, GSFOID questId, string itemInstanceUUID, GSFOID itemId, int count,
     string spawnPoint, GSFOID zoneId, GSFObjectPosition objectPosition, GSFOID placedNpcId = null, GSFOID placedZoneId = null, string placedText = "",
     GSFObjectPosition placedObjectPosition = null, GSFSession.CallResponseHandler callback = null,
     GSFSession.CallErrorHandler errorCallback = null, params object[] viewContext)
    {
        mQuestServices.AddQuestItem(playerQuestId, questId, itemInstanceUUID, itemId, count, spawnPoint,
        zoneId, objectPosition, placedNpcId, placedZoneId, placedText, placedObjectPosition, callback, errorCallback, viewContext);
    }

    public void ManageSynchronizedObjects(GSFOID playerQuestID, GSFOID questID, GSFOID locationID, List<GSFSynchronizableObject> syncObjects,
     short action, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.ManageSynchronizedObjects(playerQuestID, questID, locationID, syncObjects, action, callback, errorCallback);
    }

    public void GetRuleInfo(GSFOID objectId, bool detail, GSFOID ownerId, GSFSession.CallResponseHandler callback, 
        GSFSession.CallErrorHandler errorCallback = null)
    {
        mQuestServices.GetRuleInfo(objectId, detail, ownerId, callback, errorCallback);
    }

    public void GetRuleCount(GSFOID instanceId, GSFOID templateId, GSFOID locationId, string expression, GSFOID ownerId, bool evaluate,
     GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetRuleCount(instanceId, templateId, locationId, expression, ownerId, evaluate, callback, errorCallback);
    }

    /// <summary>
    /// Get rule instance data. Required when getting the data to be able to create a quest alert.
    /// 
    /// NOTE: You could perform some client-side canceling, etc with this call.
    /// </summary>
    /// <param name="instanceID"></param>
    /// <param name="templateID"></param>
    /// <param name="locationId"></param>
    /// <param name="expression"></param>
    /// <param name="details"></param>
    /// <param name="playerID"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    public void GetRuleInstanceData(GSFOID instanceID, GSFOID templateID, GSFOID locationId, string expression, bool details, GSFOID playerID,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback = null)
    {
        mQuestServices.GetRuleInstanceData(instanceID, templateID, locationId, expression, details, playerID, callback, errorCallback);
    }

    public void GetRuleInstanceInfo(GSFOID instanceID, GSFOID templateID, GSFOID locationID, bool details, GSFOID ownerID,
        GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetRuleInstanceInfo(instanceID, templateID, locationID, details, ownerID, callback, errorCallback);
    }

    public void GetRuleInstanceInfoList(List<GSFOID> instanceIDs, bool details, GSFSession.CallResponseHandler callback, 
        GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetRuleInstanceInfoList(instanceIDs, details, callback, errorCallback);
    }

    public void GetNpcsWithQuestOffer(GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.GetNpcsWithQuestOffer(callback, errorCallback);
    }

    public void QuestEventInProgress(GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.QuestEventInProgress(callback, errorCallback);
    }
	
    public void GetAssetsByOIDs(List<GSFOID> oids, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback = null, params object[] viewContext)
    {
        mQuestServices.GetAssetsByOIDs(oids, callback, errorCallback, viewContext);
    }

    /// <summary>
    /// Used for getting the asset of one item only.
    /// </summary>
    /// <param name="oid"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    /// <param name="viewContext"></param>
    public void GetAssetsByOID(GSFOID oid, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        // Wraps the single oid in a list of one so it goes through the same batched request.
        List<GSFOID> oids = new List<GSFOID>();
        oids.Add(oid);
        mQuestServices.GetAssetsByOIDs(oids, callback, errorCallback, viewContext);
    }

    /// <summary>
    /// We only use this for Mobquest. GetInvitePlayerQuest is used by the invitee to get information about the invite they accepted.
    /// </summary>
    /// <param name="playerQuestID"></param>
    /// <param name="inviteeList"></param>
    /// <param name="callback"></param>
    /// <param name="errorCallback"></param>
    public void SendQuestInvitations(GSFOID playerQuestID, List<GSFOID> inviteeList, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback)
    {
        mQuestServices.SendQuestInvitations(playerQuestID, inviteeList, callback, errorCallback);
    }

    public void GetQuestItems(GSFOID playerQuestId, GSFSession.CallResponseHandler callback, GSFSession.CallErrorHandler errorCallback, params object[] viewContext)
    {
        mQuestServices.GetQuestItems(playerQuestId, callback, errorCallback, viewContext);
    }

    /// <summary>
    /// Use to get the controller for a specific quest type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public BaseQuestController GetController(QuestType type)
    {
        // Only these three quest types have a controller; any other value logs an error and
        // returns null.
        switch(type)
        {
            case QuestType.Mobquest:
                return mMobquestController;
            case QuestType.Multiplayer:
                return mMultiPlayerQuestController;
            case QuestType.WorldEvent:
                return mWorldEventController;
            default:
                Debugger.LogError("Error! no quest controller found for type: " + type.ToString());
                return null;
        }
    }

    public bool displayingAward = false;
    /// <summary>
    /// CleanUp resets this flag; nothing in this class sets it to true.
    /// </summary>
    public bool isMultiplayerRunning = false;
    public LDMultiplayerQuest activeMobTrigger = null;
}

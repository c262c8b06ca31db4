/*
 * Runs post-quest reward sequences one at a time from a queue of per-quest snapshots kept in a
 * single shared instance. InitWithoutSyncedRewardSequence records the player's level and XP before
 * the reward and, when an NPC is named, looks up that NPC's relationship through two chained
 * notifications before PreprocessMeters captures relationship points and asks the server for the
 * level's XP range. InitializeMultiplayerRewardSequence then works out how much XP and RP were
 * gained. Begin launches the first entry whose preprocess and initialization are both done, copies
 * its snapshot into RewardSequenceManager and ProgressMeter, and loads the layout. The layout's
 * Script nodes become queueables that TransitionManager plays; StopSequence or Close tears
 * everything down.
 */
using System.Collections.Generic;

public class RewardSequenceAsyncManager
{
   public delegate void CloseCallback();

   /// <summary>
   /// One queued quest reward. Being a struct, every TryGetValue returns a copy, so each change
   /// must be written back through the dictionary indexer or it is lost.
   /// </summary>
   private struct QueuedReward
   {
      public List<USPopulateNPCGrid.NpcRating> mNpcRatingsToProcess;
      public List<List<GSFAsset>> mNPCRatingsAssets;
      public List<USPopulateNPCGrid.NpcRating> mNpcRatings;
      public string npcRatingName;
      public bool mDonePreprocess;
      public bool mDoneInitialization;
      /// <summary>
      /// Marks an entry Begin has already looked at and found not ready during the current pass;
      /// ResetQueue clears it.
      /// </summary>
      public bool mStartBegin;
      public string mSkillName;
      /// <summary>
      /// The prev* fields are values captured before the reward is applied, so the meters can
      /// animate from old to new.
      /// </summary>
      public int prevXp;
      public int prevMinXp;
      public int prevMaxXp;
      public int prevSp;
      public int prevMinSp;
      public int prevMaxSp;
      public int prevXpLevel;
      public int prevSpLevel;
      public int xpRewardGiven;
      public int spRewardGiven;
      public int AwardRp;
      public NPCManager.NPCRelationship mRelation;
      public GSFOID mNPCOID;
   }

   public UIWidget progressRoot;
   public bool finishLoadingLayouts;
   public bool finishLoadingQueable;
   public GSFOID task;
   public bool mStopped;
   public int AwardRP;
   public int AwardXP;
   public GSFOID AwardID;
   public RewardSequenceAsyncManager.CloseCallback mCloseCallback;
   public int levelUpCoins;
   public RewardSequenceBaseObject mCurrentQueableObject;
   public bool mProcessedQueue;
   private bool mActive;
   private bool mPopupOpen;
   private List<QueueableObject> mRewardQueueableList;
   /// <summary>
   /// Pending rewards keyed by the quest id's long value; one entry per quest.
   /// </summary>
   private Dictionary<long, QueuedReward> mQueuedReward;
   public float levelUpLength;
   public Dictionary<string, string> rewardVariables;
   public string layout;

   public RewardSequenceAsyncManager()
   {
      mRewardQueueableList = new List<QueueableObject>();
      levelUpLength = 2f;
      rewardVariables = new Dictionary<string, string>();
      layout = "UI/Layouts/RewardSequenceAsync_Layout.txt";
      mQueuedReward = new Dictionary<long, QueuedReward>();
   }

   public bool isActive
   {
      get { return mActive; }
   }
   public bool popupOpen
   {
      get { return mPopupOpen; }
      set { mPopupOpen = value; }
   }

   private static RewardSequenceAsyncManager mRewardSequeneceManager = null;
   /// <summary>
   /// Created on first access and reused for every later call.
   /// </summary>
   public static RewardSequenceAsyncManager Instance
   {
      get
      {
         if (mRewardSequeneceManager == null)
         {
            mRewardSequeneceManager = new RewardSequenceAsyncManager();
         }
         return mRewardSequeneceManager;
      }
   }

   /// <summary>
   /// Each outer pass scans the keys, skips entries already marked, and either marks the first
   /// unready one and moves on, or launches the first ready one. With 3 entries where only the
   /// third is ready, pass 0 marks the first, pass 1 marks the second, and pass 2 launches the
   /// third. If none are ready, the last pass marks the final entry and the index check resets all
   /// marks. An empty queue does nothing.
   /// </summary>
   public void Begin(bool fromOldRewardSequence)
   {
      for (int count = mQueuedReward.Keys.Count, index = 0; index < count; ++index)
      {
         QueuedReward reward;
         foreach (long id in mQueuedReward.Keys)
         {
            if (mQueuedReward.TryGetValue(id, out reward))
            {
               if (reward.mStartBegin)
               {
                  continue;
               }
               if (!reward.mDonePreprocess || !reward.mDoneInitialization)
               {
                  reward.mStartBegin = true;
                  // The marked copy is written back and the scan stops right away, so the
                  // enumerator is not advanced after the dictionary changes.
                  mQueuedReward[id] = reward;
                  break;
               }
               if (!fromOldRewardSequence)
               {
                  HUDManager.Instance.ShowRewardSequenceNew();
               }
               mActive = true;
               task = new GSFOID(id);
               RewardSequenceManager.skillName = reward.mSkillName;
               RewardSequenceManager.Instance.NPCOID = reward.mNPCOID;
               RewardSequenceManager.Instance.xpRewardGiven = reward.xpRewardGiven;
               RewardSequenceManager.Instance.rpRewardGiven = reward.spRewardGiven;
               RewardSequenceManager.Instance.xpLevel = reward.prevXpLevel;
               RewardSequenceManager.Instance.rpLevel = reward.prevSpLevel;
               // The meter receives the captured XP and SP with one added, while the min and max
               // bounds pass through unchanged.
               ProgressMeter.prevStartingPointsXP = reward.prevXp + 1;
               ProgressMeter.prevStartingPointsRP = reward.prevSp + 1;
               ProgressMeter.prevPointsMinXP = reward.prevMinXp;
               ProgressMeter.prevPointsMinRP = reward.prevMinSp;
               ProgressMeter.prevPointsMaxXP = reward.prevMaxXp;
               ProgressMeter.prevPointsMaxRP = reward.prevMaxSp;
               // The entry leaves the queue before the layout loads, so the same quest cannot
               // start twice; marks on the remaining entries are cleared for the next call.
               mQueuedReward.Remove(id);
               ResetQueue();
               // Loading is asynchronous; LoadRewardSequence continues the sequence once the
               // layout tree arrives.
               DownloadManager.LoadAsset(layout, LoadRewardSequence, typeof(TreeNode));
               UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout").FindWidget("MiddleBar Wrapper").visible = false;
               return;
            }
         }
         if (index == mQueuedReward.Keys.Count - 1)
         {
            ResetQueue();
            return;
         }
      }
   }

   /// <summary>
   /// Keeps the coin amount from a money-stat notification; notifications for other stats or
   /// unknown objects are ignored.
   /// </summary>
   public void AwardOffered(Notification notif)
   {
      object statType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(notif.objectId);
      if (statType != null)
      {
         GSFPlayerStatsType.GSFValue statTypeValue = (GSFPlayerStatsType.GSFValue)((int)statType);
         if (statTypeValue == GSFPlayerStatsType.GSFValue.MONEY) // coins
         {
            levelUpCoins = notif.quantity;
         }
      }
   }

   private void ResetQueue()
   {
      List<long> listQuest = new List<long>();
      foreach (long questId in mQueuedReward.Keys)
      {
         listQuest.Add(questId);
      }
      foreach (long questId in listQuest)
      {
         QueuedReward reward;
         if (mQueuedReward.TryGetValue(questId, out reward))
         {
            reward.mStartBegin = false;
            mQueuedReward[questId] = reward;
         }
      }
   }

   public void Load(string path, object treeNode, object param)
   {
      UIManager.Instance.SerializeFrom(treeNode as TreeNode);
   }

   public void LoadRewardSequence(string path, object treeNode, object param)
   {
      SerializeFrom((TreeNode)treeNode);
   }

   /// <summary>
   /// Each Script child becomes one queueable, and only the last one added is flagged as the end of
   /// the queue. This sets the queueable-loaded flag even when the tree has no children, then tries
   /// to start playback.
   /// </summary>
   private void SerializeFrom(TreeNode treeNode)
   {
      if (treeNode.hasChildren)
      {
         foreach (TreeNode childNode in treeNode.children)
         {
            if (childNode.TagIs("Script"))
            {
               mRewardQueueableList.Add(new RewardQueueableBase(childNode));
            }
         }
         mRewardQueueableList[mRewardQueueableList.Count - 1].lastInQueue = true;
      }
      finishLoadingQueable = true;
      ProcessQueue();
   }

   /// <summary>
   /// A quest already queued is ignored, so repeated calls keep the first snapshot.
   /// </summary>
   public void InitWithoutSyncedRewardSequence(GSFOID questId, string npcName, string skillName)
   {
      QueuedReward reward;
      if (mQueuedReward.TryGetValue(questId.ToLong(), out reward))
      {
         return;
      }
      reward = new QueuedReward();
      reward.mSkillName = skillName;
      string ratingName = npcName;
      // Only the part before the first '&' is kept and trimmed, so "A & B" is matched as "A".
      if (ratingName.Contains("&"))
      {
         string[] partialNames = ratingName.Split('&');
         ratingName = partialNames[0].Trim();
      }
      reward.npcRatingName = ratingName;
      reward.mNpcRatingsToProcess = new List<USPopulateNPCGrid.NpcRating>();
      reward.mNPCRatingsAssets = new List<List<GSFAsset>>();
      reward.mNpcRatings = new List<USPopulateNPCGrid.NpcRating>();
      reward.mDoneInitialization = false;
      reward.mDonePreprocess = false;
      // The entry is added before the NPC request, because GotNPCRelationships finds it by walking
      // the dictionary.
      mQueuedReward.Add(questId.ToLong(), reward);
      if (npcName != string.Empty)
      {
         NotificationService<List<GSFNPC>>.AddListener("PlayerNPCsEvent", NPCsWithQuestsResponse);
         NPCManager.Instance.GetPlayerNPCs(ClientManager.Instance.player.oid, null);
      }
      reward.prevXpLevel = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
      reward.prevXp = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);
      // The level and XP snapshot sits on a local copy and has to be stored again.
      mQueuedReward[questId.ToLong()] = reward;
      // With no NPC there is no relationship to look up, so preprocess is marked done here and
      // meters are prepared at once.
      if (npcName == string.Empty)
      {
         if (mQueuedReward.TryGetValue(questId.ToLong(), out reward))
         {
            reward.mDonePreprocess = true;
            mQueuedReward[questId.ToLong()] = reward;
         }
         PreprocessMeters(questId.ToLong());
      }
   }

   /// <summary>
   /// Takes the relationship from the entry, or else from the current task's NPC controller, and
   /// records its points and bounds. A level of 0 is raised to 1 on the relationship object itself,
   /// not only on the snapshot. The server request goes out even when the quest is no longer
   /// queued.
   /// </summary>
   private void PreprocessMeters(long questId)
   {
      QueuedReward reward;
      if (mQueuedReward.TryGetValue(questId, out reward))
      {
         NPCManager.NPCRelationship relation = reward.mRelation;
         if (relation == null && TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController != null)
         {
            relation = TaskController.Instance.currentTask.NpcController.GetLevelPoints();
         }
         if (relation != null)
         {
            reward.prevSp = relation.points;
            reward.prevMinSp = relation.min;
            reward.prevMaxSp = relation.max;
         }
         reward.prevXp = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);
         if (relation != null)
         {
            if (relation.level == 0)
            {
               relation.level = 1;
            }
            reward.prevSpLevel = relation.level;
         }
         reward.prevXpLevel = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
         mQueuedReward[questId] = reward;
      }
      int level = UnityEngine.Mathf.Max(PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL), 1);
      // The level is clamped to at least 1 and sent as a short; the quest id rides along as view
      // context so the reply can find its entry.
      ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.GET_REQUIRED_EXPERIENCE, new GSFGetRequiredExperienceSvc.GSFRequest((short)level), OnPreprocessMeters, OnPreprocessMetersError, questId);
   }

   private void OnPreprocessMeters(GSFSession session, GSFResponseMessage message, GSFRequestMessage request, params object[] viewContext)
   {
      // The first view-context item is the quest id passed by PreprocessMeters.
      long questId = (long)viewContext[0];
      GSFGetRequiredExperienceSvc.GSFResponse svcResponse = message.Body as GSFGetRequiredExperienceSvc.GSFResponse;

      QueuedReward reward;
      // If Begin has already removed the quest, the XP range from the reply is dropped.
      if (mQueuedReward.TryGetValue(questId, out reward))
      {
         reward.prevMinXp = svcResponse.minExperience;
         reward.prevMaxXp = svcResponse.maxExperience;
         mQueuedReward[questId] = reward;
      }
   }

   private void OnPreprocessMetersError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
   {
      Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
   }

   /// <summary>
   /// First step of the NPC chain: once player NPCs arrive, this unsubscribes and requests
   /// relationships, which arrive in GotNPCRelationships.
   /// </summary>
   private void NPCsWithQuestsResponse(List<GSFNPC> dummy)
   {
      NotificationService<List<GSFNPC>>.RemoveListener("PlayerNPCsEvent", NPCsWithQuestsResponse);

      NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", GotNPCRelationships);
      NPCManager.Instance.GetNPCRelationships(null);
   }

   /// <summary>
   /// Handles at most one entry per call: the first one not yet preprocessed whose name matches a
   /// player NPC's prefab. The match needs a Prefab_Unity3D asset whose name contains both "NPC_"
   /// and the rating name. Entries already preprocessed are skipped by the inner break.
   /// </summary>
   private void GotNPCRelationships(List<GSFNpcRelationship> dummy)
   {
      NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", GotNPCRelationships);

      foreach (long id in mQueuedReward.Keys)
      {
         QueuedReward reward;
         if (mQueuedReward.TryGetValue(id, out reward))
         {
            foreach (KeyValuePair<GSFOID, GSFNPC> kvp in NPCManager.Instance.playerNpcMap)
            {
               if (reward.mDonePreprocess)
               {
                  break;
               }
               NPCManager.NPCRelationship relation = null;
               NPCManager.Instance.listRelationships.TryGetValue(kvp.Key, out relation);
               USPopulateNPCGrid.NpcRating rating = new USPopulateNPCGrid.NpcRating();
               rating.npcOid = kvp.Key;

               if (kvp.Value.assetMap.ContainsKey("Prefab_Unity3D"))
               {
                  foreach (GSFAsset asset in kvp.Value.assetMap["Prefab_Unity3D"])
                  {
                     if (asset.resName.Contains("NPC_") && asset.resName.Contains(reward.npcRatingName))
                     {
                        int level = 1;
                        if (relation != null)
                        {
                           level = UnityEngine.Mathf.Max(relation.level, 1);
                        }
                        reward.mNPCOID = kvp.Key;
                        if (relation != null)
                        {
                           reward.mRelation = relation;
                        }
                        else
                        {
                           // With no known relationship, the entry gets a default of level 1,
                           // points 0 and a range of 0 to 39.
                           reward.mRelation = new NPCManager.NPCRelationship();
                           reward.mRelation.level = 1;
                           reward.mRelation.script = TaskController.Instance.currentTask != null ? TaskController.Instance.currentTask.NpcController : null;
                           reward.mRelation.min = 0;
                           reward.mRelation.max = 39;
                           reward.mRelation.points = 0;
                        }
                        reward.prevSpLevel = level;
                        reward.prevSp = reward.mRelation.points;
                        reward.mDonePreprocess = true;
                        mQueuedReward[id] = reward;
                        // Returning right after writing back and preparing meters keeps the
                        // dictionary from being enumerated again after it changed.
                        PreprocessMeters(id);
                        return;
                     }
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// Needs an entry that is already queued; an unknown quest id is ignored. Marking initialization
   /// done is the second of the two conditions Begin checks.
   /// </summary>
   public void InitializeMultiplayerRewardSequence(GSFOID questId)
   {
      QueuedReward reward;
      if (mQueuedReward.TryGetValue(questId.ToLong(), out reward))
      {
         if (questId == AwardID)
         {
            // The RP award only applies to the quest matching AwardID; other entries keep their
            // stored AwardRp.
            reward.AwardRp = AwardRP;
         }

         // xp
         int xpReward = 0;
         int rpReward = 0;
         // XP gained is current XP minus the snapshot, e.g. 150 − 100 = 50.
         xpReward = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE)
            - reward.prevXp;

         reward.spRewardGiven = 0;
         reward.xpRewardGiven = 0;

         // rp
         if (reward.mNPCOID != null)
         {
            NPCManager.NPCRelationship currentRelation;
            // The live relationship is used when available; otherwise the one captured during
            // preprocess.
            if (!NPCManager.Instance.listRelationships.TryGetValue(reward.mNPCOID, out currentRelation))
            {
               currentRelation = reward.mRelation;
            }
            if (reward.prevSp >= 0)
            {
               if (currentRelation.max > reward.prevSp)
               {
                  // RP gained is capped by the award: with 30 points now, 10 before and an award
                  // of 15, min(20, 15) gives 15. If the earlier points already reach the maximum,
                  // nothing is counted.
                  rpReward = UnityEngine.Mathf.Min(currentRelation.points - reward.prevSp,
                     reward.AwardRp);
               }
               else
               {
                  rpReward = 0;
               }
            }
            else
            {
               // A negative earlier SP means no usable baseline, so the full award is counted.
               rpReward = reward.AwardRp;
            }
         }
         // Zero or negative gains leave both given values at 0.
         if (rpReward > 0)
         {
            reward.spRewardGiven = rpReward;
         }
         if (xpReward > 0)
         {
            reward.xpRewardGiven = xpReward;
         }

         reward.mDoneInitialization = true;
         mQueuedReward[questId.ToLong()] = reward;
      }
   }

   /// <summary>
   /// Does the full teardown only while queueables exist; the HUD bar and popup flag are restored
   /// in every case.
   /// </summary>
   public void StopSequence()
   {
      if (mRewardQueueableList.Count > 0)
      {
         mStopped = true;

         bool removedQueue = true;
         // Each queueable has its objects stopped and removed from the front; it is then removed
         // from the list and the scan restarts, because the list has just changed.
         while (removedQueue)
         {
            removedQueue = false;
            for (int i = 0; i < mRewardQueueableList.Count; ++i)
            {
               RewardQueueableBase queue = mRewardQueueableList[i] as RewardQueueableBase;
               bool queueEmpty = false;
               while (!queueEmpty)
               {
                  if (queue.mListObjects.Count == 0)
                  {
                     queueEmpty = true;
                  }
                  else
                  {
                     (queue.mListObjects[0] as RewardSequenceBaseObject).Stop();
                     queue.mListObjects.Remove(queue.mListObjects[0]);
                  }
               }
               if (queue.mListObjects.Count == 0)
               {
                  mRewardQueueableList.Remove(queue);
                  removedQueue = true;
                  break;
               }
            }
         }
         if (mCurrentQueableObject != null)
         {
            mCurrentQueableObject.Stop();
         }
         TransitionManager.Instance.CleanUp();
         Finish();
      }
      // Shows the same HUD bar that Begin hid, checking each lookup for null.
      UIWidget bottomBarWrapper = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
      if (bottomBarWrapper != null)
      {
         UIWidget WrapperBottom = bottomBarWrapper.FindWidget("MiddleBar Wrapper");
         if (WrapperBottom != null)
         {
            WrapperBottom.visible = true;
         }
      }
      mPopupOpen = false;
   }

   public void ProcessQueue()
   {
      // Runs once per sequence and only when both the layouts and the queueables are loaded; Close
      // clears the guard for the next sequence.
      if (mProcessedQueue || !finishLoadingQueable || !finishLoadingLayouts)
      {
         return;
      }
      mProcessedQueue = true;
      // The queue name carries the quest id so each sequence is told apart.
      TransitionManager.Instance.ProcessQueue(mRewardQueueableList, "RewardSequenceAsyncManager" + task.ToLong().ToString());
   }

   /// <summary>
   /// Resets per-sequence state and shared caches, but keeps mQueuedReward so pending rewards can
   /// still start later.
   /// </summary>
   public void Close()
   {
      mActive = false;
      mPopupOpen = false;
      finishLoadingQueable = false;
      finishLoadingLayouts = false;
      mRewardQueueableList.Clear();
      mProcessedQueue = false;
      RewardSequenceObjectTimedUI.mSavedRects.Clear();
      RewardSequenceObjectTimedUI.mSavedRelRects.Clear();
      RewardSequenceObjectTimedUI.layoutNames.Clear();
      UnityEngine.GameObject anim = UnityEngine.GameObject.Find("AnimObject");
      mStopped = false;
      // DestroyImmediate removes the object at once, so the next Find returns a different one or
      // null and the loop ends when none remain.
      while (anim != null)
      {
         UnityEngine.GameObject.DestroyImmediate(anim);
         anim = UnityEngine.GameObject.Find("AnimObject");
      }
      HUDManager.Instance.HideRewardSequenceNew();
      mCurrentQueableObject = null;
      rewardVariables = new Dictionary<string, string>();
      layout = "UI/Layouts/RewardSequenceAsync_Layout.txt";
   }

   /// <summary>
   /// Finish and CleanUp both lead to Close, so all three teardown paths behave the same.
   /// </summary>
   public void Finish()
   {
      Close();
   }

   public void CleanUp()
   {
      Finish();
   }
}

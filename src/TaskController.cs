/*
 * Runs the client side of the player's quests. It builds Task objects from quest assets, sends
 * create, accept, start, add-item, complete and abandon requests through QuestManager, and updates
 * its own task slots when each asynchronous callback returns. Requests and callbacks share state
 * through lastCalledTask and lastCalledSubTask: each request method sets one of them before
 * calling the server, and the callback reads it back, so a callback acts on whichever task was set
 * last. A normal task runs CreateTask, CreateTaskCallback, AcceptTask, AcceptTaskCallback,
 * StartTask and StartTaskCallback in that order, while missions and building tasks follow shorter
 * chains of their own. Completion arrives through the QuestCompleted notification or through item
 * pushes, and a failed request ends in TaskError, which abandons the task as failed. A separate
 * group of methods teleports the player to a spawn point derived from the task's first set point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TaskController
{
	/// <summary>
	/// When true, PushStatus, OnAddQuestItem and PushStatusCallback stop after updating the local
	/// item state and never call CompleteTask themselves, so completion must come through the
	/// QuestCompleted notification.
	/// </summary>
	public bool RuleEngine = true;
	
    /// <summary>
    /// HandleTeleportSpawn compares this with a Unity distance using a strict greater-than, so a
    /// spawn exactly 10 units away does not trigger a teleport.
    /// </summary>
    private const float MINIMUM_TELEPORT_DISTANCE = 10f; //player doesn't teleport when it is within 10 meters

    /// <summary>
    /// The singleton is created when the type is first used, but Start must still be called before
    /// it receives completion or item-push notifications.
    /// </summary>
    public static readonly TaskController Instance = new TaskController();
    /// <summary>
    /// CompleteTask stores this for immediate rewards, and CompleteTaskCallback invokes it with
    /// true. QuitTaskCallback sets it to null before a forced completion, so no caller is told
    /// about that reward.
    /// </summary>
    private CallbackDelegate<bool> rewardCallback;
    private UIRenderTexture pic; // this is used to display the actor concept art in task window

    /// <summary>
    /// The task that the most recent server request refers to. Callbacks read it instead of the
    /// response, so each request method must assign it before calling QuestManager.
    /// </summary>
    private Task lastCalledTask;
    public bool IsCleanUp { get { return mCleanUp; } }

    /// <summary>
    /// Holds a quest's asset, its step assets sorted by ordinal, and currentQuest, the index into
    /// questStepsAssets of the step in progress, which CompleteSubTaskCallback advances.
    /// isDebugQuest makes CreateTask skip the server create call.
    /// </summary>
    public class QuestInfo
    {
        public GSFQuest questAssets;
        public List<GSFQuest> questStepsAssets;
        public int currentQuest;
        public bool isDebugQuest;
    }

    public QuestInfo quest
    {
        get { return mQuest;}
    }

    public QuestInfo missionQuest
    {
        get { return mMissionQuest; }
    }

    public QuestInfo buildingQuest
    {
        get { return mBuildingQuest; }
    }

    public string missionQuestDescription
    {
        get { return mMissionQuestDescription;}
    }


    /// <summary>
    /// Set by AskTask and set to null by CreateBuildingTask. CreateTask, CreateTaskCallback and the
    /// subtask methods read it, so they depend on AskTask having stored a quest.
    /// </summary>
    private QuestInfo mQuest;

    public Task viewingTask
    { get; set; } //reference to the last called task

     
    public Task currentTask
    { get; private set; } // the current Task

    public Task currentSubTask
    { get; private set; } //the quest can have a single SubTask
    private Task lastCalledSubTask;

    public Task currentMission
    { get; private set; } //the storywise Mission called by ConfigFestival
    private QuestInfo mMissionQuest;
    private string mMissionQuestDescription;

    public Task currentBuildingTask
    { get; private set; } // the current Task in a building (used for Mini games and Code Duels)
    private QuestInfo mBuildingQuest;

    /// <summary>
    /// SetCurrentTask, SetCurrentSubTask and SetCurrentMission each overwrite this, so it holds
    /// whichever of the three was set most recently.
    /// </summary>
    public Task currentPlayerTask
    { get; private set; } // the current task of the player. e.g. the main story task or the subtask

    public TaskPushInfo lastPushInfo
    { get; private set; }

	private bool mForceCompletion = false;
	
    /// <summary>
    /// Registers the two listeners that CleanUp removes. Until this runs, neither QuestCompleted
    /// notifications nor item pushes reach the controller.
    /// </summary>
    public virtual void Start()
    {
        mCleanUp = false;
        NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), OnQuestCompleted);
        NotificationService<TaskPushInfo>.AddListener("TaskItemPushed", PushStatus);
    }

    /// <summary>
    /// Abandons the current task without waiting for the server, resets the task GUI and
    /// unregisters the listeners. mCleanUp stays true until Start runs again.
    /// </summary>
    public virtual void CleanUp()
    {
        mCleanUp = true;
        if (currentTask != null)
            CleanUpTask(currentTask);
        if (TaskGUI.Instance != null)
            TaskGUI.Instance.CleanUp();
        viewingTask = null;

        NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), OnQuestCompleted);
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", PushStatus);
    }

    /// <summary>
    /// Returns false while a task is current, so a player cannot take a second task without
    /// declining the first. An active mission is quit instead, so a new task replaces a mission. A
    /// quest whose asset has children becomes a ParentTask. Task.Create reports back later through
    /// AskTaskCallback or an error callback.
    /// </summary>
    public virtual bool AskTask(QuestInfo quest)
    {
        if (currentTask != null)
            //Declining task is a prerequisite
            return false;
        if (currentMission != null)
            QuitMissionTask(currentMission);

        NotificationService<bool>.Notify("MobQuestCancelItemDelivery", true);
        // Assigned before the null check, so a null request still clears the stored quest before
        // the error is logged.
        mQuest = quest;
        if (quest != null)
        {
            Task.TaskCategory taskCategory = Task.TaskCategory.Task;
            if(quest.questAssets.children != null && quest.questAssets.children.Count > 0)
                taskCategory = Task.TaskCategory.ParentTask;
            TaskGUI.Instance.ResetFlags();
            Task.Create(quest.questAssets, AskTaskCallback, TaskErrorCallback, taskCategory);
            return true;
        }

        Debug.LogError("Asked for task with null quest");
        return false;
    }

    /// <summary>
    /// While the world shop is open, the created task is dropped and no TaskAsked notification goes
    /// out. viewingTask is set only when the preconditions are met, but listeners hear about the
    /// task in either case.
    /// </summary>
    public virtual void AskTaskCallback(Task task)
    {
        if (USWorldShopManager.Instance.worldShopOpen)
            return;

        if (task.CanStartTask == Task.PreConditions.True)
            viewingTask = task;

        NotificationService<Task>.Notify("TaskAsked", task, NotificationMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Also overwrites currentPlayerTask. Passing null clears both, which is how DeleteTask resets
    /// them.
    /// </summary>
    public void SetCurrentTask(Task task)
    {
        currentTask = task;
        currentPlayerTask = task;
        NotificationService<Task>.Notify("CurrentTaskSetted", task, NotificationMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Debug quests skip the server create and go straight to AcceptTask with whatever
    /// playerQuestId the asset already holds. Other quests go through CreateTaskCallback, which
    /// fills in the server IDs before it calls AcceptTask.
    /// </summary>
    public virtual void CreateTask(Task task)
    {
        if (quest.isDebugQuest)
        {
            AcceptTask(task);
        }
        else
        {
            lastCalledTask = task;
            QuestManager.Instance.CreateQuest(task.Id, CreateTaskCallback, TaskErrorCallback);
        }
    }

    /// <summary>
    /// Before accepting, records the player's current experience value and the NPC's level points
    /// for the reward sequence. It then stops the objective audio and the viewing NPC's animation,
    /// and closes any open reward sequence. AcceptTaskCallback continues the chain.
    /// </summary>
    public virtual void AcceptTask(Task task)
    {
	    // grab xp and rp given for this task
		RewardSequenceManager.Instance.xpRewardGiven = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE);
		// The rp reward is read from the NPC of the task being accepted.
		if (task.NpcController != null)
		{
			RewardSequenceManager.Instance.rpRewardGiven = task.NpcController.GetLevelPoints().points;
		}
		else
		{
			// -1 marks that no NPC supplied level points for this task.
			RewardSequenceManager.Instance.rpRewardGiven = -1;
		}
		
        SoundManager.Instance.Stop(task.TaskObjectiveAudio);

        if (TaskController.Instance.viewingTask != null && TaskController.Instance.viewingTask.NpcController != null)
            TaskController.Instance.viewingTask.NpcController.StopAnimationDuration();

        RewardSequenceManager.Instance.Close();

        lastCalledTask = task;
        QuestManager.Instance.AcceptQuest(
            task.quest.playerQuestId,
            task.quest.oid,
            task.LocationId,
            AcceptTaskCallback,
            TaskErrorCallback);
    }

    /// <summary>
    /// The player quest ID comes from the request body, which is the ID this client sent, not a
    /// value from the response. Starting the task immediately after acceptance chains the accept
    /// and start steps together.
    /// </summary>
    public virtual void AcceptTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAcceptQuestSvc.GSFRequest gsfRequest = (GSFAcceptQuestSvc.GSFRequest)request.Body;
        lastCalledTask.Accept(gsfRequest.playerQuestID);
		
		//lets check if the current zone is null because if it is, this might be the first quest.
		if(ZoneManager.Instance.currentZone == null)
		{
			AssetPackages.Instance.UpdateAssetPackages();
		}
		
        StartTask(lastCalledTask);
    }

    /// <summary>
    /// Fills viewingTask when it is empty, so that ShowTaskDeclinedCallback can read the NPC from
    /// it. The sound file name built from the NPC's radial name reaches that callback as its param.
    /// DeclineTaskFinished performs the actual decline.
    /// </summary>
    public virtual void DeclineTask(Task task)
    {
        SoundManager.Instance.Stop(task.TaskObjectiveAudio);

        if (TaskController.Instance.viewingTask == null)
            TaskController.Instance.viewingTask = task;
        if (TaskController.Instance.viewingTask.NpcController != null)
            TaskController.Instance.viewingTask.NpcController.StopAnimationDuration();

		string soundName = string.Format("DIAG_SPZ_{0}_Rejected.mp3", TaskController.Instance.viewingTask.NpcController.properties.radialName);
        TaskWindow.Instance.Show(TaskWindow.TaskWindowType.TaskDeclined, ShowTaskDeclinedCallback, soundName, task.DeclinedDescription, task.TaskTitle);
    }

    public void DeclineTaskFinished(Task task)
    {
        task.Decline();
        HUDManager.Instance.ToggleTaskDeclinedHUD(false);
        NotificationService<Task>.Notify("TaskDeclined", task, NotificationMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Fills the decline window's body from the localization key for the viewing NPC. An empty
    /// lookup result counts as missing, and the key itself is shown with a suffix. If the measured
    /// text is taller than the area, every related widget is grown by the difference.
    /// </summary>
    public void ShowTaskDeclinedCallback(string path, UIWidget root, object param)
    {
        HUDManager.Instance.ToggleTaskDeclinedHUD(true);

        //close window on Ok button tap
        root.FindWidget("Chat Scene", true).AddScript<USChatPopup>();
        root.FindWidget("Details", true).AddScript<USChatPopup>();

        UITextArea widget = root.FindWidget("Body") as UITextArea;
        if (widget != null)
        {
            string userInput = "LOC_TaskRejection_" + TaskController.Instance.viewingTask.NpcController.npcName;
            string resolvedString = Localization.Instance.Get(userInput);
            if (resolvedString != string.Empty)
                widget.text = resolvedString;
            else
                widget.text = userInput + "not found!";

            // Absolute region edges give the width used to wrap the text and the height available
            // for it.
            float fAreaWidth = widget.region.right.mAbsolute - widget.region.left.mAbsolute;
            float fAreaHeight = widget.region.bottom.mAbsolute - widget.region.top.mAbsolute;
            float fTextHeight = Mathf.Ceil(widget.font.GetHeight(widget.text, fAreaWidth));

            // param is the sound file name passed from DeclineTask. It is used both as the clip
            // path and as the context handed to the viewing task's audio callback.
            SoundManager.Instance.LoadAudioClip(param.ToString(), viewingTask.AudioLoadedCallback, param.ToString());
            // Example: an area 100 high holding text measured at 130 gives a difference of 30.
            // That 30 is sent to the bubble, details and body, and as both values for the button
            // position.
            if (fTextHeight > fAreaHeight)
            {
                float fHeightDiff = fTextHeight - fAreaHeight;
                float[] heightDiff = new float[] {fHeightDiff};
                EventReceiver.TriggerEvent("SetBubbleHeight", heightDiff);
                EventReceiver.TriggerEvent("SetDetailsHeight", heightDiff);
                EventReceiver.TriggerEvent("SetBodyHeight", heightDiff);
                EventReceiver.TriggerEvent("SetButtonPosition", new float[] {fHeightDiff, fHeightDiff});
            }
        }
        else
        {
            Debugger.LogError("Widget for task description not found");
        }
    }

    /// <summary>
    /// Sends null for the spawned item positions, whereas StartSubTask sends synced positions.
    /// StartTaskCallback makes the task current.
    /// </summary>
    public virtual void StartTask(Task task)
    {
        lastCalledTask = task;
        QuestManager.Instance.StartQuest(
            lastCalledTask.PlayerQuestId,
            lastCalledTask.quest.oid,
            lastCalledTask.LocationId,
            null,
            StartTaskCallback,
            TaskErrorCallback);
    }

    /// <summary>
    /// TaskFailed is announced even for a null task, and in that case the method returns before any
    /// server call. The abandon request passes true where the quit paths pass false.
    /// </summary>
    public virtual void FailTask(Task task)
    {
        NotificationService<Task>.Notify("TaskFailed", task, NotificationMode.DONT_REQUIRE_LISTENER);
        lastCalledTask = task;
        if(lastCalledTask == null)
            return;
        Debugger.Log("Failed task " + lastCalledTask.PlayerQuestId);
        QuestManager.Instance.AbandonQuest(
            lastCalledTask.PlayerQuestId,
            lastCalledTask.quest.oid,
            lastCalledTask.LocationId,
            true,
            FailTaskCallback,
            FailTaskErrorCallback);
    }

    /// <summary>
    /// Only logs the error. The local task keeps its state because FailTaskCallback never runs.
    /// </summary>
    private void FailTaskErrorCallback(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        string desc = "Tasks: Error abandoning failed task";
        if (error != null)
            desc += " RequestId: " + error.RequestId + " AC: " + error.AppCode + " RC: " + error.ResultCode;
        Debugger.LogError(desc);
    }

    /// <summary>
    /// Marks both the main task and the subtask as failed, then DeleteTask clears every task slot.
    /// </summary>
    private void FailTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if(lastCalledTask != null)
            lastCalledTask.Fail();

        if(lastCalledSubTask != null)
            lastCalledSubTask.Fail();
		
        DeleteTask(lastCalledTask);
    }

    /// <summary>
    /// Handles an item collected for a task. It acts only on pushes whose player quest ID matches
    /// one of the five tracked tasks. Non-local pushes only update the spawned-item cache, plus a
    /// completion check when RuleEngine is off. Local pushes are reported to the server.
    /// </summary>
    public virtual void PushStatus(TaskPushInfo pFetchedItem)
    {
		if (pFetchedItem.taskAction == null)
		{
			return;
		}
		
        GSFOID pushedPlayerQuestId = pFetchedItem.taskAction.Task.PlayerQuestId;

        // The nested ifs return only when the ID matches none of the tracked tasks. For example, a
        // push for currentSubTask passes the first three tests without a match, fails the fourth,
        // and so continues.
        if (currentBuildingTask == null || pushedPlayerQuestId != currentBuildingTask.PlayerQuestId)
            if (currentMission == null || pushedPlayerQuestId != currentMission.PlayerQuestId)
                if (currentPlayerTask == null || pushedPlayerQuestId != currentPlayerTask.PlayerQuestId)
                    if (currentSubTask == null || pushedPlayerQuestId != currentSubTask.PlayerQuestId)
                        if (currentTask == null || pushedPlayerQuestId != currentTask.PlayerQuestId)
                            return;

        // Updated only for pushes that passed the ID filter.
        lastPushInfo = pFetchedItem;

        if (pFetchedItem == null)
        {
            Debug.LogError("pFetchedItem is null");
            return;
        }

        if (pFetchedItem.taskAction == null)
        {
            Debug.LogError("pFetchedItem taskAction is null");
            return;
        }

        Task pushedPlayerQuest = pFetchedItem.taskAction.Task;
        lastCalledTask = pushedPlayerQuest;
		
        if (!pFetchedItem.isLocal)
        {
			// we removed this items from the zone, without consulting with the server.  So let remove it in the local cache.
            pFetchedItem.taskAction.RemoveSpawnedItem(pFetchedItem);
			
			// The item is never sent to the server, so there is no callback to check the completion state.
			if (RuleEngine)
				return;
			
            if (lastCalledTask.Status == Task.StatusType.Active && lastCalledTask.IsCompleted())
				CompleteTask(null, lastCalledTask);
        }
        else
        {
            
            // Minigame tasks outside missions go through IncreaseCntForTask, where TaskGUI may
            // hold back or batch the count. Every other task is reported at once with a count of
            // 1.
            if (pushedPlayerQuest.taskCategory != Task.TaskCategory.Mission && pushedPlayerQuest.TaskType ==  QuestTypes.MINIGAME)
                IncreaseCntForTask(pushedPlayerQuest, pFetchedItem);
            else
                IncreaseCntForMission(pushedPlayerQuest, pFetchedItem);
		}
    }

    /// <summary>
    /// Starts incrementValue at 1. TaskGUI.IsCompleted decides whether to report now and may change
    /// the value through ref. When it is not yet time to report, the GUI is told about the push and
    /// a one-shot listener waits for its display update.
    /// </summary>
    private void IncreaseCntForTask(Task task, TaskPushInfo pFetchedItem)
    {
        int incrementValue = 1;
        GSFOID zoneId = ZoneManager.Instance.GetCurrentZoneId();
        task.CheckForRespawns();

        string itemInstanceId = string.Empty;
        if (pFetchedItem.item != null)
            itemInstanceId = pFetchedItem.item.instanceId;

        if (TaskGUI.Instance.IsCompleted(pFetchedItem, ref incrementValue))
        {
            GSFObjectPosition itemPosition = new GSFObjectPosition();
            // The casts truncate toward zero, so an x of 3.7 is sent as 3 and -2.6 as -2.
            itemPosition.x = (int) pFetchedItem.x;
            itemPosition.y = (int) pFetchedItem.y;
            itemPosition.z = (int) pFetchedItem.z;

            QuestManager.Instance.AddQuestItem(task.PlayerQuestId, task.quest.oid, itemInstanceId, pFetchedItem.oid, incrementValue, string.Empty,
                                               zoneId, itemPosition,null,null,string.Empty,null, OnAddQuestItem, TaskItemErrorCallback, pFetchedItem);
        }
        else
        {
            // Removed by UpdatedTaskItemDisplay on its first call, so each registration handles
            // one display update.
            NotificationService<TaskPushInfo>.AddListener("UpdatedTaskItemDisplay", UpdatedTaskItemDisplay); //needed to update display on mission Finish
            NotificationService<TaskPushInfo>.Notify("TaskStatusPushed", pFetchedItem, NotificationMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// The push info returns through viewContext[0], which is the last argument given to
    /// AddQuestItem. The spawned item is removed only after the server confirms it. The completion
    /// check reads lastCalledTask, which PushStatus set.
    /// </summary>
    private void OnAddQuestItem(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        TaskPushInfo pFetchedItem = (TaskPushInfo)viewContext[0];
        pFetchedItem.taskAction.RemoveSpawnedItem(pFetchedItem);
		
		
		if (RuleEngine)
			return;
		
        if (lastCalledTask.Status == Task.StatusType.Active && lastCalledTask.IsCompleted())
            CompleteTask(null, lastCalledTask);
        
    }

    /// <summary>
    /// A one-shot handler that runs the same IsCompleted check as IncreaseCntForTask, but takes the
    /// task from the push and sends null rather than an empty string when there is no item. It does
    /// not call CheckForRespawns.
    /// </summary>
    private void UpdatedTaskItemDisplay(TaskPushInfo pFetchedItem)
    {
        NotificationService<TaskPushInfo>.RemoveListener("UpdatedTaskItemDisplay", new CallbackDelegate<TaskPushInfo>(UpdatedTaskItemDisplay));

        int incrementValue = 1;
        GSFOID zoneId = ZoneManager.Instance.GetCurrentZoneId();
        Task task = pFetchedItem.taskAction.Task;

        if (TaskGUI.Instance.IsCompleted(pFetchedItem, ref incrementValue))
        {
            GSFObjectPosition itemPosition = new GSFObjectPosition();
            itemPosition.x = (int) pFetchedItem.x;
            itemPosition.y = (int) pFetchedItem.y;
            itemPosition.z = (int) pFetchedItem.z;
            QuestManager.Instance.AddQuestItem(task.PlayerQuestId, task.quest.oid, pFetchedItem.item == null ? null : pFetchedItem.item.instanceId,
                                               pFetchedItem.oid, incrementValue, string.Empty,
                                               zoneId, itemPosition, null, null, string.Empty, null, OnAddQuestItem, TaskItemErrorCallback,
                                               pFetchedItem);
        }
    }

    /// <summary>
    /// Always reports a count of 1 with no GUI check. OnIncreaseCount continues once the server
    /// replies.
    /// </summary>
    private void IncreaseCntForMission(Task task, TaskPushInfo pFetchedItem)
    {
        task.CheckForRespawns();
        string itemInstanceId = string.Empty;

        if (pFetchedItem.item != null)
            itemInstanceId = pFetchedItem.item.instanceId;

        GSFOID zoneId = ZoneManager.Instance.GetCurrentZoneId();
        GSFObjectPosition itemPosition = new GSFObjectPosition();
        itemPosition.x = (int) pFetchedItem.x;
        itemPosition.y = (int) pFetchedItem.y;
        itemPosition.z = (int) pFetchedItem.z;

        QuestManager.Instance.AddQuestItem(task.PlayerQuestId, task.quest.oid, itemInstanceId, pFetchedItem.oid, 1, string.Empty,
                                           zoneId, itemPosition,null,null,string.Empty,null, OnIncreaseCount, TaskItemErrorCallback, pFetchedItem);
    }

    /// <summary>
    /// Removes the spawned item only after the server accepts it, then forwards the response body
    /// together with the push info.
    /// </summary>
    private void OnIncreaseCount(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        TaskPushInfo pFetchedItem = (TaskPushInfo)viewContext[0];
        pFetchedItem.taskAction.RemoveSpawnedItem(pFetchedItem);
        PushStatusCallback((GSFAddQuestItemSvc.GSFResponse)response.Body, pFetchedItem);
    }

    public void Reward(CallbackDelegate<bool> rewardSuccess, Task task)
    {
        CompleteTask(rewardSuccess, task);
    }

    /// <summary>
    /// Starts the reward sequence from the viewing NPC when there is one. Immediate rewards send
    /// CompleteQuest and keep rewardSuccess for CompleteTaskCallback. Other tasks are routed to an
    /// NPC, borrowing one from the scene when the task has none or is NPC-less.
    /// </summary>
    public virtual void CompleteTask(CallbackDelegate<bool> rewardSuccess, Task task)
    {
		if(TaskController.Instance.viewingTask != null && TaskController.Instance.viewingTask.NpcController != null)
		{
			string npcEntityName = TaskController.Instance.viewingTask.NpcController.npcEntityName;
			// The test is Contains, but Substring(4) always drops the first four characters, so
			// "NPC_Owl" becomes "Owl".
			if(npcEntityName.Contains("NPC_"))
			{
				npcEntityName = TaskController.Instance.viewingTask.NpcController.npcEntityName.Substring(4);
			}
			
			RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence( TaskController.Instance.viewingTask.Id, npcEntityName, TaskController.Instance.viewingTask.NpcController.skillName);
		}
		
        lastCalledTask = task;
        if (task.RewardDeliveryType == GetNewTaskResponse.RewardDeliveryType.Immediate)
        {
            rewardCallback = rewardSuccess;
            Debug.LogWarning("Completed task " + task.quest.playerQuestId);
            QuestManager.Instance.CompleteQuest(task.PlayerQuestId, task.quest.oid,null, CompleteTaskCallback, TaskErrorCallback);
        }
        else
        {
            if (task.NpcController == null ||
                task.RewardDeliveryType == GetNewTaskResponse.RewardDeliveryType.NpcLess)
            {
                // FindObjectOfType returns the first active NPCController found, which need not
                // belong to this task.
                NPCController _nPCController = GameObject.FindObjectOfType(typeof(NPCController)) as NPCController;
                if (_nPCController != null)
                {
                    task.NpcController = _nPCController;
                    task.NPCId = _nPCController.currentNpc;
                    task.RewardDeliveryType = GetNewTaskResponse.RewardDeliveryType.AfterNpc;
                }
            }
            NotificationService<Task>.Notify("TaskCompletedGoToNpc", task, NotificationMode.DONT_REQUIRE_LISTENER);
            // Calls GoToNpc on currentTask, not on the task argument.
            currentTask.GoToNpc();
        }
    }

    public virtual void QuitTask(Task task)
    {
        QuitTask(task, false);
    }
	
	/// <summary>
	/// Removes the TaskSpawned listener so that a pending subtask does not start, and tells micro
	/// games to quit. forceCompletion is kept for QuitTaskCallback. Missions quit locally, other
	/// tasks are abandoned on the server first, and a null task goes straight to the local quit
	/// handler.
	/// </summary>
	public virtual void QuitTask(Task task, bool forceCompletion)
	{
		NotificationService<Task>.RemoveListener("TaskSpawned", StartSubTask);
        NotificationService<string>.Notify(MicroGameBehaviour.quitMessage);
        mForceCompletion = forceCompletion;
		if (task != null)
		{
			if (task.taskCategory == Task.TaskCategory.Mission)
				QuitMissionTask(task);
			else
			{
				lastCalledTask = task;
				QuestManager.Instance.AbandonQuest(
					lastCalledTask.PlayerQuestId,
					lastCalledTask.quest.oid,
					lastCalledTask.LocationId,
					false,
					QuitTaskCallback,
					TaskErrorCallback);
			}
		}
		else
		{
			// With no task given, QuitTaskHandler works on whatever lastCalledTask and
			// lastCalledSubTask still hold.
			QuitTaskHandler(null);
		}
	}

    public void Reward(CallbackDelegate<bool> rewardSuccess)
    {
        Reward(rewardSuccess, currentTask);
    }

    /// <summary>
    /// A minigame task that sits inside a building lets MiniGameManager finish first. rewardSuccess
    /// is not stored on that path, so the continuation passes whatever rewardCallback already
    /// holds.
    /// </summary>
    public virtual void CompleteTask(CallbackDelegate<bool> rewardSuccess)
    {
        if (currentTask.TaskType == QuestTypes.MINIGAME && TaskController.Instance.currentBuildingTask != null)
            MiniGameManager.Instance.CompleteBuildingTaskForMinigame(CompleteBuildingTaskCallBackForMiniGame);
        else
            CompleteTask(rewardSuccess, currentTask);
    }

    private void CompleteBuildingTaskCallBackForMiniGame()
    {
        if (currentTask != null)
            CompleteTask(rewardCallback, currentTask);
    }

    public void DeclineTask()
    {
        DeclineTask(currentTask);
    }

    public void StartTask()
    {
        StartTask(currentTask);
    }

    /// <summary>
    /// Clears the current, sub, building, mission and viewing slots and the mission and building
    /// quests. mQuest and lastCalledTask keep their values, and minigame listeners are removed only
    /// when no minigame object remains.
    /// </summary>
    private void DeleteTask(Task task)
    {
        SetCurrentTask(null);
        SetCurrentSubTask(null);
        lastCalledSubTask = null;
        currentBuildingTask = null;
        mMissionQuest = null;
        mBuildingQuest = null;
        viewingTask = null;

        if (null == MiniGameManager.Instance.FindMiniGameObject())
            MiniGameManager.Instance.RemoveListeners();
    }
    public void DeleteLastCalledTask()
    {
        DeleteTask(lastCalledTask);
    }
    /// <summary>
    /// Set to true in CleanUp and to false in Start, and exposed through IsCleanUp.
    /// </summary>
    protected bool mCleanUp;

    /// <summary>
    /// Missions quit locally. Other tasks are abandoned on the server with no success callback.
    /// </summary>
    public void CleanUpTask(Task task)
    {
        NotificationService<string>.Notify(MicroGameBehaviour.quitMessage);
        if (task.taskCategory == Task.TaskCategory.Mission)
            QuitMissionTask(task);
        else
        {
            // The task argument becomes lastCalledTask for the abandon, and the local quit follows
            // at once without waiting for the server.
            lastCalledTask = task;
            QuestManager.Instance.AbandonQuest(
                lastCalledTask.PlayerQuestId,
                lastCalledTask.quest.oid,
                lastCalledTask.LocationId,
                false,
                null,
                TaskErrorCallback);
            QuitTaskHandler(null);
        }
    }

    /// <summary>
    /// When a multiplayer session is running, the quest that was just started is abandoned and quit
    /// locally. Otherwise the task becomes current before its first step is accepted, so that
    /// AcceptSubTask can copy currentTask's NPC. The server's spawned items are then passed to the
    /// task.
    /// </summary>
    protected virtual void StartTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFStartQuestSvc.GSFResponse gsfResponse = (GSFStartQuestSvc.GSFResponse)response.Body;
        if (!QuestManager.Instance.isMultiplayerRunning)
        {
            SetCurrentTask(lastCalledTask);
            if (mQuest != null && mQuest.questStepsAssets != null && mQuest.questStepsAssets.Count != 0)
                AcceptSubTask();
            lastCalledTask.Start(gsfResponse.spawnedItems);
        }
        else
        {
            //Abandon the quest
            QuestManager.Instance.AbandonQuest(
            lastCalledTask.PlayerQuestId,
            lastCalledTask.quest.oid,
            lastCalledTask.LocationId,
            false,
            null,
            TaskErrorCallback);
            QuitTaskHandler(null);
        }
    }

    /// <summary>
    /// The notification goes out before the completion check, so the GUI shows the new count before
    /// any completion starts.
    /// </summary>
    private void PushStatusCallback(GSFAddQuestItemSvc.GSFResponse response, TaskPushInfo infoPush)
    {
        NotificationService<TaskPushInfo>.Notify("TaskStatusPushed", infoPush, NotificationMode.DONT_REQUIRE_LISTENER);
		
		if (RuleEngine)
			return;
		
        if (lastCalledTask.Status == Task.StatusType.Active && lastCalledTask.IsCompleted())
            CompleteTask(null, lastCalledTask);
    }

    /// <summary>
    /// A null response returns early without any local quit. When the server reports the quest as
    /// not abandoned, a forced quit completes it instead with no reward callback and then still
    /// quits locally. An unforced quit returns and leaves the task running. A null body is treated
    /// as abandoned.
    /// </summary>
    private void QuitTaskCallback(GSFSession session, GSFResponseMessage response ,GSFRequestMessage request, params object[] viewContext)
    {
        if (response == null)
        {
            Debugger.LogWarning("repsone is null");
            return;
        }
        GSFAbandonQuestSvc.GSFResponse gsfResponse = (GSFAbandonQuestSvc.GSFResponse)response.Body;
        if(gsfResponse != null && !gsfResponse.isAbandoned)
		{
			
			if(mForceCompletion)
			{
				rewardCallback = null;
				QuestManager.Instance.CompleteQuest(lastCalledTask.PlayerQuestId, lastCalledTask.quest.oid, null, CompleteTaskCallback, TaskErrorCallback);
			}
			else
			{
				return;
			}
		}
        QuitTaskHandler(response);
    }

    /// <summary>
    /// For follow tasks, cancels the NPC's walk and swaps its script back to the default. It then
    /// cancels cinematics, quits the task and subtask, announces the quit and clears the slots.
    /// Asset packages refresh only between zones and only when a server response exists; local quit
    /// paths pass null.
    /// </summary>
    private void QuitTaskHandler(GSFResponseMessage response)
    {
        if (lastCalledTask != null && lastCalledTask.TaskType == QuestTypes.FOLLOW)
        {
            NPCWalk script = lastCalledTask.NpcController.gameObject.GetComponent<NPCWalk>();
            if (script != null)
            {
                script.CancelWalk();
                lastCalledTask.NpcController.gameObject.GetComponent<NPCScriptController>().
                    DeactivateScript(script);
                lastCalledTask.NpcController.gameObject.GetComponent<NPCScriptController>().
                    ActivateScript(script.gameObject.GetComponent<NPCScriptController>().defaultScript);
            }
        }

        if (lastCalledTask != null && lastCalledTask.TaskType == QuestTypes.CINEMATIC)
            lastCalledTask.CancelCinematic();
        if (lastCalledSubTask != null && lastCalledSubTask.TaskType == QuestTypes.CINEMATIC)
            lastCalledSubTask.CancelCinematic();

        if (lastCalledTask != null)
            lastCalledTask.Quit();
        if (lastCalledSubTask != null)
            lastCalledSubTask.Quit();

        NotificationService<Task>.Notify("TaskQuitted", lastCalledTask, NotificationMode.DONT_REQUIRE_LISTENER);
        DeleteTask(lastCalledTask);

        //if a quest is quit and we are between realms, check and load more realms if needed
        if (ZoneManager.Instance.currentZone == null && response != null)
        {
            AssetPackages.Instance.UpdateAssetPackages();
        }
    }

    /// <summary>
    /// Builds inventory items for awards that carry a player item, copying the award's asset map
    /// onto each item first, and refreshes player stats. It then completes the task and subtask and
    /// invokes the stored reward callback. The slots are cleared only for building tasks.
    /// </summary>
    private void CompleteTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFCompleteQuestSvc.GSFResponse gsfResponse = (GSFCompleteQuestSvc.GSFResponse)response.Body;

		foreach (GSFQuestAwardElement award in gsfResponse.awardSet)
		{
			if (award.playerItem != null)
			{
				award.playerItem.item.assetMap = award.asset.assetMap;
				InventoryManager.Instance.BuildGSFItem(award.playerItem, true);
			}
		}
		
		PlayerStatsUpdater.Instance.GetPlayerStats();
		
        if (lastCalledTask != null)
        {
            Debug.LogWarning("lastCalledTask.PlayerQuestId:" + lastCalledTask.PlayerQuestId);
            lastCalledTask.Reward = new TaskReward(gsfResponse.awardSet);
            lastCalledTask.awards = gsfResponse.awardSet;
            lastCalledTask.Complete();
        }

        if (lastCalledSubTask != null)
            lastCalledSubTask.Complete();

        if (rewardCallback != null)
            rewardCallback.Invoke(true);

        // cancelCompleteNotification suppresses one TaskCompleted notification and is reset
        // straight after, whether or not it was set.
        if (!cancelCompleteNotification)
            NotificationService<Task>.Notify("TaskCompleted", lastCalledTask, NotificationMode.DONT_REQUIRE_LISTENER);
        cancelCompleteNotification = false;

        if (currentBuildingTask != null)
            DeleteTask(lastCalledTask);

        //if the current zone is null, load new assets
        if(ZoneManager.Instance.currentZone == null)
        {
            AssetPackages.Instance.UpdateAssetPackages();
        }
    }

    public bool taskRequestDone = false;

    /// <summary>
    /// A one-shot switch read and cleared by CompleteTaskCallback.
    /// </summary>
    public bool cancelCompleteNotification;

    /// <summary>
    /// Writes the server's playerQuestId to both the task's quest and the asset. Children are kept
    /// only when the sub-quest map has their oid (as a long, in string form) as a key. The kept
    /// steps are sorted by ordinal, so ordinals 3, 1, 2 become 1, 2, 3. The chain then continues
    /// with AcceptTask.
    /// </summary>
    private void CreateTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFCreateQuestSvc.GSFResponse gsfResponse = (GSFCreateQuestSvc.GSFResponse)response.Body;
        lastCalledTask.quest.playerQuestId = mQuest.questAssets.playerQuestId = gsfResponse.playerQuestId;
        if (mQuest.questAssets.children != null)
        {
            mQuest.questStepsAssets = new List<GSFQuest>();
            foreach (GSFQuest quest in mQuest.questAssets.children)
            {
                if (gsfResponse.subQuestMap.ContainsKey(quest.oid.ToLong().ToString()))
                {
                    quest.playerQuestId = gsfResponse.subQuestMap[quest.oid.ToLong().ToString()];
                    mQuest.questStepsAssets.Add(quest);
                }
            }
            mQuest.questStepsAssets.Sort((q1, q2) => { return q1.ordinal.CompareTo(q2.ordinal); });
        }
        AcceptTask(lastCalledTask);
    }

    /// <summary>
    /// Builds the Task for the step at currentQuest. The list indexer throws when the index is out
    /// of range, so callers check the count first.
    /// </summary>
    private void AcceptSubTask()
    {
        Task.Create(mQuest.questStepsAssets[mQuest.currentQuest], AcceptSubTask, TaskErrorCallback, Task.TaskCategory.Subtask);
    }

    /// <summary>
    /// Gives the step the main task's NPC and completes the previous step locally before replacing
    /// it. The step is then accepted on the server using its asset IDs, with no location.
    /// </summary>
    private void AcceptSubTask(Task task)
    {
        Debug.LogWarning("Accepting subtask " + task.quest.oid + " " + task.PlayerQuestId);
        if (currentTask != null)
            task.NpcController = currentTask.NpcController;
        if (lastCalledSubTask != null)
            lastCalledSubTask.Complete();
        lastCalledSubTask = task;


        QuestManager.Instance.AcceptQuest(mQuest.questStepsAssets[mQuest.currentQuest].playerQuestId,
                                        mQuest.questStepsAssets[mQuest.currentQuest].oid,
                                        null,
                                        AcceptSubTaskCallback,
                                        TaskErrorCallback);
    }

    /// <summary>
    /// Makes the step current and accepted locally, then waits for TaskSpawned before starting it.
    /// </summary>
    private void AcceptSubTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAcceptQuestSvc.GSFRequest gsfRequest = (GSFAcceptQuestSvc.GSFRequest)request.Body;
        if (lastCalledSubTask == null)
        {
            Debug.LogError("lastCalledSubTask is null, bug?");
            return;
        }
        SetCurrentSubTask(lastCalledSubTask);
        lastCalledSubTask.Accept(gsfRequest.playerQuestID);
        NotificationService<Task>.AddListener("TaskSpawned", StartSubTask);
    }


    public void SetCurrentSubTask(Task task)
    {
        currentSubTask = task;
        currentPlayerTask = task;
        NotificationService<Task>.Notify("CurrentSubTaskSet", task, NotificationMode.DONT_REQUIRE_LISTENER);
    }
	
    /// <summary>
    /// A one-shot handler. The task carried by the notification replaces lastCalledSubTask and is
    /// started with its synced spawn positions.
    /// </summary>
    public void StartSubTask(Task task)
    {
        Debug.LogWarning("Start Sub Task " + task.Id);

        NotificationService<Task>.RemoveListener("TaskSpawned", StartSubTask);
        lastCalledSubTask = task;

        QuestManager.Instance.StartQuest(
            lastCalledSubTask.PlayerQuestId,
            lastCalledSubTask.quest.oid,
            lastCalledSubTask.LocationId,
            lastCalledSubTask.GetSyncedSpawnedItemPositions(),
            StartSubTaskCallback,
            TaskErrorCallback);
    }

    private void StartSubTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFStartQuestSvc.GSFResponse gsfResponse = (GSFStartQuestSvc.GSFResponse)response.Body;
        lastCalledSubTask.Start(gsfResponse.spawnedItems);
    }

    /// <summary>
    /// Sends the step to its NPC and completes it on the server. TaskCompleted is announced only
    /// for steps before the last: with 3 steps, index 0 gives 3 != 1 and notifies, while index 2
    /// gives 3 == 3 and does not.
    /// </summary>
    public void CompleteSubTask(Task task)
    {
        if (task != null)
        {	
            Debugger.LogComment("task.GoToNpc");
            task.GoToNpc();
        }
        else
        {
            Debugger.LogComment("Task is null !!!");
        }

        if (mQuest != null && mQuest.questStepsAssets != null && mQuest.questStepsAssets.Count != mQuest.currentQuest + 1)
        {
            NotificationService<Task>.Notify("TaskCompleted", task, NotificationMode.DONT_REQUIRE_LISTENER);
        }
        lastCalledSubTask = task;
		if(task != null)
		{
			QuestManager.Instance.CompleteQuest(lastCalledSubTask.PlayerQuestId,
											lastCalledSubTask.quest.oid,
											null,
											CompleteSubTaskCallback,
											TaskErrorCallback);	
		}
    }

    /// <summary>
    /// Advances the step index and accepts the next step if there is one. After the last step,
    /// currentQuest equals Count.
    /// </summary>
    private void CompleteSubTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        mQuest.currentQuest++;
        if (mQuest.questStepsAssets.Count > mQuest.currentQuest)
            AcceptSubTask();
    }

    /// <summary>
    /// Uses the same notification name as SetCurrentTask. Setting null also drops the mission
    /// quest.
    /// </summary>
    public void SetCurrentMission(Task task)
    {
        currentMission = task;
        currentPlayerTask = task;
        NotificationService<Task>.Notify("CurrentTaskSetted", task, NotificationMode.DONT_REQUIRE_LISTENER);
        if (task == null)
            mMissionQuest = null;
    }

    /// <summary>
    /// Missions make no server create call and use the asset's existing playerQuestId. The chain
    /// runs Task.Create, then SpawnMissionTask, then TaskAccepted, then StartMissionTask.
    /// </summary>
    public void CreateMissionTask(QuestInfo quest, string description)
    {
        NotificationService<bool>.Notify("MobQuestCancelItemDelivery", true);
        mMissionQuest = quest;
        mMissionQuestDescription = description;
        TaskGUI.Instance.ResetFlags();
        Task.Create(mMissionQuest.questAssets, SpawnMissionTask, TaskErrorCallback, Task.TaskCategory.Mission);
    }

    /// <summary>
    /// The mission becomes current before it is accepted. The TaskAccepted listener is one-shot,
    /// since StartMissionTask removes it.
    /// </summary>
    private void SpawnMissionTask(Task task)
    {
        SetCurrentMission(task);
        task.Accept(mMissionQuest.questAssets.playerQuestId);
        NotificationService<Task>.Notify("TaskAsked", task, NotificationMode.DONT_REQUIRE_LISTENER);
        NotificationService<Task>.AddListener("TaskAccepted", StartMissionTask);
    }

    private void StartMissionTask(Task task)
    {
        NotificationService<Task>.RemoveListener("TaskAccepted", StartMissionTask);
        task.Start(null);
    }

    /// <summary>
    /// A local quit only, with no abandon request. The mission slot clears only when this task is
    /// the current mission.
    /// </summary>
    private void QuitMissionTask(Task task)
    {
        task.Quit();
        NotificationService<Task>.Notify("TaskQuitted", task, NotificationMode.DONT_REQUIRE_LISTENER);
        if (task == currentMission)
            SetCurrentMission(null);
    }

    /// <summary>
    /// A local completion with no server call. The mission slot clears only when this task is the
    /// current mission.
    /// </summary>
    private void CompleteMissionTask(Task task)
    {
        task.Complete();
        NotificationService<Task>.Notify("TaskCompleted", lastCalledTask, NotificationMode.DONT_REQUIRE_LISTENER);
        if (task == currentMission)
            SetCurrentMission(null);
    }

    /// <summary>
    /// Quits any mission and clears mQuest. The chain runs through AcceptBuildingTask,
    /// CreateBuildingTaskCallback and StartBuildingTask, then into StartTask.
    /// </summary>
    public void CreateBuildingTask(QuestInfo quest)
    {
        if (currentMission != null)
            QuitMissionTask(currentMission);

        NotificationService<bool>.Notify("MobQuestCancelItemDelivery", true);
        mQuest = null;
        mBuildingQuest = quest;
        TaskGUI.Instance.ResetFlags();
        Task.Create(mBuildingQuest.questAssets, AcceptBuildingTask, TaskErrorCallback, Task.TaskCategory.Task);
    }

    private void AcceptBuildingTask(Task task)
    {
        SetCurrentTask(task);
        // Immediate delivery makes CompleteTask send CompleteQuest directly instead of routing the
        // task to an NPC.
        task.RewardDeliveryType = GetNewTaskResponse.RewardDeliveryType.Immediate;
        lastCalledTask = task;
        // A non-null currentBuildingTask makes CompleteTaskCallback clear the slots, and makes
        // PushStatus accept pushes for this quest.
        currentBuildingTask = task;
        QuestManager.Instance.CreateQuest(task.Id, CreateBuildingTaskCallback, TaskErrorCallback);
    }

    private void CreateBuildingTaskCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFCreateQuestSvc.GSFResponse gsfResponse = (GSFCreateQuestSvc.GSFResponse)response.Body;
        mBuildingQuest.questAssets.playerQuestId = gsfResponse.playerQuestId;
        QuestManager.Instance.AcceptQuest(mBuildingQuest.questAssets.playerQuestId, mBuildingQuest.questAssets.oid, null, StartBuildingTask, TaskErrorCallback);
    }

    /// <summary>
    /// Serves as the accept callback: it reads the ID from the request body, accepts the task and
    /// starts it.
    /// </summary>
    private void StartBuildingTask(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAcceptQuestSvc.GSFRequest gsfRequest = (GSFAcceptQuestSvc.GSFRequest)request.Body;
        lastCalledTask.Accept(gsfRequest.playerQuestID);
        StartTask(lastCalledTask);
    }

    public void TaskErrorCallback()
    {
        TaskError("Tasks: Error creating task");
    }

    public void TaskErrorCallback(string path, object param)
    {
        TaskError("Tasks: Error loading file at " + path);
    }

    /// <summary>
    /// Only logs, so a failed item report does not fail the task.
    /// </summary>
    public void TaskItemErrorCallback(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        string desc = "Tasks: Error on item collection calling srvc";
        if (error != null)
        {
            desc += " RequestId: " + error.RequestId +
                " AC: " + error.AppCode +
                " RC: " + error.ResultCode;
        }
        Debugger.LogError(desc);
    }

    public void TaskErrorCallback(GSFErrorMessage error)
    {
        string desc = "Tasks: Error calling srvc";
        if (error != null)
        {
            desc += " RequestId: " + error.RequestId +
                " AC: " + error.AppCode +
                " RC: " + error.ResultCode;
        }
        TaskError(desc);
    }

    public void TaskErrorCallback(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        string desc = "Tasks: Error calling srvc";
        if (error != null)
        {
            desc += " RequestId: " + error.RequestId +
                " AC: " + error.AppCode +
                " RC: " + error.ResultCode;
        }
        TaskError(desc);
    }

    /// <summary>
    /// Restores input, then picks lastCalledTask, falling back to currentTask and then viewingTask.
    /// FailTask abandons that task, or only announces the failure when all three are null.
    /// TaskError is announced after TaskFailed.
    /// </summary>
    public void TaskError(string error)
    {
        PlayerController.ignoreInput = false;
        Debugger.LogError(error);
        Task currTask = lastCalledTask;
        if (currTask == null)
            currTask = currentTask;
        if (currTask == null)
            currTask = viewingTask;
        FailTask(currTask);
        NotificationService<Task>.Notify("TaskError", currTask);
    }

    public void OnQuestCompleted(Notification pNotification)
    {
        OnNotification(pNotification, null);
    }

    /// <summary>
    /// Checks the main task first, then the subtask, then the mission. A null objectId matches any
    /// slot, so such a notification completes the first non-null slot in that order. param is cast
    /// to the reward callback; OnQuestCompleted passes null.
    /// </summary>
    public virtual void OnNotification(Notification pNotification, object param)
    {
        NotificationTypes _type = pNotification.notificationType;
        switch (_type)
        {
            case NotificationTypes.QuestCompleted:
                {
                    if (currentTask != null)
                    {
                        if (currentTask.PlayerQuestId == pNotification.objectId || pNotification.objectId == null)
                        {
                            CompleteTask((CallbackDelegate<bool>) param);
                            break;
                        }
                    }
                    if (currentSubTask != null)
                    {
                        if (currentSubTask.PlayerQuestId == pNotification.objectId || pNotification.objectId == null)
                        {
                            // A minigame step goes through MiniGameManager first unless it is the
                            // last step. With 3 steps at index 2, it is completed directly.
                            if (currentSubTask.TaskType == QuestTypes.MINIGAME && mQuest.questStepsAssets.Count != mQuest.currentQuest + 1)
                                MiniGameManager.Instance.CompleteSubTaskForMinigame(CompleSubTaskForMinigame);
                            else
                                CompleteSubTask(currentSubTask);
                            break;
                        }
                    }
                    if (currentMission != null)
                    {
                        if (currentMission.PlayerQuestId == pNotification.objectId || pNotification.objectId == null)
                        {
                            if (currentMission.TaskType == QuestTypes.MINIGAME)
                                MiniGameManager.Instance.CompleteSubTaskForMinigame(CompleMissionStepForMinigame);
                            else
                            {
                                // DontRequireReceiver keeps SendMessage from logging an error when
                                // nothing handles the cheer animation.
                                PlayerController.Instance.gameObject.SendMessage("OnAnimation", "cheer",SendMessageOptions.DontRequireReceiver);
                                CompleteMissionTask(currentMission);
                            }
                        }
                    }

                    break;
                }
            default:
                Debugger.LogComment(_type.ToString());
                break;
        }
    }

    private void CompleSubTaskForMinigame()
    {
        CompleteSubTask(currentSubTask);
    }

    private void CompleMissionStepForMinigame()
    {
        CompleteMissionTask(currentMission);
    }

    /// <summary>
    /// True whenever a current task exists and its status is neither Completed nor Quitted.
    /// </summary>
    public bool IsPlayerCompletingTask()
    {
        if (currentTask != null)
        {
            if (currentTask.Status == Task.StatusType.Completed || currentTask.Status == Task.StatusType.Quitted)
                return false;

            return true;
        }
        return false;
    }

	/// <summary>
	/// Written by HandleTeleportSpawn and read by the timeline in TeleportToPosition.
	/// </summary>
	public Vector3? taskPosition {get;set;}	
	public Quaternion? taskRotation{get;set;}
	
    /// <summary>
    /// Derives a spawn point set name from the first set point of the first object info. A set
    /// point containing "spawn", in any case, gives "Teleport_Delivery" followed directly by the
    /// NPC name. Otherwise the text before the first underscore is used, so "BotValley_Gate"
    /// becomes "Botanical" and then "Teleport_Botanical".
    /// </summary>
    public void TeleportToTask(Task task)
    {
        if (task.TaskType == QuestTypes.DELIVERY)
        {
            Debugger.LogWarning("Task is outdated Delivery type. Check CMS.");
            return;
        }

        if (MiniGameManager.Instance.isInMinigame)
        {
            Debugger.LogWarning("Teleporting is not intended for mini-games; please fix in CMS");
            return;
        }

        string strSPPrefix;
        if (task.TaskObjectInfos[0].SetPoints[0].ToLower().Contains("spawn")) 
            //if delivery to NPC the spawn point name is variant as spawn + _BayouCats_Prologue where BayouCats_Prologue is the current quest
        {
            strSPPrefix = "Teleport_Delivery" + task.TaskObjectInfos[0].npcName;
        }
        else
        {
            strSPPrefix = task.TaskObjectInfos[0].SetPoints[0];   //GoTo_Botanical_Lookout
            if (strSPPrefix.IndexOf('_') < 0)
            {
                Debugger.LogWarning("Teleport point doesn't exist. Check CMS.");
                return;
            }

            strSPPrefix = strSPPrefix.Substring(0, strSPPrefix.IndexOf('_'));

            if (strSPPrefix == "BotValley")
                strSPPrefix = "Botanical";
            else if (strSPPrefix == "Wetlands")
                strSPPrefix = "Bog";

            strSPPrefix = "Teleport_" + strSPPrefix;
        }

        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_springtime_zone_teleport_2d"), SoundManager.VolumeSource.Sounds);

        SpawnPoints.Instance.LoadSps(ZoneManager.Instance.GetCurrentZoneForTask().zone.oid, 
		                             strSPPrefix, HandleTeleportSpawn, null);
    }

    /// <summary>
    /// Random.Range with integers excludes the maximum, so the index runs from 0 to len - 1. The
    /// player teleports only when the chosen spawn is farther than the minimum distance.
    /// </summary>
    private void HandleTeleportSpawn(SpawnPointSet set, object param)
    {
        int len = set.Sps.Length;
        int nSpawn = UnityEngine.Random.Range(0, len);
        
		taskPosition = set.Sps[nSpawn].position;
		taskRotation = set.Sps[nSpawn].rotation;
		
		if (taskPosition != null)
		{
			float distantFromTargetToSpawn = Vector3.Distance(taskPosition.Value, PlayerController.target.transform.position);
			if (distantFromTargetToSpawn > MINIMUM_TELEPORT_DISTANCE)
			{
	            TeleportToPosition();
			}			
		}
    }

    /// <summary>
    /// Resets every PlayerControllerCamera in the scene, not just one.
    /// </summary>
    private void ResetCamera()
    {
        PlayerControllerCamera[] cams = UnityEngine.Object.FindObjectsOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera[];
        foreach (PlayerControllerCamera cam in cams)
            cam.ResetCamera();
    }

    /// <summary>
    /// Builds a two-second sequence. At 0 it hides the avatar layer and the name, blocks input and
    /// shows smoke. At 1.5 seconds it moves the player and resets the camera. At 2 seconds it
    /// restores everything. The target is read at 1.5 seconds, so a spawn chosen in between changes
    /// the destination.
    /// </summary>
    private void TeleportToPosition()
    {
        TimeLine timeline = new TimeLine("TeleportPosition");
		// Captured once, so every step of the timeline moves this same object.
		GameObject player = PlayerController.target;

        timeline.Add(0f, new TimeLineAction(delegate
                                            {
                                                PlayerController.ignoreInput = true;
                                                // Clears only the avatar layer's bit in the culling
                                                // mask and leaves the other layers visible. The step
                                                // at 2 seconds sets the bit again.
                                                CameraController.Instance.GetComponent<Camera>().cullingMask &= ~(1 << RaycastLayer.Avatar);
                                                EntityName playerName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                                                if (playerName != null)
                                                    playerName.visible = false;
                                                TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);
                                            }));

        timeline.Add(1.5f, new TimeLineAction(delegate
                                              {
                                                LDScriptManager.Instance.StopPlayerInteraction();
                                                  
												player.transform.rotation = taskRotation.Value;
												player.transform.position = taskPosition.Value;
												
                                                ResetCamera();
                                                TeleportationSmoke.Instance.Display(taskPosition.Value);
                                              }));

        timeline.Add(2f, new TimeLineAction(delegate
                                            {
                                                CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << RaycastLayer.Avatar;
                                                PlayerController.ignoreInput = false;
                                                EntityName playerName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                                                if (playerName != null)
                                                    playerName.visible = true;
                                            }));

        timeline.Start();
    }
}

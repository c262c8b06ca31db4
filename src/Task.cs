/*
 * Builds and runs one quest instance for the player. The static Create checks the template and
 * files success and error callbacks in static dictionaries keyed by quest oid. It queues the
 * quest's audio and spawn-point prefabs, downloads the first Treenode json and, for plain and
 * parent tasks, asks QuestManager for rule info. OnJsonLoaded turns the json into fields and
 * TaskActions and fires the success callback. Accept(playerQuestId) fetches per-instance rule
 * data, whose handler copies server counts onto the items and runs the private Accept that takes
 * up the starter actions; Start then starts them and sets Active. Complete, Fail, Quit and Decline
 * each empty CurrentActions, set a final status and stop listening for item pushes, while every
 * Status assignment raises OnChangeStatus and, outside Accepted, Active and GoToNpc, detaches the
 * carried object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A quest instance: loads its description from the quest's json file and its counts and rewards
/// from the rule info, then runs the resulting task actions and tracks the quest status.
/// </summary>
public class Task
{
    /// <summary>
    /// Raised from the Status setter on every assignment, repeats of the same value included; the
    /// constructor's Waiting assignment happens before anyone can subscribe.
    /// </summary>
    public event ChangeStatusEvent OnChangeStatus;
    public delegate void ChangeStatusEvent(Task pTask);

    /// <summary>
    /// Outcomes a start check can report; CanStartTask returns True in every state.
    /// </summary>
    public enum PreConditions
    {
        True,
        CoolDownTimeIsActive,
        NotEnoughEnergy,
        NotEnoughRelationshipLevel,
        NotEnoughLevel
    }

    public PreConditions CanStartTask
    {
        get { return PreConditions.True; }
    }

    //Character Related Members
    public NPCController NpcController;
    public NPCController npcPartner;
    public int Task_Difficulty { get; set; } // Task difficulty
    public bool Task_Visible_IconUI { get; set; } // determines if icon displays in UI
    public bool autoRespawn { get; set; } // respawn after collecting a set amount
    public Queue<string> Descriptions { get; set; }
    public Queue<string> TaskNPCMountPoint { get; set; }
    public string TaskNPCDefaultMountPoint { get; set; }
    public Queue<string> TaskNPCAnimation { get; set; }     //character animation being played on task start
    public int AwardXp { get; set; }
    public int AwardRP { get; set; }    //relationship points gained that would count towards relationship with NPC
    public bool HasAwardItem { get; set; }
    public int AwardPoints { get; set; }    // event points gained
    public string TaskTitle { get; set; }   //what will display in the task window header
    public string AssetToAttach { get; set; } //will cause something to attach or follow player
    public bool PlayFallAnimation { get; set; }
    public GameObject ObjectAttached { get; set; }  
    public bool WaitingToAccept;
    public GSFOID parentLocationId;
    public string DeclinedDescription { get; set; } //What the NCP reply with after rejecting the quest.
    public string InProgressDescription { get; set; }   //What the NPC will reply if we talk to him while the quest in progress.
    public string CompletedMessageTask;      //in GUI tasks.txt, the message to display after a task is completed, can be overwritten by task.txt
    //in GUI tasks.txt, the message to display after task is completed, used  if no items are collected for the task
    public string CompletedMessageNoGiftTask;      
    public GSFOID Id { get; set; } // Current Task
    public GSFOID PlayerQuestId { get; set; }   //Will replace Id eventually. This gives a unique id to a particular instance of a quest. Many users could have the same quest as active simultaneously, but only one per user.
    public GSFOID NPCId { get; set; }   //the id of the npc from which the tasks was taken
    public GSFOID LocationId { get; set; } //the npc or map from where this was taken
    public string TaskObjective { get; set; }   //the string that gives the player their goal
    public string CustomRewardSequence { get; set; }
    public List<string> StarterActions { get; set; }    //actions selected from "Actions" that have no prerequisites, always in
    public List<GSFPlayer> Players { get; set; }    //who is currently doing this quest, if multiplayer (more than one player)

    /// <summary>
    /// Running total of pushed amounts per pushed item id, kept by PushStatus; an id starts at zero
    /// the first time it is pushed.
    /// </summary>
    public Dictionary<string, int> PushedStates = new Dictionary<string, int>();    //used for multiplayer detection of progress
    /// <summary>
    /// Every item and delivery target OnJsonLoaded parsed for this task; DeclineCleanup unloads
    /// their icons and WaitForCinematic pushes the first entry's amount.
    /// </summary>
    public List<TaskObjectInfo> mInfos = new List<TaskObjectInfo>();    //The items that are on the battle field and the amount required
    public List<string> EventableTemplateExpressions = new List<string>();
    /// <summary>
    /// Actions accepted and not yet finished. Complete, Fail, Quit and Decline empty it by
    /// finishing index 0 until the count is zero, so TaskAction.Complete and Failed must take their
    /// action out through ActionCompleted or ActionFailed or those loops never end.
    /// </summary>
    public List<TaskAction> CurrentActions = new List<TaskAction>();
    /// <summary>
    /// Filled by OnJsonLoaded under "collect", "delivery" or "minigame"; StarterActions names the
    /// entries taken up by Accept and Start, and an action's OnWinStart and OnWinComplete name
    /// others.
    /// </summary>
    public Dictionary<string, TaskAction> Actions { get; set; } // Dictionary of the different actions that could happen in a quest, lets you choose one or more instead of having one force
    public TaskReward Reward { get; set; }  //what the player can collect for extra actions
    public List<GSFQuestAwardElement> awards { get; set; }
    public Queue<string> TaskIntroAudios { get; set; }
    public string TaskObjectiveAudio { get; set; }
    public string TaskCompletedAudio { get; set; }
    public string TaskCompletedNoGiftAudio { get; set; }
    public string TaskDeliveryAudio { get; set; }
    public string TaskInProgressAudio { get; set; }         //the audio that play if you initate a conversation with the NPC while the quest in progress.
    public string TaskRejectedAudio { get; set; }           //The audio that will play when you decline the quest. Replaced the global.txt, errorConversationOk.
    public string TaskBusyAudio { get; set; }
    public string mobquestIntro { get; set; }
    public string mobquestOutro { get; set; }
    public string mobquestAffectedGameObject { get; set; }
    public GSFQuest quest;
    /// <summary>
    /// The items from the last parsed "items" node; RuleInfoHandler matches server OIDs against it
    /// and ValidTaskItem searches it. Null until the json has been parsed.
    /// </summary>
    public List<TaskObjectInfo> TaskObjectInfos;     //The items that are on the battle field and the amount required
    public string FollowPathName { get; set; }
    public bool UseTaskPath { get; set; }           //use the walk path defined in the unity editor with NPCPath
    public bool TeleportToTask { get; set; }
    public bool TeleportToHomeZone { get; set; }
    public string HomeZoneSpawnPoint { get; set; }
    public GSFOID TeleportToNPCForReward { get; set; }
    public bool TeleportBackForReward { get; set; }
    public float NixProbability { get; set; }           //The probability of a Nix attacking the player
    public bool AllowFailure { get; set; }

    public string Instruction { get; set; }
    public string MiniGameType { get; set; }
    public string Task_Type_Icon { get; set; }
    public string TaskCompletionEvent { get; set; }

    /// <summary>
    /// Follow-path defaults kept until OnJsonLoaded copies the json's values over them; Accept
    /// hands them to NPCWalk for FOLLOW tasks.
    /// </summary>
    public bool UseGroundHeight = true;
    public float WalkRadius = 2;
    public float StopRadius = 4;
    public string IdleAnim = string.Empty;
    public string WalkAnim = string.Empty;
    public string TextAtStart = string.Empty;
    public string AudioAtStart = string.Empty;

    public string CinematicCamera = string.Empty;
    public string CinematicObject = string.Empty;
    /// <summary>
    /// Replaced by the downloaded json's path in OnJsonLoaded.
    /// </summary>
    public string JsonFile = "DefaultTask.txt";
    public bool TaskAnimPlaying;
    public CameraScript CinematicCameraScript;
    public CameraScript DelayCameraDeactivate;
    public float CinematicDuration;

    public bool TaskCloseButtonVisible { get; set; }
    public QuestTypes TaskType { get; set; }
    public GetNewTaskResponse.RewardDeliveryType RewardDeliveryType;

    /// <summary>
    /// The setter is private, so only this class moves the quest between states.
    /// </summary>
    public StatusType Status
    {
        get
        {
            return mStatus;
        }
        private set
        {
            mStatus = value;

            // The carried object is dropped for every status other than Active, GoToNpc or
            // Accepted, so Waiting, Accepting, Completed, Failed, Declined and Quitted all detach
            // it; with nothing attached DetachTaskObject does nothing.
            if ((mStatus != StatusType.Active) && (mStatus != StatusType.GoToNpc) && (mStatus != StatusType.Accepted))
            {
                DetachTaskObject();
            }

            // Invoke the event event if that event is not null. Event mecanism is taken from MSDN;
            if (OnChangeStatus != null)
                OnChangeStatus(this);
        }
    }
    private StatusType mStatus;
    private CallbackDelegate<Task> mAcceptCallback;

    /// <summary>
    /// Reads the quest given to the constructor.
    /// </summary>
    public bool IsMultiplayer
    {
        get { return quest.isMultiplayer; }
    }

    /// <summary>
    /// True while a completion delay set by CheckTaskCompletionEvent is pending;
    /// CompleteTaskHandler sets the time back to 0.
    /// </summary>
    public bool completionActive
    {
        get { return mCompletionEventEndTime > 0; }
    }

    //for collectables
    public int ItemsToCollect;
    public int TimeLimit;
    public TaskCategory taskCategory;

    public System.Nullable<int> TimeToRecruit { get; set; }
    public string DeliveryActionDialogue { get; set; }

    //dictionary of oids, amount remaining to collect
    private Dictionary<string, Counts> ItemOIDAmount = new Dictionary<string, Counts>();

    //Callback storage
    private static int collectResult;
    public static bool isSpringZoneUnloaded = false;
    /// <summary>
    /// Time.time after which a delayed completion may go ahead; 0 means no delay.
    /// </summary>
    private float mCompletionEventEndTime = 0;
    /// <summary>
    /// Time.time after which WaitForCinematic gives up on the cinematic; 0 until Accept starts one.
    /// </summary>
    private float mCinematicExpiryTime = 0;
    /// <summary>
    /// Set when a CINEMATIC accept could not find its object, so the FrameUpdate retry skips the
    /// steps that already ran.
    /// </summary>
    private bool mAwaitingCinematicObject = false;
	
	//when requesting a task, we cap the delay to status animations that could result 
	private static float mTaskRequestTime = 0f;
	/// <summary>
	/// mTaskRequestTime is shared by all tasks: Create stamps it, and OnJsonLoaded drops json
	/// arriving more than this many seconds later for single-player tasks outside Subtask. Created
	/// at t=10 and loaded at t=16, the json is dropped. Any later Create restarts the clock for
	/// every pending task.
	/// </summary>
	private static float cMaxDelay = 5f;

    /// <summary>
    /// Registers PushStatus for "TaskItemPushed"; Decline, Fail, Quit and CompleteTask remove it.
    /// Status is set before quest is assigned, which works since the setter does not read quest.
    /// </summary>
    public Task(GSFQuest pQuest)
    {
        NotificationService<TaskPushInfo>.AddListener("TaskItemPushed", PushStatus); // Listener for the event handler;
        Actions = new Dictionary<string, TaskAction>();
        StarterActions = new List<string>();
        Players = new List<GSFPlayer>();
        Status = StatusType.Waiting;
        Id = pQuest.oid;
        NPCId = pQuest.parentId;
        quest = pQuest;
    }

    public enum StatusType
    {
        Waiting,
        Accepted,
        Declined,
        Active,
        GoToNpc,
        Completed,
        Failed,
        Quitted,
        Accepting
    }

    public enum TaskCategory
    {
        Task,
        ParentTask,
        Subtask,
        Mission,
        MobQuest
    }

    /// <summary>
    /// All over an empty list is true, so a task with no current actions, before Accept or after
    /// every action finished, reports completed.
    /// </summary>
    public bool IsCompleted()
    {
        return CurrentActions.All(currentAction => currentAction.IsCompleted);
    }

    /// <summary>
    /// Required and already-collected amounts for one item OID, as sent in the rule properties
    /// "Count" and "CurrentCount".
    /// </summary>
    public class Counts
    {
        public Counts() { }
        public int requiredCount;
        public int currentCount;
    }

    /// <summary>
    /// Oid of the most recent Create; AssetLoaded reads it when each spawn prefab finishes
    /// downloading, so objects that finish after a later Create are tagged with that newer quest.
    /// </summary>
    private static GSFOID taskOid = null;
    /// <summary>
    /// One pending success callback per quest oid. Create and the GetJson overload overwrite any
    /// earlier one; OnJsonLoaded or an instance RuleInfoHandler invokes and removes it, so each
    /// registration fires at most once.
    /// </summary>
    private static Dictionary<GSFOID, CallbackDelegate<Task>> callbacks = new Dictionary<GSFOID, CallbackDelegate<Task>>();
    /// <summary>
    /// Error callbacks per quest oid; nothing here removes them, so a later failure for the same
    /// oid reuses the stored one.
    /// </summary>
    private static Dictionary<GSFOID, CallbackDelegate> errorCallbacks = new Dictionary<GSFOID, CallbackDelegate>();

    /// <summary>
    /// Creates a plain Task-category quest.
    /// </summary>
    public static void Create(GSFQuest template, CallbackDelegate<Task> callback, CallbackDelegate errorCallback)
    {
        Create(template, callback, errorCallback, TaskCategory.Task);
    }

    //will get the json from a json file, then load the rules
    public void GetJson(GSFQuest template, CallbackDelegate errorCallback, CallbackDelegate<Task> jsonCallback)
    {
        // Replaces any success callback already filed for this quest oid, then downloads the json
        // as the other overload does.
        callbacks[template.oid] = jsonCallback;
        GetJson(template, errorCallback);
    }

    /// <summary>
    /// Downloads the first "Treenode" asset as a TreeNode and passes this Task as the parameter
    /// OnJsonLoaded reads back. Without that key the error callback given here is called directly.
    /// </summary>
    public void GetJson(GSFQuest template, CallbackDelegate errorCallback)
    {
        // Call Task Loder to load specific tasks from strings
        GSFAsset jsonFile = null;

        if (template.assetMap.ContainsKey("Treenode"))
        {
            var TreenodeFiles = template.assetMap["Treenode"];
            jsonFile = TreenodeFiles[0];
        }
        if (jsonFile == null)
        {
            Debugger.LogError("Missing json file for the quest");
            if (errorCallback != null) errorCallback();
            return;
        }
        DownloadManager.LoadAsset(jsonFile, OnJsonLoaded, typeof(TreeNode), this);
    }

    // method for the static call back to create a Task object
    public static void Create(GSFQuest template, CallbackDelegate<Task> callback, CallbackDelegate errorCallback, TaskCategory category)
    {
        // A null template or asset map reports the error before anything is registered or
        // downloaded.
        if ((template == null) || (template.assetMap == null))
        {
            if (errorCallback != null)
                errorCallback();

            Debug.LogError("Controller or Controller.assetMap is null");
            return;
        }

        taskOid = template.oid;
        // Callbacks are filed before any download starts, so whichever handler completes first
        // finds them.
        callbacks[template.oid] = callback;
        errorCallbacks[template.oid] = errorCallback;

        GSFAsset jsonFile = null;

        if (template.assetMap.ContainsKey("Treenode"))
        {
            var TreenodeFiles = template.assetMap["Treenode"];
            jsonFile = TreenodeFiles[0];
        }

        if (jsonFile == null)
        {
            Debugger.LogError("Missing json file for the quest");
            if (errorCallback != null)
                errorCallback();
            return;
        }

        // Each "Audio" asset is loaded as a temporary clip under its resName, which UnloadAudio
        // later clears.
        if (template.assetMap.ContainsKey("Audio"))
        {
            var Audio = template.assetMap["Audio"];

            foreach (GSFAsset Asset in Audio)
            {
                SoundManager.Instance.LoadTemporaryAudioClip(Asset, Asset.resName, false);
            }
        }

        // Starting a parent task forgets every tracked spawn object, from all quests; the objects
        // themselves are not destroyed here.
        if (category == TaskCategory.ParentTask)
        {
            spawnedGameobjects.Clear();
        }

        // Only "Prefab_Unity3D" assets in group "SpawnPoints" are downloaded; AssetLoaded
        // instantiates each and records it under taskOid.
        if (template.assetMap.ContainsKey("Prefab_Unity3D"))
        {
            var pPrefabUnity3DFiles = template.assetMap["Prefab_Unity3D"];

            foreach (GSFAsset lAsset in pPrefabUnity3DFiles)
            {
                if (lAsset.groupName == "SpawnPoints")
                {
                    Debug.LogError("Spawn " + lAsset.resName);
                    DownloadManager.LoadAsset(lAsset, AssetLoaded, typeof(GameObject), null);
                }
            }
        }

        Task task = new Task(template);
        task.taskCategory = category;
		
		//now we know we are going to try and load this quest
		mTaskRequestTime = Time.time;

        // The json request goes out before the rule-info request; the two responses can arrive in
        // either order.
        task.GetJson(template, errorCallback);
		
        // Subtask, Mission and MobQuest quests skip the rule-info request, so their XP, money and
        // relationship awards stay 0.
        if (task.taskCategory == TaskCategory.Task || task.taskCategory == TaskCategory.ParentTask)
        {
            //Go to layout server to get the rule strings
            QuestManager.Instance.GetRuleInfo(template.oid,
                                                    true,
                                                    null,
                                                    task.GetRuleInfoHandler,
                                                    null);
        }
    }

    //will set all info based on the rules
    public void GetRuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // Template-level rule info, parsed in description-only mode: it sets the award fields and
        // leaves item counts and callbacks alone.
        GSFGetRuleInfoSvc.GSFResponse responseBody = (GSFGetRuleInfoSvc.GSFResponse)response.Body;
        RuleInfoHandler(responseBody.property, true);
    }

    /// <summary>
    /// Instance-level rule info requested by Accept(playerQuestId): counts are copied onto the
    /// items, any pending success callback fires, then the private Accept continues the acceptance.
    /// </summary>
    public void GetRuleInstanceInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInstanceInfoSvc.GSFResponse responseBody = (GSFGetRuleInstanceInfoSvc.GSFResponse)response.Body;
        RuleInfoHandler(responseBody.property, false);
        Accept();
    }

    /// <summary>
    /// Walks property.childrenGroup["Maps"]. For each map it reads Rules in every RuleSet to set
    /// item counts, skipped in description-only mode, and Awards in every AwardSet to set the
    /// reward fields. Missing structure is logged and the map, or the whole call, is skipped.
    /// </summary>
    private void RuleInfoHandler(GSFRuleProperty property, bool taskDescriptionOnly)
    {
        //rule property should not be null!
        if (property == null || property.childrenGroup == null)
        {
            Debug.LogError("pass null to RuleInfoHandler, please check it!");
            return;
        }

        // HasAwardItem is reset for each parse, but AwardXp, AwardPoints and AwardRP keep earlier
        // values unless an award sets them again.
        HasAwardItem = false;
        if (!property.childrenGroup.ContainsKey("Maps"))
        {
            Debugger.LogError("Couldn't find map key ( there are " + property.childrenGroup.Count + " )");
            return;
        }

        List<GSFRuleProperty> maps = property.childrenGroup["Maps"];
        if (maps == null)
        {
            Debugger.LogError("property.childrenGroup[\"Maps\"] is null! please check it!");
            return;
        }
        foreach (GSFRuleProperty prop in maps)
        {
            if (prop.childrenGroup == null)
            {
                Debugger.LogWarning("prop.childrenGroup is null");
                continue;
            }

            // Only the first RuleSet is tested for a "Rules" group, while the loop below reads
            // "Rules" from every RuleSet.
            if ((!prop.childrenGroup.ContainsKey("RuleSets")) ||
                (prop.childrenGroup["RuleSets"] == null) ||
                (!prop.childrenGroup["RuleSets"][0].childrenGroup.ContainsKey("Rules")))
            {
                Debugger.LogWarning("prop.childrenGroup has no RuleSets, or no Rules");
            }
            else if (prop.childrenGroup["RuleSets"][0].childrenGroup["Rules"] == null)
            {
                Debugger.LogWarning("prop.childrenGroup[\"RuleSets\"][0].childrenGroup[\"Rules\"] is null");
            }
            else if (!taskDescriptionOnly)
            {
                List<GSFRuleProperty> RuleSets = prop.childrenGroup["RuleSets"];

                foreach (GSFRuleProperty RuleSet in RuleSets)
                {
                    List<GSFRuleProperty> Rules = RuleSet.childrenGroup["Rules"];

                    foreach (GSFRuleProperty Rule in Rules)
                    {
                        Dictionary<string, string> properties = Rule.properties;

                        if ((properties == null) || !properties.ContainsKey("OIDS") || (properties["OIDS"] == null))
                        {
                            Debugger.LogWarning("Null properties, no OIDS, or null OIDS properties");
                            continue;
                        }

                        // "[0]" marks a rule with no target OID.
                        if (properties["OIDS"] == "[0]")
                        {
                            continue;
                        }

                        //now, using GSFOIDs, find the original item in our local list that's coming from the levelLoader in json
                        //then modify those values locally
                        string[] lOIDS = properties["OIDS"].Split(',');
                        // OIDS is a bracketed comma list: "[101, 102]" splits into "[101" and "
                        // 102]", which become 101 and 102 once brackets and spaces go; a
                        // non-numeric entry makes Int64.Parse throw.
                        foreach (string pOIDStr in lOIDS)
                        {
                            string oidStr = pOIDStr.Replace("]", string.Empty).Replace("[", string.Empty).Trim();
                            GSFOID Oid = new GSFOID(Int64.Parse(oidStr));

                            if (TaskObjectInfos != null)
                            {
                                foreach (TaskObjectInfo taskObject in TaskObjectInfos)
                                {
                                    // ItemOIDAmount keeps one Counts per OID string, so the first
                                    // rule naming an OID sets it; later rules, and later
                                    // TaskObjectInfos with the same OID, are left as they were.
                                    if ((taskObject.GSFOid == Oid) && (!ItemOIDAmount.ContainsKey(Oid.ToString())))
                                    {
                                        Counts count = new Counts();
                                        // A rule without "Count" or "CurrentCount" leaves that
                                        // count at 0.
                                        if (properties.ContainsKey("Count"))
                                            count.requiredCount = Convert.ToInt32(properties["Count"]);
                                        if (properties.ContainsKey("CurrentCount"))
                                            count.currentCount = Convert.ToInt32(properties["CurrentCount"]);
                                        ItemOIDAmount.Add(Oid.ToString(), count);
                                        taskObject.amountCollectedAtStart = count.currentCount;
                                        taskObject.CollectAmount = count.requiredCount;

                                        // Listeners hear only about items that already have
                                        // progress; DONT_REQUIRE_LISTENER lets this go out when
                                        // nobody listens.
                                        if (count.currentCount > 0)
                                        {
                                            NotificationService<Task>.Notify("CollectedAmountSet", this,
                                                                        NotificationMode.DONT_REQUIRE_LISTENER);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Debugger.LogWarning("TaskObjectInfos is null");
                            }
                        }
                    }
                }
            }

            //Check elements that determine the reward for successful completion of the quest
            if (prop.childrenGroup.ContainsKey("AwardSets"))
            {
                // Awards are read in both modes, after the rules of the same map.
                List<GSFRuleProperty> AwardSets = prop.childrenGroup["AwardSets"];
                if (AwardSets != null)
                {
                    foreach (GSFRuleProperty AwardSet in AwardSets)
                    {
                        if (AwardSet.childrenGroup.ContainsKey("Awards"))
                        {
                            // Reusing the local for the Awards list does not disturb the outer
                            // foreach, which already holds its own enumerator over the AwardSets
                            // list.
                            AwardSets = AwardSet.childrenGroup["Awards"];

                            foreach (GSFRuleProperty Award in AwardSets)
                            {
                                Dictionary<string, string> properties = Award.properties;
                                // The template expression is collected from every award that has
                                // one, even awards skipped below for lacking Count.
                                if (properties.ContainsKey("GameEventableTemplateExpression"))
                                {
                                    EventableTemplateExpressions.Add(properties["GameEventableTemplateExpression"]);
                                }

                                // add reward related properties here
                                if ((properties == null) || !properties.ContainsKey("GameEventableTemplates") || !properties.ContainsKey("Count") || !properties.ContainsKey("GameEventableTemplates"))
                                {
                                    continue;
                                }

                                // An award needs "GameEventableTemplates" and "Count". The
                                // template is matched by substring in the order XP, Money,
                                // Relationship, Item: "Reward_XP" with Count "50" sets AwardXp to
                                // 50, and a name containing both "XP" and "Item" counts as XP
                                // only. A later award of the same kind overwrites the earlier
                                // count.
                                int lCount = int.Parse(properties["Count"]);
                                string lReward = properties["GameEventableTemplates"];

                                if (lReward.Contains("XP"))
                                {
                                    AwardXp = lCount;
                                }
                                else if (lReward.Contains("Money"))
                                {
                                    AwardPoints = lCount;
                                }
                                else if (lReward.Contains("Relationship"))
                                {
                                    AwardRP = lCount;
                                }
                                else if (lReward.Contains("Item"))
                                {
                                    HasAwardItem = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Only the instance parse releases the success callback; the template parse leaves it to
        // OnJsonLoaded.
        if (!taskDescriptionOnly)
        {
            if (callbacks.ContainsKey(Id) && callbacks[Id] != null)
            {
                callbacks[Id](this);
                callbacks.Remove(Id);
            }
        }
    }

    /// <summary>
    /// Calls the error callback Create filed for the task; param has to be the Task.
    /// </summary>
    private static void OnJsonError(string path, object param)
    {
        Debugger.LogError("TASKS - Failed Parsing " + path);
        Task task = param as Task;
        if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
            errorCallbacks[task.Id]();
    }

    //called when the json is downloaded from the server
    private static void OnJsonLoaded(string path, object pJsonFileContent, object param)
    {
        // Param is the Task that GetJson passed along with the download.
        Task task = param as Task;

        //checking to see if the timeout has expired, that if we have started a task outside its start time, we fall into
        //vision tasks; if it's a collectionminigame, we can allow this to continue because that is not triggered by
        //TaskController and thus won't be in the same
        if(task.taskCategory != TaskCategory.Subtask &&
           !task.IsMultiplayer &&
           Time.time - mTaskRequestTime > cMaxDelay)
        {
            // The dropped json calls neither the success nor the error callback, so the requester
            // gets no answer for this quest.
            UnityEngine.Debug.LogWarning("Task request cancelled - exceeded " + cMaxDelay + " seconds");
            return;
        }

        // Tags are compared in lowercase, so "Data" and "DATA" match, and with several data nodes
        // the last one wins. A Mission without one gets a parser built from null; any other
        // category without one takes the error path at the end.
        TaskDataParser dataParser = null;

        // cycle through the Tree nodes and stores them in a sorted order
        foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
        {
            string TreeNodetag = node.tag;
            TreeNodetag = TreeNodetag.ToLower();
            switch (TreeNodetag)
            {
                //Task Description
                case "data":
                    dataParser = new TaskDataParser(node);
                    break;
            }
        }

        // creates the new dataParser if the type of task is a mission
        if (dataParser == null && task.taskCategory == TaskCategory.Mission)
            dataParser = new TaskDataParser(null);

        // checks if there is any data if there is then Task class fills in the values for all of the relevant stuff
        if (dataParser != null)
        {
            // Text fields fall back to empty strings so readers can skip null tests; the audio,
            // mount point, instruction and animation fields are copied without a fallback.
            task.JsonFile = path;
            task.CompletedMessageTask = dataParser.TaskComplete ?? string.Empty;
            task.CompletedMessageNoGiftTask = dataParser.TaskCompleteNoGift ?? string.Empty;
            task.DeclinedDescription = dataParser.TaskRejected ?? string.Empty;
            task.InProgressDescription = dataParser.TaskInProgress ?? string.Empty;
            task.Descriptions = dataParser.TaskDescriptions;
            task.TaskNPCMountPoint = dataParser.TaskNPCMountPoint;
            task.TaskNPCDefaultMountPoint = dataParser.TaskNPCDefaultMountPoint;
            task.TaskNPCAnimation = dataParser.TaskNPCAnimation;
            // A missing difficulty becomes 0, as does a missing time limit further down.
            task.Task_Difficulty = dataParser.Task_Difficulty.HasValue ? dataParser.Task_Difficulty.Value : 0;
            task.Task_Visible_IconUI = dataParser.Task_Visible_IconUI;
            task.autoRespawn = dataParser.autoRespawn;
            task.RewardDeliveryType = dataParser.DeliveryType;
            task.TaskObjective = dataParser.TaskObjective ?? string.Empty;
            task.TaskTitle = dataParser.TaskTitle ?? string.Empty;
            task.AssetToAttach = dataParser.AssetToAttach ?? string.Empty;
            task.PlayFallAnimation = dataParser.PlayFallAnimation;
            // Reset to 0 for each loaded json.
            task.TimeToRecruit = 0;
            task.TaskIntroAudios = dataParser.TaskIntroAudios;
            task.TaskObjectiveAudio = dataParser.TaskObjectiveAudio;
            task.TaskCompletedAudio = dataParser.TaskCompletedAudio;
            task.TaskCompletedNoGiftAudio = dataParser.TaskCompletedNoGiftAudio;
            task.TaskDeliveryAudio = dataParser.TaskDeliveryAudio;
            task.TaskRejectedAudio = dataParser.TaskDeclinedAudio;
            task.TaskInProgressAudio = dataParser.TaskInProgressAudio;
            task.mobquestIntro = dataParser.mobquestIntro ?? string.Empty;
            task.mobquestOutro = dataParser.mobquestOutro ?? string.Empty;
            task.mobquestAffectedGameObject = dataParser.mobquestAffectedGO ?? string.Empty;
            task.TeleportToTask = dataParser.TeleportToTask;
            task.NixProbability = dataParser.NixProbability;
            task.AllowFailure = dataParser.AllowFailure;
            task.TeleportToHomeZone = dataParser.TeleportToHomeZone;
            task.HomeZoneSpawnPoint = dataParser.HomeZoneSpawnPoint;
            task.TeleportToNPCForReward = dataParser.TeleportToNPCForReward;
            task.TeleportBackForReward = dataParser.TeleportBackForReward;
            task.Instruction = dataParser.Instruction;
            task.MiniGameType = dataParser.MiniGameType;
            task.Task_Type_Icon = dataParser.Task_Type_Icon;
            task.TaskCompletionEvent = dataParser.TaskCompletionEvent;
            task.TaskCloseButtonVisible = dataParser.TaskCloseButtonVisible;
            task.TaskType = dataParser.TaskType;
            task.DeliveryActionDialogue = dataParser.DeliveryActionDialogue;
            task.TimeLimit = dataParser.TimeLimit.HasValue ? dataParser.TimeLimit.Value : 0;
            task.FollowPathName = dataParser.FollowPathName;
            task.UseGroundHeight = dataParser.UseGroundHeight;
            task.WalkRadius = dataParser.WalkRadius;
            task.IdleAnim = dataParser.IdleAnim;
            task.WalkAnim = dataParser.WalkAnim;
            task.TextAtStart = dataParser.TextAtStart;
            task.AudioAtStart = dataParser.AudioAtStart;
            task.StopRadius = dataParser.StopRadius;
            task.CinematicObject = dataParser.CinematicObject;
            task.CinematicCamera = dataParser.CinematicCamera;
            task.CustomRewardSequence = dataParser.customRewardLayout; 
			
            // A follow path is used only when the json names one.
            task.UseTaskPath = !string.IsNullOrEmpty(task.FollowPathName);

            //Processing collectable information
            if ((dataParser.TaskType == QuestTypes.INDIRECT_COLLECTION) || (dataParser.TaskType == QuestTypes.MULTIPLE_COLLECTION) || (dataParser.TaskType == QuestTypes.STRAIGHT_COLLECTION))
            {
                // INDIRECT, MULTIPLE and STRAIGHT collection share this parse: items are read,
                // server counts replace the json's required amounts, a finish condition is built,
                // and a "collect" action is added unless this is a parent task.
                TaskItemsParser itemsParser = null;
                TaskFinishCondition finishCondition = null;

                // Parse the items lists
                foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
                {
                    string TreeNodetag = node.tag;
                    TreeNodetag = TreeNodetag.ToLower();
                    switch (TreeNodetag)
                    {
                        case "items":
                            itemsParser = new TaskItemsParser(node);
                            foreach (TaskObjectInfo item in itemsParser.Items)
                            {
                                if (task.ItemOIDAmount == null)
                                {
                                    Debugger.LogError("task.ItemOIDAmount is null, check json");
                                }
                                if (item.GSFOid == null)
                                {
                                    Debugger.LogError("itemElement.GSFOid is null, check json");
                                }
                                // Counts reach the items by one of two routes: when instance rule
                                // info arrives after the json, RuleInfoHandler writes them onto
                                // TaskObjectInfos itself; when it arrived first, this branch
                                // copies them from ItemOIDAmount.
                                if (task.ItemOIDAmount.ContainsKey(item.GSFOid.ToString()))
                                {
                                    collectResult = task.ItemOIDAmount[item.GSFOid.ToString()].requiredCount;
                                    item.CollectAmount = collectResult;
                                    // Starting progress is the larger of the server and json
                                    // values: json 2 with server 5 starts at 5, with server 1 at
                                    // 2.
                                    item.amountCollectedAtStart = Math.Max(task.ItemOIDAmount[item.GSFOid.ToString()].currentCount, item.amountCollectedAtStart);
                                }
                            }

                            task.TaskObjectInfos = itemsParser.Items;
                            break;

                        case "finishrules":
                            // Forces the first rule's Amount to the required count of its own item
                            // (the server's, else the json's) when the items came first; an Amount
                            // already in the json is overwritten. Otherwise the rule keeps its own.
                            TaskObjectInfo ruleItem = itemsParser == null ? null : itemsParser.Items.Find(info => info.Id == node.FindChild<string>("ItemId"));
                            if (ruleItem != null)
                            {
                                collectResult = ruleItem.CollectAmount;
                                if (node.FindChild("Amount") == null)
                                {
                                    TreeNode item = new TreeNode("Amount", collectResult);
                                    node.FindChild("Rule").AddChild(item);
                                }
                                else
                                {
                                    node.FindChild("Amount").value = collectResult;
                                }
                            }

                            finishCondition = new TaskFinishCondition(node);
                            break;
                    }
                }

                // Overwite with data from FinishRules if they exist
                if (finishCondition == null)
                {
                    // With no "finishrules" node the condition is built from the parsed items and
                    // the time limit.
                    finishCondition = new TaskFinishCondition(itemsParser, task.TimeLimit);
                }

                // Check Parse results
                if ((itemsParser == null) || itemsParser.Fail || (finishCondition == null))
                {
                    // A failed parse calls the error callback and returns before the success
                    // callback.
                    Debugger.LogError("The rules data should be set");
                    if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
                        errorCallbacks[task.Id]();
                    return;
                }
                else
                {
                    if (task.taskCategory != TaskCategory.ParentTask)
                    {
                        // The action receives the same item objects that go into mInfos, so later
                        // count changes are seen through both.
                        task.Actions.Add("collect", new CollectItemsTaskAction(task, finishCondition, itemsParser.Items));
                        task.StarterActions.Add("collect");
                    }
                    else
                    {
                        //we simply don't need this finishCondition for parent quests but the object created registers for a callback that
                        //starts the action, so we make sure to remove those references so it doesn't get GC'd.
                        if (finishCondition != null)
                        {
                            finishCondition.CleanUp();
                        }
                    }
                }

                // Parent tasks still record their items, so decline cleanup unloads their icons.
                task.mInfos.AddRange(itemsParser.Items);
            } // end of collectable

            // editing the delivery task the same as the collect items task except the new parser for delivery targets
            if (dataParser.TaskType == QuestTypes.DELIVERY)
            {
                // Delivery: targets come from "deliverytargets"; without "finishrules" the
                // condition is built from the targets, the server counts in ItemOIDAmount and the
                // time limit.
                DeliveryTargetsParser deliveryTargets = null;
                TaskFinishCondition finishCondition = null;

                foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
                {
                    string TreeNodetag = node.tag;
                    TreeNodetag = TreeNodetag.ToLower();

                    switch (TreeNodetag)
                    {
                        case "deliverytargets":
                            deliveryTargets = new DeliveryTargetsParser(node);
                            break;

                        case "finishrules":
                            finishCondition = new DeliveryFinishCondition(node);
                            break;
                    }
                }

                if (finishCondition == null)
                {
                    finishCondition = new DeliveryFinishCondition(deliveryTargets, task.ItemOIDAmount, task.TimeLimit);
                }

                if ((deliveryTargets == null) || (finishCondition == null))
                {
                    if (deliveryTargets == null)
                    {
                        Debug.LogError("deliveryTargets is null");
                    }

                    if (finishCondition == null)
                    {
                        Debug.LogError("finishCondition is null");
                    }

                    Debugger.LogError("Critical Error: The rules data should be set");
                    if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
                        errorCallbacks[task.Id]();
                    return;
                }
                else
                {
                    // A delivery task registers "delivery" whatever its category, parent tasks
                    // included.
                    task.Actions.Add("delivery", new DeliveryTaskAction(task, finishCondition, deliveryTargets.Targets));
                    task.StarterActions.Add("delivery");

                    // Each target loses any micro game and takes its spawn and collect amounts
                    // from the condition's remaining count for its Id: itemsLeftForType["apple"]
                    // of 3 gives SpawnAmount 3 and CollectAmount 3.
                    for (int i = 0; i < deliveryTargets.Targets.Count; i++)
                    {
                        deliveryTargets.Targets[i].MicroGameConfiguration = null;
                        deliveryTargets.Targets[i].MicroGameType = MicrogameType.None;
                        deliveryTargets.Targets[i].SpawnAmount = finishCondition.itemsLeftForType[deliveryTargets.Targets[i].Id];
                        deliveryTargets.Targets[i].CollectAmount = finishCondition.itemsLeftForType[deliveryTargets.Targets[i].Id];
                        task.mInfos.Add(deliveryTargets.Targets[i]);
                    }
                }
            }

            if (dataParser.TaskType == QuestTypes.MINIGAME)
            {
                // The mini game is loaded by name as soon as the type is known, before the items
                // are parsed.
                string miniGameName = GetMiniGameName(task);
                Debug.LogWarning("$$$$$$$$$$$ Is a minigame  " + task.Id);
                MiniGameManager.Instance.Load(false, miniGameName, false);

                TaskFinishCondition finishCondition = null;
                TaskItemsParser itemsParser = null;

                foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
                {
                    string TreeNodetag = node.tag;
                    TreeNodetag = TreeNodetag.ToLower();
                    switch (TreeNodetag)
                    {
                        // Parse the items lists
                        case "items":
                            itemsParser = new TaskItemsParser(node);
                            foreach (TaskObjectInfo item in itemsParser.Items)
                            {
                                if (task.ItemOIDAmount == null)
                                {
                                    Debugger.LogError("task.ItemOIDAmount is null, check json");
                                }
                                if (item.GSFOid == null)
                                {
                                    Debugger.LogError("itemElement.GSFOid is null, check json");
                                }
                                if (task.ItemOIDAmount.ContainsKey(item.GSFOid.ToString()))
                                {
                                    collectResult = task.ItemOIDAmount[item.GSFOid.ToString()].requiredCount;
                                    item.CollectAmount = collectResult;
                                    item.amountCollectedAtStart = Math.Max(task.ItemOIDAmount[item.GSFOid.ToString()].currentCount, item.amountCollectedAtStart);
                                }
                            }

                            task.TaskObjectInfos = itemsParser.Items;
                            break;

                        // finish rules determines what the task will check when it is completed
                        case "finishrules":
                            finishCondition = new TaskFinishCondition(node);
                            break;

                    }
                }

                // Overwite with data from FinishRules if they exist
                if (finishCondition == null)
                {
                    finishCondition = new TaskFinishCondition(itemsParser, task.TimeLimit);
                }

                // Registered for every category, parent tasks included.
                MinigameTaskAction minigameTaskAction = new MinigameTaskAction(task, finishCondition, itemsParser.Items);
                task.Actions.Add("minigame", minigameTaskAction);
                task.StarterActions.Add("minigame");
                task.mInfos.AddRange(itemsParser.Items);
            }

            // follow is the the collect items, but with a custom walking instead of the static items
            // the finishing rules and the item parser are still the same
            if (dataParser.TaskType == QuestTypes.FOLLOW)
            {
                // FOLLOW parses like collection and registers the same "collect" action; Accept
                // then sets the NPC walking.
                TaskItemsParser itemsParser = null;
                TaskFinishCondition finishCondition = null;

                // Parse the items lists
                foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
                {
                    string TreeNodetag = node.tag;
                    TreeNodetag = TreeNodetag.ToLower();
                    switch (TreeNodetag)
                    {
                        case "items":
                            itemsParser = new TaskItemsParser(node);
                            foreach (TaskObjectInfo item in itemsParser.Items)
                            {
                                if (task.ItemOIDAmount == null)
                                {
                                    Debugger.LogError("task.ItemOIDAmount is null, check json");
                                }
                                if (item.GSFOid == null)
                                {
                                    Debugger.LogError("itemElement.GSFOid is null, check json");
                                }
                                if (task.ItemOIDAmount.ContainsKey(item.GSFOid.ToString()))
                                {
                                    collectResult = task.ItemOIDAmount[item.GSFOid.ToString()].requiredCount;
                                    item.CollectAmount = collectResult;
                                    // Here the server's current count replaces the json's starting
                                    // value outright: json 2 with server 0 starts at 0.
                                    item.amountCollectedAtStart = task.ItemOIDAmount[item.GSFOid.ToString()].currentCount;
                                }
                            }

                            task.TaskObjectInfos = itemsParser.Items;
                            break;

                        case "finishrules":
                            TaskObjectInfo ruleItem = itemsParser == null ? null : itemsParser.Items.Find(info => info.Id == node.FindChild<string>("ItemId"));
                            if (ruleItem != null)
                            {
                                collectResult = ruleItem.CollectAmount;
                                if (node.FindChild("Amount") == null)
                                {
                                    TreeNode item = new TreeNode("Amount", collectResult);
                                    node.FindChild("Rule").AddChild(item);
                                }
                                else
                                {
                                    node.FindChild("Amount").value = collectResult;
                                }
                            }

                            finishCondition = new TaskFinishCondition(node);
                            break;
                    }
                }

                // Overwite with data from FinishRules if they exist
                if (finishCondition == null)
                {
                    finishCondition = new TaskFinishCondition(itemsParser, task.TimeLimit);
                }

                // Check Parse results
                if ((itemsParser == null) || itemsParser.Fail || (finishCondition == null))
                {
                    Debugger.LogError("The rules data should be set");

                    if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
                        errorCallbacks[task.Id]();
                    return;
                }
                else
                {
                    if (task.taskCategory != TaskCategory.ParentTask)
                    {
                        task.Actions.Add("collect", new CollectItemsTaskAction(task, finishCondition, itemsParser.Items));
                        task.StarterActions.Add("collect");
                    }
                    else
                    {
                        //we simply don't need this finishCondition for parent quests but the object created registers for a callback that
                        //starts the action, so we make sure to remove those references so it doesn't get GC'd.
                        if (finishCondition != null)
                        {
                            finishCondition.CleanUp();
                        }
                    }
                }

                task.mInfos.AddRange(itemsParser.Items);
            }

            // cinematic uses the same parsing, except not as a status checker, follows the basic success values
            if (dataParser.TaskType == QuestTypes.CINEMATIC)
            {
                // CINEMATIC uses the FOLLOW parse and also registers "collect"; WaitForCinematic
                // later pushes the whole amount if the cinematic runs out.
                TaskItemsParser itemsParser = null;
                TaskFinishCondition finishCondition = null;

                // Parse the items lists
                foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
                {
                    string TreeNodetag = node.tag;
                    TreeNodetag = TreeNodetag.ToLower();
                    switch (TreeNodetag)
                    {
                        case "items":
                            itemsParser = new TaskItemsParser(node);
                            foreach (TaskObjectInfo item in itemsParser.Items)
                            {
                                if (task.ItemOIDAmount == null)
                                {
                                    Debugger.LogError("task.ItemOIDAmount is null, check json");
                                }
                                if (item.GSFOid == null)
                                {
                                    Debugger.LogError("itemElement.GSFOid is null, check json");
                                }
                                if (task.ItemOIDAmount.ContainsKey(item.GSFOid.ToString()))
                                {
                                    collectResult = task.ItemOIDAmount[item.GSFOid.ToString()].requiredCount;
                                    item.CollectAmount = collectResult;
                                    item.amountCollectedAtStart = task.ItemOIDAmount[item.GSFOid.ToString()].currentCount;
                                }
                            }

                            task.TaskObjectInfos = itemsParser.Items;
                            break;

                        case "finishrules":
                            TaskObjectInfo ruleItem = itemsParser == null ? null : itemsParser.Items.Find(info => info.Id == node.FindChild<string>("ItemId"));
                            if (ruleItem != null)
                            {
                                collectResult = ruleItem.CollectAmount;
                                if (node.FindChild("Amount") == null)
                                {
                                    TreeNode item = new TreeNode("Amount", collectResult);
                                    node.FindChild("Rule").AddChild(item);
                                }
                                else
                                {
                                    node.FindChild("Amount").value = collectResult;
                                }
                            }

                            finishCondition = new TaskFinishCondition(node);
                            break;
                    }
                }

                // Overwite with data from FinishRules if they exist
                if (finishCondition == null)
                {
                    finishCondition = new TaskFinishCondition(itemsParser, task.TimeLimit);
                }

                // Check Parse results
                if ((itemsParser == null) || itemsParser.Fail || (finishCondition == null))
                {
                    Debugger.LogError("The rules data should be set");

                    if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
                        errorCallbacks[task.Id]();
                    return;
                }
                else
                {
                    if (task.taskCategory != TaskCategory.ParentTask)
                    {
                        task.Actions.Add("collect", new CollectItemsTaskAction(task, finishCondition, itemsParser.Items));
                        task.StarterActions.Add("collect");
                    }
                    else
                    {
                        //we simply don't need this finishCondition for parent quests but the object created registers for a callback that
                        //starts the action, so we make sure to remove those references so it doesn't get GC'd.
                        if (finishCondition != null)
                        {
                            finishCondition.CleanUp();
                        }
                    }
                }

                task.mInfos.AddRange(itemsParser.Items);
            }

        }
        else
        {
            // Reached when no data node was found outside a Mission.
            Debugger.LogError("Critical Error: The rules data should be set");
            if (errorCallbacks.ContainsKey(task.Id) && errorCallbacks[task.Id] != null)
                errorCallbacks[task.Id]();
            return;
        }

        // returns the callback if there is a callback for the task
        if (callbacks.ContainsKey(task.Id) && callbacks[task.Id] != null)
        {
            // In the instance flow RuleInfoHandler may already have used and removed the callback,
            // in which case nothing is called here.
            callbacks[task.Id].Invoke(task);
            callbacks.Remove(task.Id);
        }
    }

    /// <summary>
    /// An explicit MiniGameType wins. Otherwise the first "Main_Scene" asset met while enumerating
    /// the asset map gives a name cut before ".unity3d", mapped by substring to a fixed game name.
    /// "Scene_CarGame_v2.unity3d" gives "Scene_CarGame_v2", whose lowercase form contains
    /// "scene_cargame", so "Driving" comes back. Unmatched names are returned as cut; null means no
    /// Main_Scene asset.
    /// </summary>
    public static string GetMiniGameName(Task task)
    {
        if (!string.IsNullOrEmpty(task.MiniGameType))
        {
            return task.MiniGameType;
        }

        Dictionary<string, List<GSFAsset>> map = task.quest.assetMap;

        foreach (KeyValuePair<string, List<GSFAsset>> mapassetkvp in map)
        {
            foreach (GSFAsset asset in mapassetkvp.Value)
            {
                if (asset.groupName == "Main_Scene")
                {
                    string Name = asset.resName.Substring(0, asset.resName.IndexOf(".unity3d"));
                    string resName = Name.Trim().ToLower();

                    if (resName.Contains("scene_cargame"))
                    {
                        Name = "Driving";
                    }
                    else if (resName.Contains("marblesgame"))
                    {
                        Name = "Marbles";
                    }
                    else if (resName.Contains("scene_eggdropgame"))
                    {
                        Name = "EggDrop";
                    }
                    else if (resName.Contains("scene_throwinggame"))
                    {
                        Name = "Throwing";
                    }
                    else if ((resName.Contains("scene_sidescroller")) || (resName.Contains("princessbasescene")) || (resName.Contains("jumpgame")) || (resName.Contains("demolevel")))
                    {
                        Name = "SideScroller";
                    }
                    else if (resName.Contains("scene_treasure"))
                    {
                        Name = "Treasure";
                    }
                    else if (resName.Contains("scene_angrynix"))
                    {
                        Name = "AngryNix";
                    }

                    return Name;
                }
            }
        }

        return null;
    }

    public void PlayObjectiveAudio(Task task)
    {
        // Dequeue stops and drops the intro clip at the head of the queue, so the objective audio
        // does not overlap it.
        if (task.TaskIntroAudios.Count > 0)
        {
            SoundManager.Instance.Stop(task.TaskIntroAudios.Dequeue());
        }

        if (TaskController.Instance.viewingTask != null)
        {
            TaskController.Instance.viewingTask.NpcController.StopAnimationDuration();
        }
		
        AudioClip clip = SoundManager.Instance.GetClip("SFX_UI_goal_window_appear");
        SoundManager.Instance.Play(clip, SoundManager.VolumeSource.Sounds, false);
        // The clip plays from AudioLoadedCallback once loaded, with its path as the name
        // parameter.
        SoundManager.Instance.LoadAudioClip(task.TaskObjectiveAudio, AudioLoadedCallback, task.TaskObjectiveAudio, false);
    }

    /// <summary>
    /// Plays the intro clip that goes with the description now shown. Peek leaves the head clip
    /// queued, so the next call's Dequeue stops it first.
    /// </summary>
    public void PlayDescriptionAudio(Task task)
    {
        // offset -1 is for when the task objective audio is playing, repeat with the Descriptions queue currently one off
        if (task.TaskIntroAudios.Count > 0 && task.TaskIntroAudios.Count - 1 != task.Descriptions.Count)
        {
            // With 3 clips and 2 descriptions, 3 - 1 equals 2, so nothing is dequeued and the head
            // clip plays; with 3 clips and 3 descriptions the head is stopped and removed and the
            // next one plays.
            SoundManager.Instance.Stop(task.TaskIntroAudios.Dequeue());
        }

        if (task.TaskIntroAudios.Count != 0)
        {
            SoundManager.Instance.LoadAudioClip(task.TaskIntroAudios.Peek(), AudioLoadedCallback, task.TaskIntroAudios.Peek(), false);
        }
    }
	
	//when the raw audio file was loaded, add it to the temporary or just play it
	internal void AudioLoadedCallback(string path, object asset, object param)
	{
		// Param is the clip name given to LoadAudioClip. The clip is renamed to it, kept as
		// temporary audio for UnloadAudio, and played on the dialogue channel after any dialog
		// still playing is stopped.
		AudioClip lAudioClip = (AudioClip)asset;
		lAudioClip.name = (string)param;
		
		SoundManager.Instance.StopDialog();
        SoundManager.Instance.AddTemporaryAudio(path, (AudioClip)asset, (string)param);
        SoundManager.Instance.Play(lAudioClip, SoundManager.VolumeSource.Dialogue, false);
		
		// if the npc has an animation while his dialog is playing, play it
		if (TaskController.Instance.viewingTask != null && TaskController.Instance.viewingTask.NpcController != null)
		{
			// TaskAnimPlaying suppresses the NPC's talking animation for one clip and is then
			// cleared; otherwise the animation runs for the clip's length.
			if (!TaskAnimPlaying)
			{
				NPCController lNPC = TaskController.Instance.viewingTask.NpcController;
			    lNPC.PlayAnimationDuration(lNPC.communication, ((AudioClip)asset).length);
			}
			TaskAnimPlaying = false;
		}
	}
	
    private void UnloadAudio()
    {
        SoundManager.Instance.UnloadTemporaryAudio();
    }

    /// <summary>
    /// Retry hook for Accept, called every frame while registered. It acts only on frames whose
    /// count is a multiple of 30: registered at frame 61, it fires at frame 90. It unregisters
    /// before calling Accept, which registers it again if still blocked, and skips Accept once the
    /// task has been quit.
    /// </summary>
    private void FrameUpdate(float deltaTime)
    {
        if ((Time.frameCount % 30) == 0)
        {
            NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);

            if (Status != StatusType.Quitted)
            {
                Accept();
            }
        }
    }

    /// <summary>
    /// Only collect actions are asked to respawn items.
    /// </summary>
    public void CheckForRespawns()
    {
        foreach (KeyValuePair<string, TaskAction> action in Actions)
        {
            TaskAction localTask = action.Value;
            if (localTask is CollectItemsTaskAction)
            {
                CollectItemsTaskAction collectTaskAction = localTask as CollectItemsTaskAction;
                collectTaskAction.CheckRespawns();
            }
        }
    }

    /// <summary>
    /// Sets Accepting and asks for the instance's rule data; GetRuleInstanceInfoHandler then
    /// finishes the acceptance through the private Accept. TaskAccepting goes out now, before that
    /// response.
    /// </summary>
    public void Accept(GSFOID playerQuestId)
    {
        Status = StatusType.Accepting;
        PlayerQuestId = playerQuestId;
        QuestManager.Instance.GetRuleInstanceInfo(PlayerQuestId, quest.oid, LocationId, true, null, GetRuleInstanceInfoHandler, null);
        NotificationService<Task>.Notify("TaskAccepting", this);
    }

    /// <summary>
    /// Finishes an acceptance. It can be entered several times through FrameUpdate while a
    /// collection animation plays or a cinematic object is missing, and sets Accepted only on a
    /// path that reaches the end.
    /// </summary>
    private void Accept()
    {
        // Nothing runs while the collection animation plays; FrameUpdate retries every 30 frames.
        if (TaskGUI.Instance.CollectionAnimation)
        {
            NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
            return;
        }

        // A retry while the cinematic object is awaited has attached the object, accepted the
        // starter actions and teleported already.
        if (!mAwaitingCinematicObject)
        {
            LoadAndAttachObject();

            foreach (string action in StarterActions)
            {
                // Each starter action joins CurrentActions as it is accepted; Start later starts
                // the same actions.
                CurrentActions.Add(Actions[action]);
                Actions[action].Accept();
            }

            if (TeleportToTask)
            {
                TaskController.Instance.TeleportToTask(this);
            }
        }
        mAwaitingCinematicObject = false;

        // adds the NPCWalk component and moves the object along
        if (TaskType == QuestTypes.FOLLOW)
        {
            // FOLLOW: an NPCWalk is added to the task's NPC when it has none, but it is configured
            // and switched on only when the NPC also has an NPCScriptController.
            NPCWalk npcWalk = NpcController.gameObject.GetComponent<NPCWalk>();
            if (npcWalk == null)
            {
                npcWalk = NpcController.gameObject.AddComponent<NPCWalk>();
            }

            NPCScriptController npcScriptController = NpcController.gameObject.GetComponent<NPCScriptController>();


            if ((npcWalk != null) && (npcScriptController != null))
            {
                // Without a path name the walker keeps the PathName it already had.
                if (UseTaskPath)
                {
                    npcWalk.PathName = FollowPathName;
                }
                npcWalk.WalkRadius = WalkRadius;
                npcWalk.StopRadius = StopRadius;
                npcWalk.IdleAnim = IdleAnim;
                npcWalk.WalkAnim = WalkAnim;
                npcWalk.UseGroundHeight = UseGroundHeight;
                npcWalk.TextAtStart = TextAtStart;
                npcWalk.AudioAtStart = AudioAtStart;
                
                // Hands the NPC over from its own controller script to the walker.
                npcScriptController.DeactivateScript(NpcController);
                npcScriptController.ActivateScript(npcWalk);
                NpcController.StopAllAnimationCoroutine();
            }
        }
        else if (TaskType == QuestTypes.CINEMATIC)
        {
            // Looks the object up by name, then by name plus "(Clone)", the suffix Unity gives
            // instantiated copies.
            GameObject CinematicObjectAsset = GameObject.Find(CinematicObject);

            // if it does not find a gameobject, then it looks for the clone object
            if (CinematicObjectAsset == null) CinematicObjectAsset = GameObject.Find(CinematicObject + "(Clone)");
            
            // check to see if it has the clone object
            if (CinematicObjectAsset == null)
            {
                Debug.LogError("The object " + CinematicObject + " could not be found.");
                // Retries Accept every 30 frames until the object appears. The status stays
                // Accepting meanwhile.
                mAwaitingCinematicObject = true;
                NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
                return;
            }

            LDSimpleTrigger trigger = CinematicObjectAsset.GetComponent<LDSimpleTrigger>();
            if (trigger == null)
            {
                Debug.LogError("Object has no trigger");
                // This return, and the camera returns below, leave the status as it was and
                // schedule no retry.
                return;
            }

            CinematicDuration = trigger.duration;
            // A trigger without a duration gets 10 seconds.
            if (CinematicDuration == 0)
                CinematicDuration = 10;
            Debug.Log(CinematicDuration);

            GameObject cameraObject = GameObject.Find(CinematicCamera);
            if (cameraObject == null)
            {
                Debug.LogWarning("Camera not found:" + CinematicCamera);
                cameraObject = GameObject.Find(CinematicCamera + "(Clone)");
            }
            if (cameraObject == null)
            {
                Debug.LogWarning("Camera not found:" + CinematicCamera + "(Clone)");
                return;
            }

            CameraScript camera = cameraObject.GetComponent<CameraScript>();
            if (camera == null)
            {
                Debug.LogError("SCRIPT IS NULL");
                return;
            }

            CinematicCameraScript = camera;

            if ((CameraController.Instance) != null)
            {
                CameraController.Instance.Activate(camera, 1);
            }
            else
            {
                Debug.LogError("CameraContorller.Instance is null");
            }

            // The camera script ends the cinematic itself after the duration; CancelCinematic
            // stops this coroutine by the same name.
            camera.StartCoroutine("WaitAndEndCinematic", CinematicDuration);

            // stops player controls and move the camera
            PlayerController.ignoreInput = true;
            // Player input is switched off just before the trigger's script starts;
            // WaitForCinematic turns it back on if the cinematic runs out.
            trigger.ForceStartScript(false);

            NotificationService<float>.AddListener("FrameUpdate", WaitForCinematic);
            // Watchdog deadline two seconds past the cinematic: a 10-second cinematic started at
            // t=100 expires at t=112.
            mCinematicExpiryTime = Time.time + CinematicDuration + 2.0f;
        }

        Status = StatusType.Accepted;
        NotificationService<Task>.Notify("TaskAccepted", this);
    }

    /// <summary>
    /// Concatenates the spawned items of the current actions in CurrentActions order.
    /// </summary>
    public List<GSFSpawnedItem> GetSpawnedItemPositions()
    {
        List<GSFSpawnedItem> spawnedItemsPosition = new List<GSFSpawnedItem>();

        foreach (TaskAction action in CurrentActions)
        {
            spawnedItemsPosition.AddRange(action.GetSpawnedItems());
        }

        return spawnedItemsPosition;
    }
    
    //get only the positions of syncable items
    public List<GSFSpawnedItem> GetSyncedSpawnedItemPositions()
    {
        // Same as GetSpawnedItemPositions, but each action reports only the items it syncs.
        List<GSFSpawnedItem> spawnedItemsPosition = new List<GSFSpawnedItem>();
    
        foreach (TaskAction action in CurrentActions)
        {
            spawnedItemsPosition.AddRange(action.GetSyncedSpawnedItems());
        }
    
        return spawnedItemsPosition;
    }

    //this is used when automerging quests, getting task for dependent quests
    //can be used for syncing spawned item positions
    public void SetSpawnedItemPositions(List<GSFSpawnedItem> newPositions)
    {
        // Each action receives the list returned by the action before it, in CurrentActions order.
        foreach (TaskAction action in CurrentActions)
        {
            newPositions = action.SetSpawnedItems(newPositions);
        }
    }

    /// <summary>
    /// Starts the starter actions with the given spawned items; Accept has already placed them in
    /// CurrentActions. Marks the task Active.
    /// </summary>
    public void Start(List<GSFSpawnedItem> spawnedItems)
    {
        foreach (string action in StarterActions)
        {
            Actions[action].Start(spawnedItems);
        }

        Status = StatusType.Active;
        NotificationService<Task>.Notify("TaskStarted", this, NotificationMode.DONT_REQUIRE_LISTENER);
    }


    /// <summary>
    /// Stops the camera's end-of-cinematic coroutine and tells listeners the cinematic was
    /// cancelled; nothing happens before Accept has found a camera.
    /// </summary>
    public void CancelCinematic()
    {
        if (CinematicCameraScript != null)
        {
            CinematicCameraScript.StopCoroutine("WaitAndEndCinematic");
            NotificationService<CameraScript>.Notify("CinematicCancelled", CinematicCameraScript);
        }
    }

    //temporary lookup, have to config per type of task with 2 or more items (really 1 or more probably 0 actions)
    public void PushStatus(TaskPushInfo info)
    {
        // Every task listens to the same notification, so pushes from another task's action are
        // ignored.
        if ((info.taskAction == null) || (info.taskAction.Task != this))
        {
            return;
        }

        if (!PushedStates.ContainsKey(info.pushedItemId))
        {
            PushedStates[info.pushedItemId] = 0;
        }

        PushedStates[info.pushedItemId] += info.amount;
    }

    //should only be called by TaskAction.Finish()
    public void ActionCompleted(TaskAction action)
    {
        // Finishing an action starts each action named in its OnWinStart and completes each named
        // in its OnWinComplete, taking the latter out of CurrentActions first.
        CurrentActions.Remove(action);

        foreach (string win in action.OnWinStart)
        {
            CurrentActions.Add(Actions[win]);
            Actions[win].Accept();
        }

        foreach (string win in action.OnWinComplete)
        {
            CurrentActions.Remove(Actions[win]);
            Actions[win].Complete();
        }
    }

    /// <summary>
    /// Nothing else follows a failed action.
    /// </summary>
    public void ActionFailed(TaskAction action)
    {
        CurrentActions.Remove(action);
    }



    /// <summary>
    /// Fails every current action and sets Declined, which detaches any carried object. It unloads
    /// item icons and temporary audio, stops listening for pushes, cleans up a minigame action and
    /// the mini game manager, and clears the viewed task.
    /// </summary>
    public void Decline()
    {
        while (CurrentActions.Count > 0)
        {
            CurrentActions[0].Failed();
        }

        Status = StatusType.Declined;
        DeclineCleanup();

        // Removes the event handler for the event handler if the event is not null;
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", PushStatus);

        TaskAction action = null;
        if (Actions.TryGetValue("minigame", out action) && (action != null))
        {
            ((MinigameTaskAction)action).CleanUp(TaskCategory.Task);
        }

        MiniGameManager.Instance.CleanUp();
        TaskController.Instance.viewingTask = null;
    }

    /// <summary>
    /// Unloads the icon of every parsed item that has one, then the temporary audio.
    /// </summary>
    private void DeclineCleanup()
    {
        foreach (TaskObjectInfo item in mInfos)
        {
            if (!string.IsNullOrEmpty(item.iconPath))
            {
                DownloadManager.Instance.Unload(item.iconPath);
            }
        }

        UnloadAudio();
    }

    /// <summary>
    /// Fails every current action, then sets Failed, unloads temporary audio and stops listening
    /// for pushes.
    /// </summary>
    public void Fail()
    {
        while (CurrentActions.Count > 0)
        {
            CurrentActions[0].Failed();
        }

        Status = StatusType.Failed;
        UnloadAudio();

        // removing the event handler for event handler if the event is not a null
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", PushStatus);
    }

    /// <summary>
    /// Keeps the carried object, as GoToNpc is one of the statuses that do not detach, and forces
    /// the reward to be delivered immediately.
    /// </summary>
    public void GoToNpc()
    {
        Status = StatusType.GoToNpc;
        RewardDeliveryType = GetNewTaskResponse.RewardDeliveryType.Immediate;
    }

    /// <summary>
    /// Fires the completion event first; when that sets a delay still in the future, completion
    /// waits for CompleteTaskHandler, otherwise it happens now.
    /// </summary>
    public void Complete()
    {
        CheckTaskCompletionEvent();

        if (mCompletionEventEndTime > 0 && Time.time < mCompletionEventEndTime)
        {
            NotificationService<float>.AddListener("FrameUpdate", CompleteTaskHandler);
        }
        else
        {
            CompleteTask();
        }
    }

    /// <summary>
    /// Stops the cinematic watchdog, for callers that end the cinematic by other means.
    /// </summary>
    public void CancelWaitForCinematic()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", WaitForCinematic);
    }

    /// <summary>
    /// Polled every frame while a completion delay runs; on the first frame at or past the deadline
    /// it unregisters, clears the deadline and completes.
    /// </summary>
    private void CompleteTaskHandler(float deltaTime)
    {
        if (Time.time >= mCompletionEventEndTime)
        {
            NotificationService<float>.RemoveListener("FrameUpdate", CompleteTaskHandler);
            mCompletionEventEndTime = 0;
            CompleteTask();
        }
    }

    /// <summary>
    /// Polled every frame after a cinematic starts. Once the deadline passes it unregisters. If the
    /// task is still Active it restores input and camera and pushes the first item's full
    /// CollectAmount for the first current action, counting the cinematic as done.
    /// </summary>
    private void WaitForCinematic(float deltaTime)
    {
        // A deadline of 0 means no cinematic was started.
        if (mCinematicExpiryTime > 0 && Time.time > mCinematicExpiryTime)
        {
            NotificationService<float>.RemoveListener("FrameUpdate", WaitForCinematic);
            
            //if we got to here, we did not successfully go through the cinematic, so fail it
            if (Status == StatusType.Active)
            {
                PlayerController.ignoreInput = false;

                CameraController.Instance.Deactivate(CinematicCameraScript);
                TaskPushInfo lInfo = new TaskPushInfo();

                TaskObjectInfo lObjectInfo = mInfos[0];

                lInfo.pushedItemId = lObjectInfo.Id;
                lInfo.amount = lObjectInfo.CollectAmount;
                lInfo.oid = lObjectInfo.GSFOid;
                lInfo.taskAction = CurrentActions[0];

                NotificationService<TaskPushInfo>.Notify("TaskItemPushed", lInfo);
            }
        }
    }

    private void CompleteTask()
    {
        // Completing index 0 each time relies on Complete taking the action out of the list.
        while (CurrentActions.Count > 0)
        {
            CurrentActions[0].Complete();
        }

        Status = StatusType.Completed;
        UnloadAudio();

        // removing event handler if not null
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", PushStatus);
    }

    /// <summary>
    /// TaskCompletionEvent is "name" or "name:seconds". "OpenGate:3.5" notifies "OpenGate" with
    /// true and sets the deadline 3.5 seconds ahead. "OpenGate" alone, or a duration that fails to
    /// parse or is not positive, notifies with no delay.
    /// </summary>
    private void CheckTaskCompletionEvent()
    {
        mCompletionEventEndTime = 0;

        if (!string.IsNullOrEmpty(TaskCompletionEvent))
        {
            string[] eventData = TaskCompletionEvent.Split(':');
            NotificationService<bool>.Notify(eventData[0], true);

            float eventDuration = 0;

            if (eventData.Length > 1)
            {
                float.TryParse(eventData[1], out eventDuration);
            }
                    
             if (eventDuration > 0)
             {
                mCompletionEventEndTime = Time.time + eventDuration;
             }
        }
    }

    /// <summary>
    /// Fails every current action, sets Quitted, unloads temporary audio and stops listening for
    /// pushes; a pending FrameUpdate retry sees Quitted and does not accept.
    /// </summary>
    public void Quit()
    {
        while (CurrentActions.Count > 0)
        {
            CurrentActions[0].Failed();
        }

        Status = StatusType.Quitted;
        UnloadAudio();

        // event handler takes away for the event handler if not null
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", PushStatus);
    }

    //returns shortest acceptable distance possible based on current actions
    public void GetDistanceToNearestSps(out float distance, out Vector3? center)
    {
        // Searches every action, current or not; with no task areas the distance stays
        // float.MaxValue and the center null.
        distance = float.MaxValue;
        center = null;

        foreach (KeyValuePair<string, TaskAction> action in Actions)
        {
            foreach (TaskArea sets in action.Value.TaskAreas)
            {
                if (sets.GetPlayerDistanceToArea() < distance)
                {
                    distance = sets.GetPlayerDistanceToArea();
                    center = sets.center;
                }
            }
        }
    }

    //This is used to check distance for w/e work is being done so that we can beep / or play a sfx only when it's close enough
    //      eg. tasks have target areas in a specific zone, or when the player is doing something, like actioning items
    public void GetDistanceToNearestTaskItem(ref float distance, ref Vector3? position, bool treasure)
    {
        // Distance and position act as a running minimum: callers seed them, and only closer items
        // replace them. A FOLLOW task overwrites both with the NPC's distance and position,
        // whatever was passed in.
        if (PlayerController.Instance == null)
        {
            return;
        }

        Vector3 playerPosition = PlayerController.Instance.gameObject.transform.position;

        if (TaskType == QuestTypes.FOLLOW)
        {
            distance = Vector3.Distance(NpcController.transform.position, playerPosition);
            position = NpcController.transform.position;
            return;
        }

        foreach (KeyValuePair<string, TaskAction> action in Actions)
        {
            foreach (KeyValuePair<SpawnPointSet, TaskArea> spawnSet in action.Value.spawnSets)
            {
                foreach (SpawnPoint sp in spawnSet.Key.Sps)
                {
                    // Only occupied spawn points are scanned, and only the GameObjects attached to
                    // them.
                    if (sp.IsOccupied())
                    {
                        foreach (System.Object obj in sp.attachedObjects)
                        {
                            if (!(obj is GameObject))
                            {
                                continue;
                            }
                            GameObject gameObject = (GameObject)obj;
                            GetTaskItemInfoInChildren(sp, gameObject, playerPosition, ref distance, ref position, treasure);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// With treasure set, an object holding any OnClick trigger that is not yet active is ignored.
    /// Otherwise the object counts when one of its action items is unactivated and it is closer
    /// than the current best; the distance is measured to the object but the position taken from
    /// its spawn point.
    /// </summary>
    private void GetTaskItemInfoInChildren(SpawnPoint spawnPoint, GameObject obj, Vector3 playerPosition, ref float distance, ref Vector3? position, bool treasure)
    {
        //extremely hacky... will only occur on treasure hunt tasks to prevent the pulsing sfx from beeping too early
        //better to move this into the treasurehunt action, but i want out
        if (treasure)
        {
            LDSimpleTrigger[] triggers = obj.GetComponentsInChildren<LDSimpleTrigger>();

            foreach (LDSimpleTrigger trigger in triggers)
            {
                if(trigger.eventType == LDSimpleTrigger.EventType.OnClick
                    && !trigger.triggerActive)
                {
                    return;
                }
            }
        }

        TaskActionItem[] actionItems = obj.GetComponentsInChildren<TaskActionItem>();
        foreach (TaskActionItem actionItem in actionItems)
        {
            // Every action item is measured at the object's own position, so all that matters is
            // whether one of them is unactivated.
            if (!actionItem.wasActivated)
            {
                float newDistance = Vector3.Distance(obj.transform.position, playerPosition);
                if (newDistance < distance)
                {
                    distance = newDistance;
                    position = spawnPoint.position;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// FOLLOW tasks point at the NPC; others at the marker of the task area nearest the player
    /// across all actions, or null when there are no areas.
    /// </summary>
    public GameObject GetNearestTaskMarker()
    {
        if (TaskType == QuestTypes.FOLLOW)
        {
            return NpcController.gameObject;
        }

        GameObject returnObject = null;
        float shortestDistance = float.MaxValue;

        foreach (KeyValuePair<string, TaskAction> action in Actions)
        {
            foreach (TaskArea sets in action.Value.TaskAreas)
            {
                if (sets.GetPlayerDistanceToArea() < shortestDistance)
                {
                    shortestDistance = sets.GetPlayerDistanceToArea();
                    returnObject = sets.marker;
                }
            }
        }

        return returnObject;
    }

    /// <summary>
    /// Resolves AssetToAttach by name in the quest's asset map and downloads it; a name that gives
    /// no URL is logged and nothing is attached.
    /// </summary>
    private void LoadAndAttachObject()
    {
        string url = string.Empty;
        if (string.IsNullOrEmpty(AssetToAttach) || (quest == null))
        {
            return;
        }

        GSFAsset asset = CMSAssetHelper.GetAssetFromAssetMap(quest.assetMap, AssetToAttach);
        if (asset != null)
        {
            url = asset.fullUrl;
        }

        if (url == string.Empty)
        {
            Debugger.LogError("Item " + AssetToAttach + " not found");
        }
        else
        {
            DownloadManager.LoadAsset(url, AttachedObjectLoaded, typeof(GameObject));
        }
    }

    /// <summary>
    /// A failed download goes to TaskController's error callback. Otherwise the object is
    /// instantiated and dressed onto the player, on the right hand when it lacks an AvatarSlot. Any
    /// equipped action item is unequipped first, the placement is synced, and the player's
    /// animation set switches to the slot's.
    /// </summary>
    private void AttachedObjectLoaded(string path, object gameObj, object param)
    {
        if (gameObj == null)
        {
            TaskController.Instance.TaskErrorCallback(path, param);
        }
        else
        {
            ObjectAttached = GameObject.Instantiate(gameObj as GameObject);
            AvatarSlot slot = ObjectAttached.GetComponent<AvatarSlot>();
            if (slot == null)
            {
                Debugger.LogError("Missing avatar slot in attached item. Attaching to right hand");
                slot = ObjectAttached.AddComponent<AvatarSlot>();
                slot.category = ItemType.RightHand;
                slot.mountPoint = MountPointType.BONRhand;
            }

            // dress the player in the attached object and notify water dummy
            GSFPlayerItem playerItem = ActionItemManager.Instance.GetActionPlayerItem();
            if (playerItem != null)
            {
                NotificationService<bool>.Notify("Equip" + playerItem.oid, false);
                ActionItemManager.Instance.EnableActionStates(false);
            }

            DressAvatarManager.Instance.DressUpItem(ObjectAttached, PlayerController.Instance.gameObject);
            SyncManager.Instance.SyncActionNotify(null, null, quest.oid, "ItemPlace", AssetToAttach, null, null, true, false, null, null);

            // applying custom animation file to the player
            CharacterAnimations anims = PlayerController.Instance.gameObject.GetComponent<CharacterAnimations>();
            if (anims != null)
            {
                // Kept so DetachTaskObject can restore the set.
                prevCharSet = anims.currentAnimationSet.name;
                anims.SwitchSet(slot.characterAnimationSet);
                anims.ResetIdleTime();
            }
        }
    }

    private string prevCharSet;

    /// <summary>
    /// Reverses AttachedObjectLoaded: removes and destroys the object, dresses and re-enables any
    /// action item, and restores the earlier animation set.
    /// </summary>
    public void DetachTaskObject()
    {
        if ((ObjectAttached != null) && (PlayerController.Instance != null))
        {
            DressAvatarManager.Instance.RemoveDressedItem(ObjectAttached.GetComponent<AvatarSlot>().category, PlayerController.Instance.gameObject);
            SyncManager.Instance.SyncActionNotify(null, null, null, "ItemRemove", ObjectAttached.name, null, null, false, true, null, null);

            // ObjectAttached is not reset, but a destroyed Unity object compares equal to null, so
            // later calls skip this block.
            UnityEngine.Object.DestroyImmediate(ObjectAttached);

            GSFPlayerItem playerItem = ActionItemManager.Instance.GetActionPlayerItem();
            if (playerItem != null)
            {
                List<GSFPlayerItem> playerItems = new List<GSFPlayerItem>();
                playerItems.Add(playerItem);

                DressAvatarManager.Instance.DressAttire(PlayerController.Instance.gameObject, playerItems, false);
                NotificationService<bool>.Notify("Equip" + playerItem.oid, true);
                ActionItemManager.Instance.EnableActionStates(true);
            }

            CharacterAnimations anims = PlayerController.Instance.gameObject.GetComponent<CharacterAnimations>();
            if (anims != null)
            {
                anims.SwitchSet(prevCharSet);
                anims.ResetIdleTime();
            }
        }
    }

    /// <summary>
    /// True when any parsed item carries this OID; false before the json has supplied items.
    /// </summary>
    public bool ValidTaskItem(GSFOID oid)
    {
        if (TaskObjectInfos != null)
        {
            foreach (TaskObjectInfo taskObject in TaskObjectInfos)
            {
                if (taskObject.GSFOid == oid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// One instantiated spawn-point object, with the quest it was tagged with and the URL it came
    /// from.
    /// </summary>
    private struct SpawnData
    {
        public GameObject gameObj;
        public GSFOID taskId;
        public string url;
    }

    /// <summary>
    /// Shared by all tasks; emptied only when a parent task is created.
    /// </summary>
    private static List<SpawnData> spawnedGameobjects = new List<SpawnData>();

    private static void AssetLoaded(string path, object gameObj, object param)
    {
        GameObject lNewObject = GameObject.Instantiate(gameObj as GameObject);
        // Keeps the prefab's name, without the "(Clone)" suffix Instantiate adds.
        lNewObject.name = (gameObj as GameObject).name;
        SpawnData data;
        data.gameObj = lNewObject;
        data.taskId = taskOid;
        data.url = path;
        spawnedGameobjects.Add(data);
    }

    /// <summary>
    /// Destroys this quest's spawn objects and conditionally unloads their URLs; the entries stay
    /// in the list until a parent task clears it. FOLLOW tasks also lose the NPCWalk added when
    /// they were accepted.
    /// </summary>
    public void DestroySpawnObjects()
    {
        foreach (SpawnData data in spawnedGameobjects)
        {
            if (data.taskId == Id)
            {
                GameObject.Destroy(data.gameObj);
                DownloadManager.Instance.ConditionalUnload(data.url);
            }
        }

        if (TaskType == QuestTypes.FOLLOW)
        {
            NPCWalk npcWalk = NpcController.gameObject.GetComponent<NPCWalk>();
            if (npcWalk != null)
            {
                GameObject.Destroy(npcWalk);
            }
        }
    }
}

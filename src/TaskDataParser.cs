/*
 * Reads a task's settings from a tree of nodes into a flat set of public properties and fields.
 * The constructor first sets the default delivery and quest types. It then matches each child tag
 * without regard to case and stores the value, unescaping dialogue text, renaming .ogg audio to
 * .mp3 and parsing numbers and flags with TryParse. Tags that can repeat (descriptions, camera
 * focus, NPC animation, intro audio) are queued in document order. Any other tag overwrites, so
 * its last occurrence wins. GetQuestType turns a type name into QuestTypes and is also usable on
 * its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

public class TaskDataParser
{
    public GetNewTaskResponse.RewardDeliveryType DeliveryType { get; set; }
    public QuestTypes TaskType { get; set; }
    public string TaskTitle { get; set; }

    /// <summary>
    /// One entry per task_description node, in the order the nodes appear.
    /// </summary>
    public Queue<string> TaskDescriptions= new Queue<string>();
    public Queue<string> TaskNPCMountPoint = new Queue<string>();
    /// <summary>
    /// Stays empty unless a task_defaultcamerafocus node is present.
    /// </summary>
    public string TaskNPCDefaultMountPoint=string.Empty;
    public Queue<string> TaskNPCAnimation = new Queue<string>();
    /// <summary>
    /// Defaults to true, but an unparsable value makes it false, because bool.TryParse writes false
    /// to its out argument on failure. The other bool fields filled by TryParse behave the same
    /// way.
    /// </summary>
    public bool PlayFallAnimation = true;
    /// <summary>
    /// Stays -1 only when no nix_probability node exists. An unparsable value gives 0, because
    /// float.TryParse writes 0 on failure.
    /// </summary>
    public float NixProbability = -1;
    /// <summary>
    /// Null when the tag is absent. An unparsable value stores 0, not null.
    /// </summary>
    public int? TimeLimit { get; set; }
    public bool UseGroundHeight = true;
    public string FollowPathName { get; set; }
    public string IdleAnim { get; set; }
    public string WalkAnim { get; set; }
    public string TextAtStart { get; set; }
    public string AudioAtStart { get; set; }
    /// <summary>
    /// Both radii are 0 unless their follow_ tags are present, and an unparsable value also gives
    /// 0.
    /// </summary>
    public float WalkRadius { get; set; }
    public float StopRadius { get; set; }
    public string CinematicObject { get; set; }
    public string CinematicCamera { get; set; }
    public string TaskObjective { get; set; }
    public string Instruction { get; set; }
    public string MiniGameType { get; set; }
    public string TaskRejected { get; set; }
    public string TaskInProgress { get; set; }
    public string TaskComplete { get; set; }
    public string TaskCompleteNoGift { get; set; }
    public string AssetToAttach { get; set; }
    public string DeliveryActionDialogue { get; set; }
    public string Task_Type_Icon { get; set; }
    public string TaskCompletionEvent { get; set; }
    /// <summary>
    /// Null when the tag is absent. An unparsable value stores 0, not null.
    /// </summary>
    public int? Task_Difficulty { get; set; }
    public bool TaskCloseButtonVisible = true;
    public bool Task_Visible_IconUI = true;
    public bool TeleportToTask;
    public bool AllowFailure;
    public bool TeleportToHomeZone;
    public string HomeZoneSpawnPoint;
    /// <summary>
    /// Null unless teleport_to_npc_for_reward is present. An unparsable value gives an oid built
    /// from 0.
    /// </summary>
    public GSFOID TeleportToNPCForReward;
    public bool TeleportBackForReward;
	/// <summary>
	/// Defaults to true, but an unparsable auto_respawn value makes it false.
	/// </summary>
	public bool autoRespawn = true;
    public string mobquestIntro { get; set; }
    public string mobquestOutro { get; set; }
    public string mobquestAffectedGO { get; set; }
    public string customRewardLayout { get; set; }

    public string TaskInProgressAudio { get; set; }
    public string TaskDeclinedAudio { get; set; }
    /// <summary>
    /// One entry per task_intro_audio node, in document order, with .ogg renamed to .mp3.
    /// </summary>
    public Queue<string> TaskIntroAudios = new Queue<string>();
    public string TaskObjectiveAudio { get; set; }
    public string TaskCompletedAudio { get; set; }
    public string TaskCompletedNoGiftAudio { get; set; }
    public string TaskDeliveryAudio { get; set; }
    
    public TaskDataParser(TreeNode pTreeNode)
    {
        // The defaults are set before the null check, so a null node still yields AfterNpc and
        // STRAIGHT_COLLECTION. Every other member keeps its initializer.
        DeliveryType = GetNewTaskResponse.RewardDeliveryType.AfterNpc;
        TaskType = QuestTypes.STRAIGHT_COLLECTION;
        if (pTreeNode == null)
        {
            return;
        }

        foreach (TreeNode xmlnode in pTreeNode.children)
        {
            switch (xmlnode.tag.ToLower())
            {
                case "placeholder":
                    // Nothing is stored for this tag. A warning dialog naming the minigame opens
                    // each time such a node is parsed.
                    MessageDialogManager.Instance.Create(
                        MessageDialogManager.MessageType.Warning, "For internal use",
                        "This task will start the " + xmlnode.value.ToString() + " minigame.");
                    break;
                // Recognised so it does not fall to the default case, but its value is not kept.
                case "unload_zone":
                    break;
                case "task_type":
                    TaskType = GetQuestType(xmlnode.value.ToString());
                    break;
                case "task_title":
                    TaskTitle = xmlnode.value.ToString();
                    break;
                case "task_description":
                    // Regex.Unescape turns escape sequences in the text into real characters; for
                    // example, a backslash followed by n becomes a line break.
                    TaskDescriptions.Enqueue(System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString()));
                    break;
                case "task_defaultcamerafocus":
                    TaskNPCDefaultMountPoint = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_camerafocus":
                    TaskNPCMountPoint.Enqueue(System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString()));
                    break;
                case "task_npcanimation":
                    TaskNPCAnimation.Enqueue(System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString()));
                    break;
                case "task_objective":
                    TaskObjective = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_rejected":
                    TaskRejected = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_declined_audio":
                    // ".ogg" is replaced before unescaping, and the replace is case-sensitive and
                    // hits every occurrence: "no.ogg" becomes "no.mp3", but "no.OGG" is left as
                    // is.
                    TaskDeclinedAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "task_in_progress":
                    TaskInProgress = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_complete":
                    TaskComplete = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_completed_no_gift":
                    TaskCompleteNoGift = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_delivered_audio":
                    TaskDeliveryAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "attach_asset":
                    AssetToAttach = xmlnode.value.ToString();
                    break;
                case "play_fall_animation":
                    bool.TryParse(xmlnode.value.ToString(), out PlayFallAnimation);
                    break;
                case "reward_delivery_type":
                    // An unrecognised value leaves DeliveryType as it was, which is AfterNpc
                    // unless an earlier node changed it. The warning below is logged for every
                    // value, matched or not.
                    string value = xmlnode.value.ToString().ToLower();
                    switch (value)
                    {
                        case "immediate":
                            DeliveryType = GetNewTaskResponse.RewardDeliveryType.Immediate;
                            break;
                        case "afternpc":
                            DeliveryType = GetNewTaskResponse.RewardDeliveryType.AfterNpc;
                            break;
                        case "npcless":
                            DeliveryType = GetNewTaskResponse.RewardDeliveryType.NpcLess;
                            break;
                    }
                    Debugger.LogWarning("TTTTTTTTTTTTTTTTTTTTTTTTTTTTTTT" + xmlnode.value.ToString() + " " + DeliveryType);
                    break;
                case "task_delivered":
                    DeliveryActionDialogue = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_in_progress_audio":
                    TaskInProgressAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "task_intro_audio":
                    TaskIntroAudios.Enqueue(System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3")));
                    break;
                case "task_objective_audio":
                    TaskObjectiveAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "task_completed_audio":
                    TaskCompletedAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "task_completed_no_gift_audio":
                    TaskCompletedNoGiftAudio = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString().Replace(".ogg", ".mp3"));
                    break;
                case "teleport_to_task":
                    bool.TryParse(xmlnode.value.ToString(), out TeleportToTask);
                    break;
                case "nix_probability":
                    float.TryParse(xmlnode.value.ToString(), out NixProbability);
                    break;
                case "allow_failure":
                    bool.TryParse(xmlnode.value.ToString(), out AllowFailure);
                    break;
                case "teleport_to_homezone":
                    bool.TryParse(xmlnode.value.ToString(), out TeleportToHomeZone);
                    break;
                case "homezone_spawnpoint":
                    HomeZoneSpawnPoint = xmlnode.value.ToString();
                    break;
                case "teleport_to_npc_for_reward":
                    long questId;
                    // A value that is not a whole number leaves questId at 0.
                    long.TryParse(xmlnode.value.ToString(), out questId);
                    TeleportToNPCForReward = new GSFOID(questId);
                    break;
                case "teleport_back_for_reward":
                    bool.TryParse(xmlnode.value.ToString(), out TeleportBackForReward);
                    break;
                case "task_difficulty":
                    int taskDifficulty;
                    // The result is stored even when parsing fails, so "hard" gives a difficulty
                    // of 0.
                    int.TryParse(xmlnode.value.ToString(), out taskDifficulty);
                    Task_Difficulty = taskDifficulty;
                    break;
                case "task_visible_iconui":
                    bool.TryParse(xmlnode.value.ToString(), out Task_Visible_IconUI);
                    break;
                case "task_instructions":
                    Instruction = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_type_icon":
                    Task_Type_Icon = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "task_completion_event":
                    TaskCompletionEvent = xmlnode.value.ToString();
                    break;
                case "task_close_button_visible":
                    bool.TryParse(xmlnode.value.ToString(), out TaskCloseButtonVisible);
                    break;
                case "minigame_type":
                    MiniGameType = xmlnode.value.ToString();
                    break;
                case "time_limit":
                    int limit;
                    int.TryParse(xmlnode.value.ToString(), out limit);
                    TimeLimit = limit;
                    break;
                case "follow_name":
                    FollowPathName = xmlnode.value.ToString();
                    break;
                case "follow_stop_distance":
                    float stopRadius;
                    float.TryParse(xmlnode.value.ToString(), out stopRadius);
                    StopRadius = stopRadius;
                    break;
                case "follow_walk_distance":
                    float walkRadius;
                    float.TryParse(xmlnode.value.ToString(), out walkRadius);
                    WalkRadius = walkRadius;
                    break;
                case "follow_use_ground_height":
                    bool.TryParse(xmlnode.value.ToString(), out UseGroundHeight);
                    break;
                case "follow_idle_anim":
                    IdleAnim = xmlnode.value.ToString();
                    break;
                case "follow_walk_anim":
                    WalkAnim = xmlnode.value.ToString();
                    break;
                case "follow_text_at_start":
                    TextAtStart = xmlnode.value.ToString();
                    break;
                case "follow_audio_at_start":
                    // Unlike the other audio tags, this value is renamed but not unescaped.
                    AudioAtStart = xmlnode.value.ToString().Replace(".ogg", ".mp3");
                    break;
                case "cinematic_object":
                    CinematicObject = xmlnode.value.ToString();
                    break;
                case "cinematic_camera":
                    CinematicCamera = xmlnode.value.ToString();
                    break;
				case "auto_respawn":
                    bool.TryParse(xmlnode.value.ToString(), out autoRespawn);
                    break;
                case "mobquest_intro":
                    mobquestIntro = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "mobquest_outro":
                    mobquestOutro = System.Text.RegularExpressions.Regex.Unescape(xmlnode.value.ToString());
                    break;
                case "mobquest_affected_go":
                    mobquestAffectedGO = xmlnode.value.ToString();
                    break;
                case "custom_reward_layout":
                    customRewardLayout = xmlnode.value.ToString();
                    break;
                // Unknown tags are ignored without a log.
                default:
                    break;
            }
        }
    }

    public static QuestTypes GetQuestType(string pQuestType)
    {
        // Case and spaces are removed before matching, so "Straight Collection" becomes
        // "straightcollection" and maps to STRAIGHT_COLLECTION. An unknown name is logged and also
        // falls back to STRAIGHT_COLLECTION.
        pQuestType = pQuestType.ToLower();
        pQuestType = pQuestType.Replace(" ", string.Empty);
        switch (pQuestType)
        {
            case "straightcollection":
                return QuestTypes.STRAIGHT_COLLECTION;
            case "indirectcollection":
                return QuestTypes.INDIRECT_COLLECTION;
            case "multiplecollection":
                return QuestTypes.MULTIPLE_COLLECTION;
            case "delivery":
                return QuestTypes.DELIVERY;
            case "minigame":
                return QuestTypes.MINIGAME;
            case "follow":
                return QuestTypes.FOLLOW;
            case "cinematic":
                return QuestTypes.CINEMATIC;
            default:
                Debugger.LogError("Couldn't find the finish type for: " + pQuestType + " Default to STRAIGHT_COLLECTION");
                return QuestTypes.STRAIGHT_COLLECTION;
        }
    }
}

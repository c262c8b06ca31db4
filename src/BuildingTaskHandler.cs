using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handler for one building's mini-game. It finds its building oid from a "Building_" ancestor,
/// queries unlock and count rules, and shows rewards after the task completes.
/// </summary>
public class BuildingTaskHandler : MonoBehaviour {
	public enum GameType {
		AngryNix,
		TowerGame
	}
	private struct AwardItem {
		public int amount;
		public string imageUrl;
	}
	
	private string mHeaderText = string.Empty;
	private string mBodyText = string.Empty;
	private List<AwardItem> mAwardItems = new List<AwardItem>();

	public GameType gameType;
	public float triggerDistance = 5.0f;
	public float updatePeriod = 5.0f;

	private int mCount;
	private int mOrigSkillPoints;
	private bool mClicked;
	private bool mActive;
	private string mExpression;
	private string mNpc;
	private string mSkill;
	private GSFOID mNpcOid;
	
	// The building counter part.
	private GameObject mCounter;
	
	// Debug task
	private TaskController.QuestInfo mDebugTask;
	
	// Close button callback
	private EventDelegate mCloseEvent;
	
	// Rewarding active
	private static bool mRewardingActive;
	
	public static bool rewardingActive {
		get { return mRewardingActive; }
	}
	
	// True if building is unlocked.
	private bool mUnlocked;
	
	// Are we currently showing awards
	private bool mAwardsShown;

	// The oid of the building attached to the handler.
	private GSFOID mOid;
	
	// The task expected to be experienced by players
	private GSFOID mPlayerQuestOid;
	
	// The gift item
	private GSFQuestAwardElement mGiftItem;
	
	public GSFOID oid {
		get { return mOid; }
	}
	
	// Check to see if the player is close enough to a building to click on it.
	public bool IsCursorDistanceValid ()
	{
		bool dist = false;
		if (mOid != null && PlayerController.Instance != null) {
			float d = Vector3.Distance (PlayerController.Instance.position, transform.position);
			dist = (d <= triggerDistance);
		}
		
		return dist;
	}
	
	// Use this for initialization
	void Start ()
	{	
		GetOidAndStatus ();
		
		NotificationService<Task>.AddListener("TaskStarted", TaskStartHandler);
		NotificationService<Task>.AddListener("TaskCompleted", TaskCompletionHandler);
		NotificationService<Task>.AddListener("TaskError", TaskCancellationHandler);
		NotificationService<Task>.AddListener("TaskQuitted", TaskCancellationHandler);
		
		// Debug
		NotificationService<KeyValuePair<GSFOID, TaskController.QuestInfo>>.AddListener("TriggerTeleport", DebugTaskHandler);
	}
	
	// Gets the oid from the building containing this component as well as the status.
	void GetOidAndStatus ()
	{
		Transform t = transform;
		// Walks up the parents until one is named "Building_<number>". A name whose suffix does
		// not parse stops the search, so Update will retry every frame.
		while (mOid == null && t != null) {
			if (t.gameObject.name.StartsWith ("Building_")) {
				try {
					// The 9 skips the "Building_" prefix, so "Building_42" gives the id 42.
					long id = Convert.ToInt64 (t.gameObject.name.Substring (9));
					mOid = new GSFOID (id);
				} catch {
					break;
				}
			
			} else {
				t = t.parent;
			}
		}
		
		UpdateStatus ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Perpetually keep trying until we get an oid
		if (mOid == null) {
			GetOidAndStatus ();
			
		// Rewards
		} else {
			// Rewards wait until the mini-game camera is gone, so they only appear once the player
			// is back in the world. mAwardsShown keeps this from firing on every frame.
			if ((mAwardItems.Count > 0 || mGiftItem != null) && !mAwardsShown) {
				if (MiniGameManager.Instance.FindMiniGameCamera () == null) {
					mAwardsShown = true;
					UpdateStatus ();
					// The rewards layout loads in NPCRelationshipsHandler, after the relationships
					// refresh arrives.
					NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", NPCRelationshipsHandler);
					NPCManager.Instance.GetNPCRelationships (null);
				}
			}
		}
	}
	
	void OnDestroy ()
	{
		NotificationService<Task>.RemoveListener("TaskStarted", TaskStartHandler);
		NotificationService<Task>.RemoveListener("TaskCompleted", TaskCompletionHandler);
		NotificationService<Task>.RemoveListener("TaskError", TaskCancellationHandler);
		NotificationService<Task>.RemoveListener("TaskQuitted", TaskCancellationHandler);
		
		NotificationService<KeyValuePair<GSFOID, TaskController.QuestInfo> >.RemoveListener("TriggerTeleport", DebugTaskHandler);
	}
	
	// Asks the player to confirm starting the building task.
	void OnMouseDown ()
	{
		// mClicked stays set from confirmation until completion, cancel or error. This keeps a
		// second click from opening another dialog.
		if (IsCursorDistanceValid () && UIManager.Instance.widgetUnderMouse == null && !mClicked) {
			// A menu value of 0 is accepted as well as the Task menu.
			if (HUDManager.Instance.GetCurrentMenu () == 0 || HUDManager.Instance.GetCurrentMenu () == HUDManager.MenuState.Task) {
				string buildingType = gameType.ToString ();
				if (mUnlocked) {
					if (TaskController.Instance.currentPlayerTask == null) {
						
                        // Players must be standing on their feet before the confirmation is shown.
						if (PlayerController.Instance.transform.parent != null) {
                            LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
						}
						
						USPausePlayer.PausePlayer ();
						
						mClicked = true;
						mActive = false;												

						// Localization keys get the game type name appended, so each GameType
						// needs its own set of keys.
						ConfirmMessage confirm = MessageDialogManager.Instance.Create (MessageDialogManager.MessageType.Confirmation, string.Empty, Localization.Instance.Get ("LOC_BuildingTaskStartConfirmation" + buildingType)) as ConfirmMessage;
						confirm.ConfigureConfirmButton (StartTask, Localization.Instance.Get ("LOC_BuildingTaskYes" + buildingType));
						confirm.ConfigureCancelButton (CancelTask, Localization.Instance.Get ("LOC_BuildingTaskNo" + buildingType));
					} else {
						MessageDialogManager.Instance.Create (MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get ("LOC_BuildingTaskPlayerBusy" + buildingType));
						
					}
				} else {
					MessageDialogManager.Instance.Create (MessageDialogManager.MessageType.Warning, string.Empty, Localization.Instance.Get ("LOC_BuildingTaskLocked" + buildingType));
				}
			}
		}
	}
	
	// Gets the expression to be used for the query based on the type of game.
	private void GetExpressionFromGameType ()
	{
		// A null expression for an unknown game type makes FindRule skip its filter. mNpc stays
		// empty, which turns off the relationship-point tracking.
		mExpression = null;
		mNpc = string.Empty;
		mSkill = string.Empty;
		
		switch (gameType) {
		case GameType.AngryNix:
			mExpression = "Activity.Job.AngryNix@";
			break;
		case GameType.TowerGame:
			mExpression = "Activity.Job.TowerGame";
			mNpc = "NPC_Talia";
			mSkill = "Enchantment";
			break;
		}
	}
	
	// Start the task to play the game
	private void StartTask ()
	{
		RewardSequenceAsyncManager.Instance.StopSequence ();
		HUDManager.Instance.SetMultiPlayerQuestVisibility (false);
		USResumePlayer.ResumePlayer ();
		
		if (mDebugTask == null) {
			// Without a pending debug task the quest is fetched from the server, and mActive is
			// set only when it arrives.
			QuestManager.Instance.GetQuestFromParent (mOid, null, QuestHandler, null);
		} else {
			mActive = true;

			TaskController.Instance.CreateBuildingTask (mDebugTask);
			// The debug task is used once and then cleared.
			mDebugTask = null;
		}
	}
	
	// Cancel the task of playing the game.
	private void CancelTask ()
	{
		USResumePlayer.ResumePlayer ();
		
		mClicked = false;
	}
	
	// Handler for the quest response from server.
	private void QuestHandler (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetQuestFromParentSvc.GSFResponse quest = (GSFGetQuestFromParentSvc.GSFResponse)response.Body;
		
		// A null quest leaves mActive false, so the task notifications for this building are
		// ignored.
		if (quest.quest != null) {
			TaskController.QuestInfo info = new TaskController.QuestInfo();
			info.questAssets = quest.quest;
			
			mActive = true;
			
			TaskController.Instance.CreateBuildingTask (info);
		} else {
			mClicked = false;
		}
	}

	// Updates the building status including availability and count.
	void UpdateStatus ()
	{
		if (mOid != null) {
			QuestManager.Instance.GetRuleInfo (mOid, true, null, RuleInfoHandler, null);
		}
	}
	
	// Rule response from query on the building oid.
	private void RuleInfoHandler (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleInfoSvc.GSFResponse rule = (GSFGetRuleInfoSvc.GSFResponse)response.Body;		
		mCounter = FindInChildren (gameObject, "taskIcon_counter");
		
		GetExpressionFromGameType ();		
		
		try {
			// Passing null for requiredName or requiredValue accepts the first "Unlocked" property
			// found anywhere in the rule tree.
			string data = FindRule (rule.property, "Unlocked", null, null);
			if (data != null) {
				
				mUnlocked = Convert.ToBoolean (data);
				if (mUnlocked) {
					// Only a rule whose "Expression" contains this game's expression is used. Both
					// the expression and the count come from that matching rule.
					string expression = FindRule (rule.property, "Expression", "Expression", mExpression);
					string count = FindRule (rule.property, "Count", "Expression", mExpression);
					if (expression != null && count != null) {						
						// mCount is the total allowed plays, and RuleCountHandler subtracts the
						// plays already used from it.
						mCount = Convert.ToInt32 (count);						
						QuestManager.Instance.GetRuleCount (mOid, null, null, expression, null, false, RuleCountHandler, null);
						
					} else {
						if (mCounter != null) {
							mCounter.SetActiveRecursively (false);
						}
						
						Debugger.LogWarning ("Building game - counter information is missing");
					}
				} else {
					if (mCounter != null) {
						mCounter.SetActiveRecursively (false);
					}
				}
			} else {
				mUnlocked = false;
				if (mCounter != null) {
					mCounter.SetActiveRecursively (false);
				}
				
				Debug.LogError ("Building game - locking information is missing");
			}
		} catch {
			mUnlocked = false;
			if (mCounter != null) {
				mCounter.SetActiveRecursively (false);
			}
			
			Debug.LogError ("Building game - failed to obtain status");
		}
	}
	
	private void RuleCountHandler (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleCountSvc.GSFResponse countResponse = (GSFGetRuleCountSvc.GSFResponse)response.Body;
		
		int total = (int)countResponse.count;
		// diff is the number of plays remaining. For example, a count of 5 with 2 used gives 3.
		int diff = mCount - total;
		
		if (mCounter != null) {
			// The counter texture is a 4x4 atlas that shows 1 to 9. Any other value hides the
			// counter.
			if (diff >= 1 && diff <= 9) {
				mCounter.GetComponent<Renderer>().material.mainTextureScale = new UnityEngine.Vector2 (0.25f, 0.25f);
				// diff 6 gives x = 1 and y = 1, so the offset is (0.25, 0.5).
				int x = (diff - 1) % 4;
				int y = (diff - 1) / 4;
				mCounter.GetComponent<Renderer>().material.mainTextureOffset = new UnityEngine.Vector2 (0.25f * x, 0.75f - 0.25f * y);
			} else {
				mCounter.SetActiveRecursively (false);
			}
		}
		
		// With no plays left the building acts as locked on the next click.
		if (diff <= 0) {
			mUnlocked = false;
		}
	}

	
	// Search for a child of the building gameobject having a particular name.
	GameObject FindInChildren (GameObject parent, string name)
	{
		for (int i = 0; i < parent.transform.GetChildCount(); ++i) {
			GameObject child = parent.transform.GetChild(i).gameObject;		
			if (child.name == name) {
				return child;
			}
			
			child = FindInChildren (child, name);
			if (child != null) {
				return child;
			}
		}
		
		return null;
	}
	
	// This method searches recursively for a rule with the ruleName that contain
	// a subrule with requiredName AND requiredValue.
	private string FindRule (GSFRuleProperty ruleProperty, string ruleName, string requiredName, string requiredValue)
	{
		// result doubles as the out target for the required-name lookup. It is overwritten before
		// any return.
		string result = null;
		 
		// Look for the required rule name with the rule
		if (ruleProperty.properties != null) {
			// The rule must match here and also carry ruleName. Otherwise the search goes
			// depth-first through the children.
			if (requiredName == null || requiredValue == null || 
					(ruleProperty.properties.TryGetValue (requiredName, out result) && result.Contains (requiredValue))) {
			
				if (ruleProperty.properties.TryGetValue (ruleName, out result)) {
					return result;
				}
			}
		}
		
		// Look for the required rule name in the child rule
		if (ruleProperty.childrenGroup != null) {
			foreach (var pair in ruleProperty.childrenGroup) {
				foreach (var child in pair.Value) {
					result = FindRule (child, ruleName, requiredName, requiredValue);					
					if (result != null) {
						return result;
					}
				}
			}
		}
		
		return null;
	}
	
	// Loads the rewards layout once the relationships have been refreshed
	private void NPCRelationshipsHandler(List<GSFNpcRelationship> list)
	{
		// This is a one-shot listener, added again by Update for each reward showing.
		NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", NPCRelationshipsHandler);
		DownloadManager.LoadAsset ("UI/Layouts/Task/BuildingTaskRewards_Layout.txt", LayoutLoadedhandler, typeof (TreeNode));
		
		// The player stays UI-paused while the rewards window is open.
		PlayerController.IsUIPaused = true;
	}
	
	// Upon task start, query for the npc and involved skill in order to reward
	private void TaskStartHandler (Task task)
	{
		// Each handler ignores tasks that are not the current building task for this building.
		// Every building hears every notification.
		if (!mActive || TaskController.Instance.currentBuildingTask == null || TaskController.Instance.currentBuildingTask != task || TaskController.Instance.currentBuildingTask.NPCId != mOid) {
			return;
		}
		
		mPlayerQuestOid = task.PlayerQuestId;
		RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence (mPlayerQuestOid, mNpc, mSkill);
		// A value of 0 marks that no baseline has been taken yet. The first relationships reply
		// records the baseline, and the second reports the gain.
		mOrigSkillPoints = 0;
		
		// Only games with an NPC, the TowerGame, track relationship points.
		if (mNpc != string.Empty) {
			// The NPC oid is looked up once and then kept for later tasks.
			if (mNpcOid == null) {			
				NotificationService<GSFOID>.AddListener ("FindNPCByName", npcIdHandler);
				NPCManager.Instance.FindNPCsByName (mNpc);
			} else {			
				NotificationService<List<GSFNpcRelationship>>.AddListener ("NPCRelationshipsEvent", npcRelationshipsHandler);
				NPCManager.Instance.GetNPCRelationships (null);
			}
		}
	}
	
	// Use the npc oid to determine if skill points changed
    private void npcIdHandler(GSFOID npcOid)
	{
		NotificationService<GSFOID>.RemoveListener ("FindNPCByName",  npcIdHandler);
		mNpcOid = npcOid;
		NotificationService<List<GSFNpcRelationship>>.AddListener ("NPCRelationshipsEvent", npcRelationshipsHandler);
		NPCManager.Instance.GetNPCRelationships (null);
	}
	
	// Use the npc oid to determine if skill points changed
    private void npcRelationshipsHandler (List<GSFNpcRelationship> dummy)
	{
		NotificationService<List<GSFNpcRelationship>>.RemoveListener ("NPCRelationshipsEvent",  npcRelationshipsHandler);
		NPCManager.NPCRelationship relationship = null;
		
		if (NPCManager.Instance.listRelationships.TryGetValue (mNpcOid, out relationship)) {
			// If the stored points really were 0, the first reply after completion is taken as the
			// baseline again and no reward sequence starts.
			if (mOrigSkillPoints == 0) {
				mOrigSkillPoints = relationship.points;
			} else {
				RewardSequenceAsyncManager.Instance.AwardID = mPlayerQuestOid;
				// The relationship points earned are the points after the task minus the points
				// recorded at its start.
				RewardSequenceAsyncManager.Instance.AwardRP = relationship.points - mOrigSkillPoints;
				RewardSequenceAsyncManager.Instance.AwardXP = TaskController.Instance.currentBuildingTask != null ? TaskController.Instance.currentBuildingTask.AwardXp : 0;
				
				StartRewardSequence ();
			}
		}
	}
	
	// Sets up the awards
	private void TaskCompletionHandler (Task task)
	{
		if (!mActive || TaskController.Instance.currentBuildingTask == null || TaskController.Instance.currentBuildingTask != task || TaskController.Instance.currentBuildingTask.NPCId != mOid) {
			return;
		}
		
		// Clearing mAwardsShown lets Update show the new awards once the mini-game camera closes.
		mClicked = false;	// Immediately allow clicking again at the task
		mAwardsShown = false;
		mAwardItems.Clear ();
		mGiftItem = null;
		
		mHeaderText = task.TaskTitle;
		mBodyText = task.CompletedMessageTask;
		
		if (task.awards != null && task.awards.Count > 0) {
			foreach (var item in task.awards) {
				// Only awards that come with an image are shown.
				if (item.asset != null && item.asset.assetMap.ContainsKey("Images") && item.asset.assetMap["Images"].Count > 0) {
					// ENERGY is only a placeholder. Items with no stat type become the gift item
					// instead of a slot.
					GSFPlayerStatsType.GSFValue value = GSFPlayerStatsType.GSFValue.ENERGY;
					object resultValue = PlayerStatsUpdater.Instance.GetStatTypeFromOID(item.oid);
					if (resultValue != null) {
						value = (GSFPlayerStatsType.GSFValue)(int)resultValue;
					}
					
					// Only add XP rewards when the reward state is normal
					if (value != GSFPlayerStatsType.GSFValue.EXPERIENCE || 
							FreePlayModeManager.Instance.GetRewardState (item.delta) == FreePlayModeManager.RewardState.Normal) {
					
						AwardItem award = new AwardItem ();
						award.amount = item.delta;
						award.imageUrl = item.asset.assetMap["Images"][0].fullUrl;
						
						if (resultValue != null) {
							mAwardItems.Add (award);
						
						// Handle the crypto symbol and other single item rewards.
						} else {
							// Only one gift is kept, and a later gift item replaces an earlier
							// one.
							mGiftItem = item;
						}
					}
				}
			}
		}
		
		if (mAwardItems.Count > 0 || mGiftItem != null) {
			// rewardingActive is static and shared by all buildings. It is cleared when the gift
			// window closes.
			mRewardingActive = true;
		}
	}
	
	// Cancellation of tasks
	private void TaskCancellationHandler (Task task)
	{		
		if (!mActive || TaskController.Instance.currentBuildingTask == null || TaskController.Instance.currentBuildingTask != task || TaskController.Instance.currentBuildingTask.NPCId != mOid) {
			return;
		}
		
		mClicked = false;
	}
	
	// Handler for the layout
	private void LayoutLoadedhandler (string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom (treenode as TreeNode);			
		MessageDialogManager.Instance.ClearQueue ();
		HUDManager.Instance.ToggleNotifications (true);

		// Update the layout after it is deserialized
		EventReceiver.TriggerEvent ("BuildingTaskRewardsHeader", mHeaderText);
		EventReceiver.TriggerEvent ("BuildingTaskRewardsBody", mBodyText);
		
		
		UIWidget window = UIManager.Instance.root.FindWidget ("root uiwidget Building_Task_Rewards");
		if (window != null) {
			int count = mAwardItems.Count;
			// The slots are 112 wide and centered in a 1000-wide window. For example, 3 items give
			// x = 332, so they are placed at 332, 444 and 556.
			int x = (1000 - 112 * count) / 2;
			
			// Only 4 slots exist, so any award items after the fourth are not shown.
			for (int i = 1; i <= 4; ++i) {
				UIWidget rewardSlot = window.FindWidget ("Reward Slot " + i);
				if (rewardSlot != null) {
					if (i <= count) {
						AwardItem award = mAwardItems[i - 1];
						
						UIPicture image = rewardSlot.FindWidget ("Image") as UIPicture;
						if (image != null) {
							image.LoadTexture (award.imageUrl);
						}
						
						UITextArea text = rewardSlot.FindWidget ("Text") as UITextArea;
						if (text != null) {
							text.text = "x" + award.amount.ToString ();
						}
						
						int newX = x + 112 * (i - 1);
						rewardSlot.position = new Vector2 (newX, rewardSlot.position.y);
						rewardSlot.visible = true;
					} else {
						rewardSlot.visible = false;
					}
				}
			}
		}
		
		// Register the close button
		mCloseEvent = new EventDelegate ();
		mCloseEvent.eventName = "CloseButtonPressed: Click";
		mCloseEvent.callback = WindowClosedHandler;
		EventReceiver.RegisterEvent (mCloseEvent);
		
		if (ZoneManager.Instance.currentZone != null) {
			BuildingManager.Instance.LoadBuildings ();
		}
	}
	
	// Window has been closed.
	private void WindowClosedHandler (object param)
	{
		EventReceiver.UnregisterEvent (mCloseEvent);
		HUDManager.Instance.ToggleNotifications (false);
		
		// The gift window, if any, comes before the reward sequence.
		if (mGiftItem != null) {
			QuestGiftUI giftUI = new QuestGiftUI ();
			giftUI.Load (mGiftItem, false, GiftWindowCloseHandler);
		} else {
			GiftWindowCloseHandler (false);
		}
	}
	
	// Window close handler for gift.
	private void GiftWindowCloseHandler (bool additionalAction)
	{
		mRewardingActive = false;
		
		// When the gift window reports an additional action, the reward sequence is skipped.
		if (!additionalAction) {
			// Start the rewards sequence!
			if (mNpcOid != null) {
				NotificationService<List<GSFNpcRelationship>>.AddListener ("NPCRelationshipsEvent", npcRelationshipsHandler);
				NPCManager.Instance.GetNPCRelationships (null);
			} else {
				StartRewardSequence ();
			}
		}
	}
	
	// Start to show the reward sequence
	private void StartRewardSequence ()
	{				
		RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence (mPlayerQuestOid);
		RewardSequenceAsyncManager.Instance.Begin (false);
	}

	/// <summary>
	/// In-game method to test the side effects of a particular task.
	/// </summary>
	private void DebugTaskHandler (KeyValuePair<GSFOID, TaskController.QuestInfo> debugTaskPair)
	{		
		if (debugTaskPair.Key == mOid) {
			// Places the player one unit in front of the building, facing it. The debug task then
			// runs on the next confirmed click.
			PlayerController.Instance.position = transform.position + transform.forward;
			Vector3 euler = gameObject.transform.rotation.eulerAngles + new Vector3 (0, 180, 0);
			PlayerController.Instance.rotation = Quaternion.Euler (euler);

			mDebugTask = debugTaskPair.Value;
		}
	}
}

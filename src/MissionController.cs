/*
 * Keeps the player's goal missions in step with the quest service and drives the tracker, details
 * and success screens built from them. Loading is a chain of asynchronous calls: layouts load,
 * then completed, accepted and active missions are fetched, new unlocked quests are created and
 * started, and once every start reply is in, mission details, step json and rule info fill each
 * Mission and its MissionSteps in mMissions. WaitingCalls counts outstanding calls and downloads,
 * and UpdateIcons draws nothing until it is back at zero. Completions arrive as QuestCompleted
 * notifications matched to a mission or a step; a mission completion is queued while another one
 * runs or completions are blocked, and FrameUpdate drains that queue and opens pending pop-ups.
 * Start registers these listeners and Stop removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Mission state lives in instance fields; the static json callbacks reach it through Instance.
/// </summary>
public class MissionController : BaseCommunicationManager
{
	/// <summary>
	/// Count of outstanding service calls and downloads: each request raises it before sending, and
	/// its reply, load callback or ErrorHandler lowers it. UpdateIcons draws nothing while it is
	/// above zero.
	/// </summary>
	public int WaitingCalls { get { return mWaitingCalls; } set { mWaitingCalls = value; } }
	/// <summary>
	/// The last mission sent through CompleteMission's main path; MissionCompleteHandler appends
	/// the reply's awards to it before MissionSucceeded shows them.
	/// </summary>
	public Mission completedMission { get { return mCompletedMission; } }
	/// <summary>
	/// Keyed by the mission quest's oid (quest.oid), not the player quest oid, so lookups by a
	/// player quest oid walk the values instead.
	/// </summary>
	public Dictionary<GSFOID, Mission> missions { get { return mMissions; } }
	/// <summary>
	/// When false, CompleteMission queues missions instead of sending them; FrameUpdate drains the
	/// queue only once it is true again.
	/// </summary>
	public bool CanCompleteMissions { get { return mCanCompleteMissions; } set { mCanCompleteMissions = value; } }
	/// <summary>
	/// True from the moment CompleteMission sends its request until the success flow ends; set back
	/// to false when the success widget is missing, when there are no awards, in ErrorHandler and
	/// in Stop.
	/// </summary>
	public bool AlreadyCompletingMission { get { return mAlreadyCompletingMission; } set { mAlreadyCompletingMission = value; } }
	
    /// <summary>
    /// Built when the class is first used; Start still has to be called on it to register the
    /// notification listeners.
    /// </summary>
    public static readonly MissionController Instance = new MissionController();
	
	/// <summary>
	/// Pairs with Stop, which removes the same four listeners.
	/// </summary>
	public void Start()
    {
        NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), Notificate);	
		NotificationService<Notification>.AddListener(NotificationTypes.AcceptQuestInvite.ToString(), Notificate);
		NotificationService<Notification>.AddListener(NotificationTypes.DeclineQuestInvite.ToString(), Notificate);
		NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);	
    }
	
	/// <summary>
	/// Besides removing the listeners, it unblocks completions and drops any pending pop-up, so the
	/// next Start begins with completions allowed; missions already in mMissionsToComplete stay
	/// queued.
	/// </summary>
	public void Stop()
	{
		NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), Notificate);		
		NotificationService<Notification>.RemoveListener(NotificationTypes.AcceptQuestInvite.ToString(), Notificate);
		NotificationService<Notification>.RemoveListener(NotificationTypes.DeclineQuestInvite.ToString(), Notificate);
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);	
		CanCompleteMissions = true;
		AlreadyCompletingMission = false;
		mShowMission = null;
	}
	
	/// <summary>
	/// Callbacks added here run after Complete has handled each QuestCompleted notification, with
	/// that notification as argument.
	/// </summary>
	public void AddQuestCompleteListener(CallbackDelegate<Notification> callback)
	{
		mQuestCompleteCallbacks += callback;
	}
	
	public void RemoveQuestCompleteListener(CallbackDelegate<Notification> callback)
	{
		mQuestCompleteCallbacks -= callback;
	}

	/// <summary>
	/// True while a mission waits in the queue, or has been dequeued by FrameUpdate but not yet
	/// handed to CompleteMission by QueuedMission.
	/// </summary>
	public bool PendingCompletions()
	{
		return mMissionsToComplete.Count > 0 || mSavedMission != null;
	}
	
	void FrameUpdate( float dt )
	{
		// At most one mission is dequeued per frame, and only when no completion is running and
		// completions are allowed. It waits in mSavedMission until NotificationQueue delivers the
		// QueuedMission notification, posted with its blockedOtherRequests setting.
		if (mMissionsToComplete.Count > 0 && !AlreadyCompletingMission && CanCompleteMissions)
		{
			mSavedMission = mMissionsToComplete.Dequeue();
			// The listener is added just before posting and removed again in QueuedMission, so it
			// handles one delivery per dequeue.
			NotificationService<Notification>.AddListener("QueuedMission", QueuedMission);
			Notification notification = new Notification(new GSFOID(ClientManager.Instance.player.oid));
			NotificationQueue.Instance.AddNotification("QueuedMission", notification, NotificationQueue.blockedOtherRequests);
		}
		
		// A pop-up set by CheckForPopUp waits here until the HUD is on the main default or
		// tutorial arrow menu and the dressing area is not loading; mShowMission is cleared only
		// once the mission is shown.
		if (mShowMission != null)
		{
			HUDManager.MenuState menu = HUDManager.Instance.GetCurrentMenu();
			if (menu == HUDManager.MenuState.MainDefaultHUD || menu == HUDManager.MenuState.TutorialArrow)
			{
				if (!USDressingArea.loading)
				{
					Instance.ShowMission(mShowMission);
					mShowMission = null;
				}	
			}
		}
	}
	
	/// <summary>
	/// Hands the saved mission to CompleteMission; if completions became blocked in the meantime,
	/// CompleteMission puts it back on the queue.
	/// </summary>
	void QueuedMission(Notification n)
	{
		NotificationService<Notification>.RemoveListener("QueuedMission", QueuedMission);
		CompleteMission(mSavedMission);
		mSavedMission = null;
	}
	
	/// <summary>
	/// A second call while active only refreshes the tracker. The first call clears mMissions and
	/// restarts queue numbering, then either loads the layouts, which chain into the mission fetch
	/// through OnLayoutLoaded and OnGridLayoutLoaded, or, with layouts already loaded, fetches at
	/// once.
	/// </summary>
	public void Activate()
	{
		if (alreadyActivated)
		{
			UpdateIcons();
			return;
		}
		
		AchievementsNotificationManager.Instance.Start();
		
		alreadyActivated = true;
		mMissions.Clear();
		mQueueIndex = 0;
		if (!mIsLoaded)
		{
			DownloadManager.LoadAsset(mLayout, OnLayoutLoaded, typeof(TreeNode));	
		}
		else
		{
			// Same request as OnGridLayoutLoaded: limit 200, offset 0, status value 5, answered by
			// GetCompletedMissionsResponseHandler.
			++WaitingCalls;
			UserServiceCall(GSFPlayerMessageType.GetAllPlayerMissions, 
				new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 5, MissionHierarchies),
				GetCompletedMissionsResponseHandler, ErrorHandler);	
		}
	}
	
	/// <summary>
	/// Resetting mIsLoaded makes the next Activate reload both layouts before fetching missions
	/// again.
	/// </summary>
	public void Deactivate()
	{
		alreadyActivated = false;
		mMissions.Clear();
		mQueueIndex = 0;
		mIsLoaded = false;		
	}
	
	/// <summary>
	/// Before loading finishes the request is only remembered; GetCmsMissionsResponseHandler
	/// applies a pending show once mIsLoaded is set. A pending hide is not replayed, since that
	/// handler only acts when the flag is true.
	/// </summary>
	public void ShowIcons(bool show)
	{
		if (mIsLoaded)
		{
			UIWidget widget = UIManager.Instance.root.FindWidget("MissionSW Tracker");
			if (widget != null)
			{
				if (show)
				{
					widget.AddScript<USFadeIn>();
				}
				else
				{
					widget.RemoveScript<USFadeIn>();
					widget.visible = false;
				}
			}	
		}
		else
		{
			mShowIconsWhenLoaded = show;	
		}		
	}
	
	/// <summary>
	/// Routes notifications from the listeners registered in Start. For QuestCompleted, objectId is
	/// the completed player quest's oid, and external listeners run after Complete has updated
	/// local state.
	/// </summary>
	void Notificate(Notification pNotification)
	{
		switch (pNotification.notificationType)
		{
			case NotificationTypes.QuestCompleted:
				Complete(pNotification.objectId);
				if (mQuestCompleteCallbacks != null)
				{
					mQuestCompleteCallbacks(pNotification);
				}
				break;
			
			case NotificationTypes.AcceptQuestInvite:
				HandleAcceptedQuestInvite(pNotification.objectId);
				break;
		}
	}

	/// <summary>
	/// GetCmsMissionsResponseHandler raises WaitingCalls before calling this;
	/// CreateMissionResponseHandler lowers it on reply.
	/// </summary>
	public void CreatePlayerMission(GSFOID playerQuestId)
	{
		QuestManager.Instance.CreatePlayerMission(playerQuestId,CreateMissionResponseHandler,ErrorHandler);
	}

	/// <summary>
	/// Matches a player quest oid against every mission and its steps. Missions without player
	/// quest data yet cannot be matched, so the oid is parked in mWaitingCompletes for
	/// CheckPlayerCompletes to retry after rule info arrives. A match on the mission itself
	/// completes the whole mission and skips its steps; a match on a step completes only that step.
	/// Unmatched oids are parked too, never twice. A null id is logged but still processed.
	/// </summary>
	public void Complete(GSFOID playerQuestId) 
	{
		if (playerQuestId == null)
		{
			Debug.LogError("Player Quest ID is null");
		}
		
		bool found = false;
		foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
		{
			Mission mission = kvp.Value;
			if (mission.missionPlayerQuest == null)
			{
				Debug.LogWarning("Got complete notification before getting quest info");
				if (!mWaitingCompletes.Contains(playerQuestId))
				{
					mWaitingCompletes.Add(playerQuestId);
				}
				continue;
			}
			
			if (playerQuestId == mission.missionPlayerQuest.oid)
			{
				found = true;
				CompleteMission(mission);
			}
			else
			{			
				foreach (KeyValuePair<GSFOID, Mission.MissionStep> kvp2 in mission.steps)
				{
					Mission.MissionStep step = kvp2.Value;
					if (step.stepPlayerQuest == null)
					{
						Debug.LogWarning("Got complete notification before getting quest info");
						continue;
					}
					
					if (playerQuestId == step.stepPlayerQuest.oid)
					{
						found = true;
						CompleteStep(step);
					}
				}
			}
		}
		
		if (!found && !mWaitingCompletes.Contains(playerQuestId))
		{
			mWaitingCompletes.Add(playerQuestId);
		}
	}
	
	/// <summary>
	/// Fills and shows the success pop-up for a mission whose completion reply has arrived;
	/// MissionCompleteHandler calls it after collecting the awards into the mission.
	/// </summary>
	public void MissionSucceeded(Mission mission)
	{
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Success");	
		
		if (widget == null)
		{
			Debug.LogError("Could not find mission success");
			AlreadyCompletingMission = false;
			return;
		}
		
		PlayerStatsUpdater.Instance.GetPlayerStats();
		
		
		RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence(mission.missionPlayerQuest.oid, string.Empty, string.Empty);
		UpdateMissionIcon(mission, widget);
		
		UITextArea headerText = widget.FindWidget("Header Text") as UITextArea;
		if (headerText != null)
		{
			headerText.text = mission.titleText;
		}
		
		
		UITextArea bodyText = widget.FindWidget("Body Text") as UITextArea;
		if (bodyText != null)
		{
			bodyText.text = mission.awardText;
		}

        // Award slots are 112 units apart and centred in a 1000-unit row: with 3 awards halfWidth
        // is (1000 - 336) / 2 = 332, so the slots land at x = 332, 444 and 556.
        int count = mission.awards.Count;
        int halfWidth = (1000 - 112 * count) / 2;
        		
		// Slots are named 1 to MAX_AWARDS; slots past the award count are hidden, and awards past
		// MAX_AWARDS get no slot.
		for (int i = 1; i <= Mission.MAX_AWARDS; ++i)
		{
			UIWidget child = widget.FindWidget("Reward Slot " + i);
			if (child != null)
			{
				if (i <= count)
				{
					Mission.MissionAward award = mission.awards[i - 1];
					UIPicture picture = child.FindWidget("Image") as UIPicture;
					if (picture != null)
					{
						picture.LoadTexture(award.awardUrl);
					}
					else
					{
						Debug.LogError("Couldn't find award image " + i);
					}
					
					UITextArea text = child.FindWidget("Text") as UITextArea;
					if (text != null)
					{
						text.text = "x" + award.amount;
					}
					else
					{
						Debug.LogError("Couldn't find award text " + i);	
					}

                    int x = halfWidth + 112 * (i - 1);
                    child.position = new Vector2(x, child.position.y);
                    
					child.visible = true;
				}
				else
				{
					child.visible = false;
				}
			}
			else
			{
				Debug.LogError("Couldn't find award slot " + i);	
			}
		}
		
		// Only a mission with awards keeps the pop-up open and leaves AlreadyCompletingMission
		// set; with none, the completion ends here and CloseMissionSuccess is notified with true.
		if (count > 0)
		{
			PlayerController.IsUIPaused = true;
			
			UIManager.Instance.InsertFrontFrameAt(UIManager.Instance.root.FindWidget("root uiwidget Missions_Layout") as UIFrame, 0);
			widget.BringToFront();
			widget.AddScript<USFadeIn>();
			
			HUDManager.Instance.ToggleMissionDetailsHUD(true);
			
			//FreeMode
			if(GameSettings.isFreePlayMode == true && mXPRemoved && !FreePlayModeManager.Instance.RewardBillBoardShown)
			{
				// In free play, when the experience award was withheld and the billboard has not
				// been shown, the pop-up's Do It red button is wired to ShowLevelUp, so the
				// level-up billboard appears on click rather than at once.
				UIWidget doItWidget = widget.FindWidget("Do It", true);
                UIButton button = null;

                if (doItWidget != null)
				{
					button = doItWidget.FindWidget("Red Button") as UIButton;
					if (button != null)
					{
						USEventListener script = button.AddScript<USEventListener>();
						script.onMouseClick = ShowLevelUp;
					}
				}
			}
		}
		else
		{
			//FreeMode
			if(GameSettings.isFreePlayMode == true && mXPRemoved && !FreePlayModeManager.Instance.RewardBillBoardShown)
			{
				// With no pop-up to click through, the billboard is shown at once under the same
				// free-play condition.
				BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
			}
			AlreadyCompletingMission = false;
			NotificationService<bool>.Notify("CloseMissionSuccess", true);
		}
		
		// These refreshes run in both branches; the tracker grid then drops the completed quest by
		// its quest oid and rebuilds.
		UpdateIcons();
		InventoryManager.Instance.GetInventory(new InventoryManager.InventoryCallback(USPopulateInventoryGrid.Instance.OnInventoryLoaded), false);	
		
		//Remove completed quest from tween grid
		USPopulateTweenGrid grid = UIManager.Instance.root.FindWidget("root uiwidget MissionSW_Tracker_Layout").FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
		grid.RemoveGridItem(mission.missionPlayerQuest.quest.oid);
		grid.RepopulateGrid();
	}
	
	/// <summary>
	/// Click handler added by MissionSucceeded; it checks the free-play conditions again at click
	/// time, so a billboard already shown by then is not shown again.
	/// </summary>
	void ShowLevelUp(UIWidget widget, KeyCode key, Vector2 pos)
	{
		if(GameSettings.isFreePlayMode && !FreePlayModeManager.Instance.RewardBillBoardShown)
		{
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
		}
	}
	
	/// <summary>
	/// Swaps the mission details for the ask-friends panel, storing the oid on the invite button
	/// script and activating the friend list so AskForHelp can read its selection later.
	/// </summary>
	public void AskFriends(GSFOID oid, string text, string imageUrl)
	{
		UIManager.Instance.root.FindWidget("Mission Details").AddScript<USFadeOut>();
		
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Ask Friends");
		if (widget != null)
		{
			widget.FindWidget("Button").GetScript<USMissionInvite>().oid = oid;
			
			UITextArea bodyText = widget.FindWidget("Body Text") as UITextArea;
			if (bodyText != null)
			{
				bodyText.text = text;
			}
			
			UIPicture picture = widget.FindWidget("Image") as UIPicture;
			if (picture != null)
			{
				picture.LoadTexture(imageUrl);
			}
			
			UIManager.Instance.root.FindWidget("Mission Ask Friends").FindWidget("FriendListGrid").GetScript<USMissionFriendsList>().Activate();
			
			widget.BringToFront();
			widget.AddScript<USFadeIn>();
		}
	}
	
	/// <summary>
	/// The result only shows a timed dialog from PurchaseQuestHandler; no mission state changes
	/// here.
	/// </summary>
	public void PurchaseQuest(GSFOID oid)
	{
		UserServiceCall( GSFPlayerMessageType.PurchaseQuest, 
		    	new GSFPurchaseQuestSvc.GSFRequest(oid),
				PurchaseQuestHandler, ErrorHandler);	
	}
	
	/// <summary>
	/// Sends invites to whichever friends are selected in the list that AskFriends activated.
	/// </summary>
	public void AskForHelp(GSFOID questoid)
	{
		List<GSFOID> ids = UIManager.Instance.root.FindWidget("Mission Ask Friends").FindWidget("FriendListGrid").GetScript<USMissionFriendsList>().GetSelectedFriends();
		 
		SendQuestInvite(ids, questoid);
	}
	
	/// <summary>
	/// The request goes out before the panel closes, without waiting for the reply;
	/// QuestInviteHandler only shows a confirmation dialog.
	/// </summary>
	public void SendQuestInvite(List<GSFOID> playerIDs, GSFOID questID)
	{
		UserServiceCall( GSFPlayerMessageType.SendQuestInvite, 
			    	new GSFSendQuestInviteSvc.GSFRequest(playerIDs, questID),
					QuestInviteHandler, ErrorHandler);
		
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Ask Friends");
		if (widget != null)
		{
			widget.FindWidget("FriendListGrid").GetScript<USMissionFriendsList>().Deactivate();
			widget.AddScript<USFadeOut>();
		}
	}
	
	void QuestInviteHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Friend Request", "Sent Quest Invite Request");		
	}
	
	/// <summary>
	/// Event-style entry point whose args must carry a ScriptEventArgs&lt;Notification&gt;. The
	/// sender's received invites are fetched and the notification's objectId is recorded in
	/// mPendingInvites, so GetPlayerReceivedQuestInvitesHandler can pick the matching invite by its
	/// playerQuestId and accept it.
	/// </summary>
	public void AcceptQuestInvite(object obj, EventArgs args) 
	{
		ScriptEventArgs<Notification> eventArgs = args as ScriptEventArgs<Notification>;
		Notification n = eventArgs.value;
		
		UserServiceCall( GSFPlayerMessageType.GetPlayerReceivedQuestInvites, 
			    	new GSFGetPlayerReceivedQuestInviteSvc.GSFRequest(n.fromPlayerId, 1),
					GetPlayerReceivedQuestInvitesHandler, ErrorHandler);
		mPendingInvites.Add(n.objectId);
	}

	/// <summary>
	/// Marks a step finished locally without waiting for the server: its count is filled to the
	/// total, the parent mission is flagged stepComplete (shown as in progress on the tracker), and
	/// the tracker items are updated in place. A null or already complete step is ignored.
	/// StepCompleteHandler does nothing with the reply.
	/// </summary>
	public void CompleteStep(Mission.MissionStep step)
	{
		if( step == null )
		{
			Debug.LogError("Does not have step!");
			return;
		}
		
		if (step.complete)
		{
			Debug.LogWarning("Step already completed!");
			return;
		}

		step.completionAmount = step.completionTotal;

		step.complete = true;
		// parentIndex holds the mission's quest oid, the key of mMissions, set in
		// GetMissionDetailsResponseHandler.
		mMissions[step.parentIndex].stepComplete = true;
		UpdateIcons(true);

		QuestManager.Instance.CompleteQuest(
				step.stepPlayerQuest.oid,
				step.stepPlayerQuest.quest.oid,
				null,
				StepCompleteHandler,
				ErrorHandler
				);
	}
	
	/// <summary>
	/// Only one mission completion runs at a time: while completions are blocked or one is running,
	/// the mission is queued for FrameUpdate. Otherwise it is marked complete and the request sent,
	/// with the reply going to MissionCompleteHandler, which reads mCompletedMission set below.
	/// </summary>
	public void CompleteMission(Mission mission)
	{
		if (mission == null)
		{
			Debug.LogError("Does not have mission!");
			return;
		}
				
		if (!CanCompleteMissions || AlreadyCompletingMission)
		{
			mMissionsToComplete.Enqueue(mission);
			return;
		}
		
		AlreadyCompletingMission = true;
		
		mission.complete = true;
		++WaitingCalls;

		QuestManager.Instance.CompleteQuest(
				mission.missionPlayerQuest.oid,
				mission.missionPlayerQuest.quest.oid,
				null,
				MissionCompleteHandler,
				ErrorHandler
				);

		UpdateIcons();
		// mAlreadyCompleted records the player quest oid of every mission sent for completion.
		mAlreadyCompleted.Add(mission.missionPlayerQuest.oid);

		mCompletedMission = mission;
		
		SoundManager.Instance.Play("SFX_finish_mission_chain", SoundManager.VolumeSource.Sounds, null);
	}
	
	/// <summary>
	/// Opens the missions list after its grid script repopulates; a missing list or grid widget
	/// only logs an error.
	/// </summary>
	public void DisplayMissions()
	{
		UIWidget widget = UIManager.Instance.root.FindWidget("Missions");
		if (widget == null)
		{
			Debug.LogError("No mission widget");
			return;
		}
		
		UIWidget grid = widget.FindWidget("Missions Grid");
		if (grid == null)
		{
			Debug.LogError("Couldn't find grid");
			return;
		}
		
		grid.GetScript<USPopulateMissionsGrid>().RepopulateGrid();
		
		widget.BringToFront();
		widget.AddScript<USFadeIn>();
		
		UpdateIcons();
	}
	
	/// <summary>
	/// Opens the details window for the mission with this quest oid, fading out the missions list
	/// if it is showing.
	/// </summary>
	public void ShowMission(GSFOID oid)
	{
		if (oid == null)
		{
			Debugger.LogError("passing in wrong oid");
			return;
		}
		UpdateIcons(true);
		
		if (!mMissions.ContainsKey(oid))
		{
			Debug.LogError("Mission not found");
			return;
		}
		
		Mission mission = mMissions[oid];
		
		mission.isNew = false;  // So pop-up doesn't reappear.
		mission.stepComplete=false; // And complete mark doesn't persist
		
		UIWidget widget = UIManager.Instance.root.FindWidget("Missions");
		if (widget == null)
		{
			Debug.LogError("No mission widget");
			return;
		}
		
		if (widget.visible)
		{
			widget.AddScript<USFadeOut>();
		}
		
		// Each step is sorted by server state: finished states (completed, rejected, failed) go
		// through Complete, closed states are marked complete locally, and any other state needs
		// fresh rule info for its progress count before the window opens.
		List<GSFOID> stepsToGet = new List<GSFOID>();
		foreach (KeyValuePair<GSFOID, Mission.MissionStep> kvp in mission.steps)
		{
			Debug.LogWarning("Active step: " + kvp.Value.stepPlayerQuest.questStateName + " " + kvp.Value.stepPlayerQuest.oid);
			
			if( kvp.Value.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString() || 
					kvp.Value.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.REJECTED.ToString() ||
					kvp.Value.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.FAILED.ToString())
			{
				Complete(kvp.Value.stepPlayerQuest.oid);
			}
				
			else if (kvp.Value.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED_ABANDONED.ToString() &&
				kvp.Value.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED_FAIL.ToString() &&
				kvp.Value.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED.ToString())
			{
				stepsToGet.Add(kvp.Value.stepPlayerQuest.oid);
			}
			else
			{
				Debug.LogWarning("STEP IS ALREADY COMPLETED");
				kvp.Value.complete = true;
			}
			
		}
		
		UpdateMissionDetails(mission);
		
		// With rule info pending, GetRuleInfoForScreen opens the window after refreshing the
		// details; otherwise it opens now with what is already known.
		if (stepsToGet.Count > 0)
		{			
			++WaitingCalls;
			QuestManager.Instance.GetRuleInstanceInfoList(stepsToGet, true, GetRuleInfoForScreen, ErrorHandler);
		}
		else
		{
			UIWidget mdWidget = UIManager.Instance.root.FindWidget("Mission Details");
			mdWidget.BringToFront();
			mdWidget.AddScript<USFadeIn>();
		}
		
		SoundManager.Instance.PlayMapped("Mission:onMouseClick", SoundManager.VolumeSource.Sounds, null);
		UpdateIcons(true);
		HUDManager.Instance.ToggleMissionDetailsHUD(true);
		
	}

	/// <summary>
	/// Reverses ShowMission: fades the details out, resumes the player paused by
	/// ShowMissionDetails, and turns the details HUD off.
	/// </summary>
	public void HideMission()
	{
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Details");
		widget.AddScript<USFadeOut>();
		USResumePlayer.ResumePlayer();
		HUDManager.Instance.ToggleMissionDetailsHUD(false);
		
	}
	
	/// <summary>
	/// Renumbers queueIndex so this mission becomes 1 and those ahead of it move back by one.
	/// Example: with indices 1, 2, 3, 4 and the mission at 3, it becomes 1, the missions at 1 and 2
	/// become 2 and 3, and 4 stays. A mission already at 1 or missing from mMissions changes
	/// nothing.
	/// </summary>
	public void MoveToFront(GSFOID missionOID)
	{
		Mission mission;
		if (mMissions.TryGetValue(missionOID, out mission))
		{
			if (mission.queueIndex > 1)
			{
				int oldIndex = mission.queueIndex;
				foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
				{
					if (kvp.Key == missionOID)
					{
						kvp.Value.queueIndex = 1;
					}
					else if (kvp.Value.queueIndex < oldIndex)
					{
						++kvp.Value.queueIndex;
					}
				}
				
				UpdateIcons();
			}
		}
	}
	
	/// <summary>
	/// Each call replaces the stored callback, so a reply reaches only the latest callback.
	/// </summary>
	public void GetMissionsByStatus(GSFGetPlayerQuestAction status, int limit, int offset, CallbackDelegate<GSFGetPlayerMissionsSvc.GSFResponse> pCallback)
	{
		mGetAnyMission = pCallback;
		
		UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
		    	new GSFGetPlayerMissionsSvc.GSFRequest(limit, offset, (int)status, MissionHierarchies),
				GetMissionsByStatusHandler, GetMissionsByStatusHandler);
	}
	
	/// <summary>
	/// Success overload; the error overload below shares the name. Neither touches WaitingCalls,
	/// matching GetMissionsByStatus, which does not raise it.
	/// </summary>
	void GetMissionsByStatusHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
	{
		GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		
		if (mGetAnyMission != null)
		{
			mGetAnyMission(res);
		}
	}
	
	/// <summary>
	/// Calls the base handler directly instead of the override, so AlreadyCompletingMission and
	/// WaitingCalls are left as they are.
	/// </summary>
	void GetMissionsByStatusHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext) 
	{
		base.ErrorHandler(session, response, request);
	}

	void PurchaseQuestHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		GSFPurchaseQuestSvc.GSFResponse res = (GSFPurchaseQuestSvc.GSFResponse)response.Body;
		if (res.isSuccessful)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Purchase step", "Purchased!!");
		}
		else
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Purchase step", "Failed to purchase!!");
		}
	}
	
	/// <summary>
	/// Accepts only the first invite whose playerQuestId was recorded by AcceptQuestInvite, then
	/// forgets that id; other pending ids stay for later replies.
	/// </summary>
	void GetPlayerReceivedQuestInvitesHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		GSFGetPlayerReceivedQuestInviteSvc.GSFResponse res = (GSFGetPlayerReceivedQuestInviteSvc.GSFResponse)response.Body;	
		
		foreach (GSFPlayerQuestInvite invite in res.playerQuestInvites)
		{
			if (mPendingInvites.Contains(invite.playerQuestId))
			{
				UserServiceCall( GSFPlayerMessageType.AcceptQuestInvite, 
				    	new GSFAcceptQuestInviteSvc.GSFRequest(invite.oid),
						AcceptedQuestHandler, ErrorHandler);
				mPendingInvites.Remove(invite.playerQuestId);
				break;
			}
		}
	}
	
	/// <summary>
	/// Same matching as the accept handler, but sends DeclineQuestInvite for the matched invite's
	/// oid.
	/// </summary>
	void GetPlayerReceivedQuestInvitesHandlerToDecline( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		GSFGetPlayerReceivedQuestInviteSvc.GSFResponse res = (GSFGetPlayerReceivedQuestInviteSvc.GSFResponse)response.Body;	
		
		foreach (GSFPlayerQuestInvite invite in res.playerQuestInvites)
		{
			if (mPendingInvites.Contains(invite.playerQuestId))
			{
				UserServiceCall( GSFPlayerMessageType.DeclineQuestInvite, 
				    	new GSFAcceptQuestInviteSvc.GSFRequest(invite.oid),
						AcceptedQuestHandler, ErrorHandler);
				mPendingInvites.Remove(invite.playerQuestId);
				break;
			}
		}
	}
	
	/// <summary>
	/// Mirror of AcceptQuestInvite that routes the reply to the decline handler.
	/// </summary>
	public void DeclineQuestInvite(object obj, EventArgs args) 
	{
		ScriptEventArgs<Notification> eventArgs = args as ScriptEventArgs<Notification>;
		Notification n = eventArgs.value;
		
		UserServiceCall( GSFPlayerMessageType.GetPlayerReceivedQuestInvites, 
			    	new GSFGetPlayerReceivedQuestInviteSvc.GSFRequest(n.fromPlayerId, 1),
					GetPlayerReceivedQuestInvitesHandlerToDecline, ErrorHandler);		
		mPendingInvites.Add(n.objectId);
	}
	
	void AcceptedQuestHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
	}
	
	void DeclinedQuestHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
	}
	
	void GetCmsEventsHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		
	}
	
	/// <summary>
	/// Handles the fetch with status value 3 sent from GetCompletedMissionsResponseHandler. A
	/// returned mission whose quest oid is already in mMissions, for example from the completed
	/// list, is abandoned on the server and skipped. Each new one gets the next queueIndex, a
	/// detail request and its json and image downloads; all their player quest oids then go in one
	/// rule info request, and new unlocked quests are checked last.
	/// </summary>
	void GetActivePlayerMissionsResponseHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		--WaitingCalls;
		
		GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		
		List<GSFOID> allSteps = new List<GSFOID>();
		foreach (GSFPlayerQuest quest in res.playerMissions)
		{
			if (mMissions.ContainsKey(quest.quest.oid))
			{
				QuestManager.Instance.AbandonQuest(quest.oid, quest.quest.oid, quest.parentPlayerQuestID,
					false,null,null);
				
				continue;
			}
			
			GSFQuest gsfQuest = quest.quest;
			Mission mission = new Mission();
			mission.queueIndex = ++mQueueIndex;
			mission.missionPlayerQuest = quest;
			mMissions[mission.missionPlayerQuest.quest.oid] = mission;
			
			allSteps.Add(quest.oid);
			
			++WaitingCalls;
			UserServiceCall( GSFPlayerMessageType.GetPlayerMissionDetail, 
						new GSFGetPlayerMissionDetailSvc.GSFRequest(quest.oid),
						GetMissionDetailsResponseHandler, ErrorHandler);
		
			// Only the first Treenode and first Images asset are used. A mission without a
			// Treenode asset stays in mMissions but never gets GotJson, so ValidMission keeps it
			// off the tracker; the same holds in the other handlers that build missions.
			GSFAsset json = null;
			if( gsfQuest.assetMap.ContainsKey("Treenode") )
			{
				List<GSFAsset> jsonList = gsfQuest.assetMap["Treenode"];
				json = jsonList[0];
			}
			
			if( gsfQuest.assetMap.ContainsKey("Images") )
			{
				List<GSFAsset> images = gsfQuest.assetMap["Images"];
				mission.image = images[0];
			}
			
			if (json == null)
			{
				Debug.LogError("Could not find json file for mission");
				continue;
			}
			
			{
				++WaitingCalls;
				DownloadManager.LoadAsset(json, OnMissionJsonLoaded, typeof(TreeNode), mission, true);
			}
		}
		
		if (allSteps.Count > 0)
		{
			++WaitingCalls;
			QuestManager.Instance.GetRuleInstanceInfoList(allSteps, true, GetMissionRuleInfoHandler, ErrorHandler);
		}
		
		CheckForNewMissions();
	}
	
	void AbandonQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}
	
	/// <summary>
	/// First fetch after the layouts load, with status value 5. Each returned mission is stored
	/// with complete set, so it never reaches the tracker, and OnMissionJsonLoaded sends it through
	/// CompleteMission once its json is in. Two more fetches, with status values 2 and 3, are then
	/// sent together.
	/// </summary>
	void GetCompletedMissionsResponseHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		--WaitingCalls;		
		GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		
		foreach (GSFPlayerQuest quest in res.playerMissions)
		{
			if (mMissions.ContainsKey(quest.quest.oid))
			{
				QuestManager.Instance.AbandonQuest(quest.oid, quest.quest.oid, null , 
					false,AbandonQuestResponseHandler,null);
				continue;
			}
			
			GSFQuest gsfQuest = quest.quest;
			Mission mission = new Mission();
			mission.queueIndex = ++mQueueIndex;
			mission.missionPlayerQuest = quest;
			
			mission.complete = true;
			mMissions[gsfQuest.oid] = mission;
			
			
			GSFAsset json = null;
			if( gsfQuest.assetMap.ContainsKey("Treenode") )
			{
				List<GSFAsset> jsonList = gsfQuest.assetMap["Treenode"];
				json = jsonList[0];
			}
			
			if( gsfQuest.assetMap.ContainsKey("Images") )
			{
				List<GSFAsset> images = gsfQuest.assetMap["Images"];
				mission.image = images[0];
			}
			
			if (json == null)
			{
				Debug.LogError("Could not find json file for mission");
				continue;
			}
			
			{
				++WaitingCalls;
				DownloadManager.LoadAsset(json, OnMissionJsonLoaded, typeof(TreeNode), mission, true);
			}
		}
		
		++WaitingCalls;
		UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
		    	new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 2, MissionHierarchies),
				GetAcceptedPlayerMissionsResponseHandler, ErrorHandler);

		++WaitingCalls;
		UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
			new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 3, MissionHierarchies),
			GetActivePlayerMissionsResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// Starts any mission still in the ACCEPTED state. These start calls raise waitingMissions,
	/// and StartQuestResponseHandler lowers it on reply.
	/// </summary>
	void GetAcceptedPlayerMissionsResponseHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		--WaitingCalls;
		
		GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		foreach (GSFPlayerQuest quest in res.playerMissions)
		{
			// Only missions still in the ACCEPTED state are started; StartQuestResponseHandler
			// also starts any step ids recorded for them, and when waitingMissions reaches zero
			// the missions are fetched again.
			if (quest.questStateName == GSFQuestState.GSFValue.ACCEPTED.ToString())
			{
				++waitingMissions;
				++WaitingCalls;
				QuestManager.Instance.StartQuest(quest.oid, null, null, 
					null,StartQuestResponseHandler, ErrorHandler);
			}
		}
	}

	/// <summary>
	/// Asks for all quests in MissionHierarchies; GetCmsMissionsResponseHandler then creates player
	/// missions for unlocked quests not yet in mMissions.
	/// </summary>
	public void CheckForNewMissions()
	{
		++WaitingCalls;
		QuestManager.Instance.GetQuestsByHierarchy(MissionHierarchies, false, GetCmsMissionsResponseHandler, null);
	}
	
	/// <summary>
	/// Called for AcceptQuestInvite notifications with their objectId; a match against any step's
	/// player quest oid sends that oid through Complete, once per matching step.
	/// </summary>
	void HandleAcceptedQuestInvite(GSFOID inviteId)
	{		
		foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
		{			
			Mission mission = kvp.Value;
			foreach (KeyValuePair<GSFOID, Mission.MissionStep> kvp2 in mission.steps)
			{
				if (kvp2.Value.stepPlayerQuest.oid == inviteId)
				{
					Complete(inviteId);
				}
			}
		}		
	}
	
	/// <summary>
	/// Overload that records the invite oid and fetches the player's quest invites;
	/// GetPlayerQuestInviteHandler then completes the player quest of each recorded invite.
	/// </summary>
	void HandleAcceptedQuestInvite(GSFOID inviteId, GSFOID playerId)
	{
		mAcceptedInvites.Add(inviteId);
		++WaitingCalls;
		UserServiceCall( GSFPlayerMessageType.GetPlayerQuestInvite, 
				new GSFGetPlayerQuestInviteSvc.GSFRequest(playerId, 0),
				GetPlayerQuestInviteHandler, ErrorHandler);
	}
	
	/// <summary>
	/// Each listed invite found in mAcceptedInvites is removed from it and its playerQuestId
	/// completed.
	/// </summary>
	void GetPlayerQuestInviteHandler( GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
		GSFGetPlayerQuestInviteSvc.GSFResponse res = (GSFGetPlayerQuestInviteSvc.GSFResponse)response.Body;
		
		List<GSFPlayerQuestInvite> invites = res.playerQuestInvites;
		foreach (GSFPlayerQuestInvite invite in invites)
		{
			if (mAcceptedInvites.Contains(invite.oid))
			{
				mAcceptedInvites.Remove(invite.oid);
				Complete(invite.playerQuestId);	
			}
		}
	}
	
	/// <summary>
	/// First step of the load chain: installs the missions layout, then loads the tracker layout.
	/// </summary>
	void OnLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
		DownloadManager.LoadAsset(mGoalGridLayout, OnGridLayoutLoaded, typeof(TreeNode));
	}

	/// <summary>
	/// Once both layouts are in the UI, the mission fetch starts with status value 5.
	/// </summary>
	void OnGridLayoutLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
		++WaitingCalls;
		UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
		    	new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 5, MissionHierarchies),
				GetCompletedMissionsResponseHandler, ErrorHandler);	
	}
	
	/// <summary>
	/// Turns the completion reply into awards on mCompletedMission, then shows the success pop-up.
	/// An award element's stat type defaults to ENERGY when its oid maps to no stat. Only elements
	/// with at least one image become shown awards; the loop over images leaves awardUrl at the
	/// last image for experience or NPC awards and at the first otherwise.
	/// </summary>
	void MissionCompleteHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;
		
		GSFCompleteQuestSvc.GSFResponse res = (GSFCompleteQuestSvc.GSFResponse)response.Body;
		
		foreach( GSFQuestAwardElement questAwardElement in res.awardSet )
		{
			GSFPlayerStatsType.GSFValue playerStatType = GSFPlayerStatsType.GSFValue.ENERGY;
				
			object statType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(questAwardElement.oid);
			if (statType!=null)
			{
				playerStatType = (GSFPlayerStatsType.GSFValue)statType;
			}
			
			if (questAwardElement.asset != null && 
					questAwardElement.asset.assetMap.ContainsKey("Images") &&
					questAwardElement.asset.assetMap["Images"].Count > 0)
			{
				List<GSFAsset> gsfAssets = questAwardElement.asset.assetMap["Images"];
				
				Mission.MissionAward award = new Mission.MissionAward();
				award.amount    = questAwardElement.delta;
				award.awardUrl = questAwardElement.asset.assetMap["Images"][0].fullUrl;
				
				foreach( GSFAsset gsfAsset in gsfAssets )
				{
					if( playerStatType == GSFPlayerStatsType.GSFValue.EXPERIENCE )
					{
						award.awardUrl = gsfAsset.fullUrl;
					}
					else if (NPCManager.Instance.npcMap.ContainsKey(questAwardElement.oid))
					{
						award.awardUrl = gsfAsset.fullUrl;
					}
				}
				
				// Experience awards pass the free-play reward check: when it withholds the reward,
				// the award is left out of the pop-up and mXPRemoved is set, which
				// MissionSucceeded uses for the level-up billboard. mXPRemoved is reset for each
				// experience element, so the last one decides.
				if( playerStatType == GSFPlayerStatsType.GSFValue.EXPERIENCE )
				{
					mXPRemoved = false;//FreeMode
					if(FreePlayModeManager.Instance.GetRewardState(award.amount) == FreePlayModeManager.RewardState.GiveReward)
					{
						mCompletedMission.awards.Add(award);
					}
					else
					{
						mXPRemoved = true;
					}
				}
				else
				{
					mCompletedMission.awards.Add(award);
				}
			}
			
			// Item awards with a positive delta are added to inventory whether or not they had an
			// image.
			if( questAwardElement.delta > 0 )
			{
				if( questAwardElement.playerItem != null )
				{
					InventoryManager.Instance.BuildGSFItem(questAwardElement.playerItem, true);
				}
			}
		}
		
		if ( ZoneManager.Instance.currentZone != null )
		{
			BuildingManager.Instance.LoadBuildings();
		}
		
		MissionSucceeded(mCompletedMission);
	}
	
	void StepCompleteHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}

	/// <summary>
	/// Reply to CheckForNewMissions. An empty list just finishes loading. Otherwise locked quests
	/// and quests already in mMissions are skipped; a new quest gets the next queueIndex, isNew, a
	/// player mission request and its json download. The break after the first json download ends
	/// the loop, so later quests in this reply are not handled in this call.
	/// </summary>
	void GetCmsMissionsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;
		
		GSFGetCmsMissionsSvc.GSFResponse res = (GSFGetCmsMissionsSvc.GSFResponse)response.Body;
		// Returns before UpdateIcons, leaving the tracker as it was.
		if (res.missions == null || res.missions.Count == 0)
		{
			mIsLoaded = true;
			if (mShowIconsWhenLoaded)
			{
				mShowIconsWhenLoaded = false;
				ShowIcons(true);
			}
			
			return;
		}
		
		foreach (GSFQuest gsfQuest in res.missions)
		{
			if (gsfQuest.locked)
			{
				continue;	
			}
			
			if (mMissions.ContainsKey(gsfQuest.oid))
			{
				continue;
			}
			
			Mission mission = new Mission();
			mission.queueIndex = ++mQueueIndex;
			
			// isNew lets CheckForPopUp open this mission once all its steps have json, if the
			// mission's own json asks for a pop-up.
			mission.isNew = true;
			
			mMissions[gsfQuest.oid] = mission;
			
			++WaitingCalls;
			CreatePlayerMission(gsfQuest.oid);
			
			GSFAsset json = null;
			if( gsfQuest.assetMap.ContainsKey("Treenode") )
			{
				List<GSFAsset> jsonList = gsfQuest.assetMap["Treenode"];
				json = jsonList[0];
			}
			
			if( gsfQuest.assetMap.ContainsKey("Images") )
			{
				List<GSFAsset> images = gsfQuest.assetMap["Images"];
				mission.image = images[0];
			}
			
			if (json == null)
			{
				Debug.LogError("Could not find json file for mission");
				continue;
			}
			
			{
				++WaitingCalls;
				DownloadManager.LoadAsset(json, OnMissionJsonLoaded, typeof(TreeNode), mission, true);
				break;
			}
		}
		
		UpdateIcons();
		
		mIsLoaded = true;
		if (mShowIconsWhenLoaded)
		{
			mShowIconsWhenLoaded = false;
			ShowIcons(true);
		}
	}
	
	/// <summary>
	/// Sets up one step of a mission: downloads its json and image, then acts on its server state.
	/// Finished states go through Complete; ACCEPTED or AVAILABLE steps are started and counted in
	/// waitingMissions; closed states are marked complete locally. Any other state is returned so
	/// the caller can request rule info for it. An unknown mission yields an empty list.
	/// </summary>
	List<GSFOID> HandleQuestStep(GSFPlayerQuest missionQuest, GSFPlayerQuest missionStep)
	{
		List<GSFOID> failedSteps = new List<GSFOID>();

		if (!mMissions.ContainsKey(missionQuest.quest.oid))
		{
			return failedSteps;
		}
			
		Mission mission = mMissions[missionQuest.quest.oid];
		
		if( mission == null )
		{
			return failedSteps;
		}
		
		// GetMissionDetailsResponseHandler adds the step under its quest oid before calling here,
		// so this lookup finds it.
		Mission.MissionStep step = mission.steps[missionStep.quest.oid];
		
		GSFAsset json = null;
		if( missionStep.quest.assetMap.ContainsKey("Treenode") )
		{
			List<GSFAsset> jsonList = missionStep.quest.assetMap["Treenode"];
			json = jsonList[0];
		}

		if( missionStep.quest.assetMap.ContainsKey("Images") )
		{
			List<GSFAsset> images = missionStep.quest.assetMap["Images"];
			step.image = images[0];
		}
		
		if (json == null)
		{
			Debug.LogError("Could not find json file for mission " + missionQuest.oid.ToString() + " for step " + missionStep.oid.ToString());
		}
		
		else
		{
			++WaitingCalls;
			DownloadManager.LoadAsset(json, OnStepJsonLoaded, typeof(TreeNode), step, true);
		}
		
		if( step.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString() ||
					step.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.REJECTED.ToString() ||
					step.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.FAILED.ToString())
		{
			Complete(step.stepPlayerQuest.oid);
		}
		else if( step.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.ACCEPTED.ToString() ||
			step.stepPlayerQuest.questStateName == GSFQuestState.GSFValue.AVAILABLE.ToString())
		{				
			++waitingMissions;
			++WaitingCalls;
			QuestManager.Instance.StartQuest(step.stepPlayerQuest.oid, null, null, null, 
				StartStepQuestResponseHandler, ErrorHandler);
		}
		else if (step.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED_ABANDONED.ToString() &&
				step.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED_FAIL.ToString() &&
				step.stepPlayerQuest.questStateName != GSFQuestState.GSFValue.CLOSED.ToString())
		{
			failedSteps.Add(step.stepPlayerQuest.oid);
		}
		else
		{
			step.complete = true;
		}
		
		return failedSteps;
	}
	
	/// <summary>
	/// Rule info for whole missions, requested for the player quest oids gathered in the
	/// active-mission and refetch handlers. objectIDs and properties are read by the same index.
	/// Each matched mission gets GotRuleInfo, its properties parsed with no step, which only
	/// refreshes icons and stores it back, and any completion parked for it retried.
	/// </summary>
	void GetMissionRuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;
		
		GSFGetRuleInstanceInfoListSvc.GSFResponse res = (GSFGetRuleInstanceInfoListSvc.GSFResponse)response.Body;
		
		for (int index = 0; index < res.objectIDs.Count; ++index)
		{			
			GSFRuleProperty property = res.properties[index];
			GSFOID questoid = res.objectIDs[index];
						
			Mission mission = null;
			foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
			{
				if (kvp.Value.missionPlayerQuest != null && kvp.Value.missionPlayerQuest.oid == questoid)
				{
					mission = kvp.Value;
					break;
				}
			}
			
			if (mission != null)
			{
				mission.GotRuleInfo = true;
				ParseProperty(mission, null, property, false);
				Instance.CheckPlayerCompletes(mission.missionPlayerQuest.oid);
			}
			else
			{
				Debug.LogError("Couldn't find mission");
			}
		}
		
		UpdateIcons();	
	}
	
	/// <summary>
	/// Rule info requested by ShowMission for open steps: each step found is updated and the
	/// details redrawn, and the details window opens afterwards even if nothing matched.
	/// </summary>
	void GetRuleInfoForScreen(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;
		
		GSFGetRuleInstanceInfoListSvc.GSFResponse res = (GSFGetRuleInstanceInfoListSvc.GSFResponse)response.Body;
		for (int index = 0; index < res.objectIDs.Count; ++index)
		{
			Mission.MissionStep step = null;
			Mission mission = null;
	
			GSFOID questoid = res.objectIDs[index];
			
			foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
			{
				foreach (KeyValuePair<GSFOID, Mission.MissionStep> kvp2 in kvp.Value.steps)
				{
					if (kvp2.Value.stepPlayerQuest.oid == questoid)
					{
						mission = kvp.Value;
						step = kvp2.Value;
						break;
					}
				}
			}
			
			if (mission != null)
			{
				ProcessRuleInfo(res.properties[index], questoid, true);
				step.GotRuleInfo = true;
				UpdateMissionDetails(mission);
			}
		}
		
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Details");
		widget.BringToFront();
		widget.AddScript<USFadeIn>();
		UpdateIcons(true);
	}
	
	/// <summary>
	/// Rule info for steps returned by HandleQuestStep; each entry goes through ProcessRuleInfo
	/// with a full tracker rebuild.
	/// </summary>
	void GetRuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;
		
		GSFGetRuleInstanceInfoListSvc.GSFResponse res = (GSFGetRuleInstanceInfoListSvc.GSFResponse)response.Body;
		for (int index = 0; index < res.objectIDs.Count; ++index)
		{			
			ProcessRuleInfo(res.properties[index], res.objectIDs[index], false);
		}
	}
	
	/// <summary>
	/// Finds the step whose player quest oid is questoid in any mission, parses its progress and
	/// its purchase or ask-friends flags, retries any completion parked for it, and marks it as
	/// having rule info. Steps not yet known are logged and skipped.
	/// </summary>
	void ProcessRuleInfo(GSFRuleProperty property, GSFOID questoid, bool updateIconsOnly)
	{
		Mission.MissionStep step = null;
		Mission mission = null;
		foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
		{
			foreach (KeyValuePair<GSFOID, Mission.MissionStep> kvp2 in kvp.Value.steps)
			{
				if (kvp2.Value.stepPlayerQuest.oid == questoid)
				{
					mission = kvp.Value;
					step = kvp2.Value;
					break;
				}
			}
		}
					
		if (step == null)
		{
			Debug.LogError("Couldn't find step");
			return;
		}
		
		ParseProperty(mission, step, property, updateIconsOnly);
		Instance.CheckPlayerCompletes(step.stepPlayerQuest.oid);
		
		step.GotRuleInfo = true;
		
		UpdateIcons(updateIconsOnly);
	}
	
	/// <summary>
	/// Abandons every step and then the mission itself; mAbandoning counts the pending calls, and
	/// the cancelling flag stops a second call from sending them again.
	/// </summary>
	void CancelMission(Mission mission)
	{
		if (mission.cancelling)
		{
			return;
		}
		
		mission.cancelling = true;
		
		foreach( KeyValuePair<GSFOID, Mission.MissionStep> kvp in mission.steps )
		{
			Mission.MissionStep step = kvp.Value;
			
			++mAbandoning;
			QuestManager.Instance.AbandonQuest(step.stepPlayerQuest.oid, step.stepPlayerQuest.quest.oid, null, true, AbandonQuestHandler, null);
		}

		++mAbandoning;
		QuestManager.Instance.AbandonQuest(mission.missionPlayerQuest.oid, mission.missionPlayerQuest.quest.oid, null, true, AbandonQuestHandler, null);
	}
	
	/// <summary>
	/// When the last abandon reply arrives, all missions are dropped and numbering starts over with
	/// a fresh check for new missions. Example: cancelling a mission with 2 steps raises
	/// mAbandoning to 3, and the third reply triggers the reset.
	/// </summary>
	void AbandonQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--mAbandoning;
		if (mAbandoning <= 0)
		{
			mQueueIndex = 0;
			mMissions.Clear();
			CheckForNewMissions();
		}
	}
	
	/// <summary>
	/// Walks Maps, then under each map either RuleSets and their Rules or Rules directly. For a
	/// step, a rule whose Expression is Purchase or AskFriends only sets the matching flag; any
	/// other rule sets completionTotal and completionAmount from LockRulesParser, so with several
	/// such rules the last one wins. With no step only the icon refresh and the write-back happen;
	/// the mission, and the step if given, are stored back under their quest oids.
	/// </summary>
	void ParseProperty(Mission mission, Mission.MissionStep step, GSFRuleProperty property, bool updateIconsOnly)
	{		
		if( property.childrenGroup.ContainsKey("Maps") )
		{
			List<GSFRuleProperty> rulePropList = property.childrenGroup["Maps"];
			foreach( GSFRuleProperty child in rulePropList )
			{
				if( child.childrenGroup.ContainsKey("RuleSets") )
				{
					List<GSFRuleProperty> ruleSets = child.childrenGroup["RuleSets"];
					foreach (GSFRuleProperty ruleSet in ruleSets)
					{						
						if (!ruleSet.childrenGroup.ContainsKey("Rules"))
						{
							Debug.LogWarning("No rules");
						}
						else
						{
							List<GSFRuleProperty> rules = ruleSet.childrenGroup["Rules"];
							foreach (GSFRuleProperty rule in rules)
							{
								if (step != null)
								{
									if (rule.properties.ContainsKey("Expression"))
									{
										if (rule.properties["Expression"] == "Purchase")
										{
											step.canPurchase = true;
											continue;
										}
										
										if (rule.properties["Expression"] == "AskFriends")
										{
											step.canAskFriends = true;
											continue;
										}
									}
									
									LockRulesParser.Counts counts = LockRulesParser.Instance.GetDefaultPropertyCountsFromSingleRule(rule);
									
									step.completionTotal = counts.required;
									step.completionAmount = counts.current;
								}
							}
						}
					}
				}
				else if (!child.childrenGroup.ContainsKey("Rules"))
				{
					Debug.LogWarning("No rules");
				}
				
				else 
				{
					List<GSFRuleProperty> rules = child.childrenGroup["Rules"];
					foreach (GSFRuleProperty rule in rules)
					{
						if (step != null)
						{
							if (rule.properties.ContainsKey("Expression"))
							{
								if (rule.properties["Expression"] == "Purchase")
								{
									step.canPurchase = true;
									continue;
								}
								
								if (rule.properties["Expression"] == "AskFriends")
								{
									step.canAskFriends = true;
									continue;
								}
							}
							
							LockRulesParser.Counts counts = LockRulesParser.Instance.GetDefaultPropertyCountsFromSingleRule(rule);
							
							step.completionTotal = counts.required;
							step.completionAmount = counts.current;
						}
					}
				}
			}
		}
		
		UpdateIcons(updateIconsOnly);
		
		if (step != null)
		{
			mission.steps[step.stepPlayerQuest.quest.oid] = step;
		}
		
		mMissions[mission.missionPlayerQuest.quest.oid] = mission;
	}
	
	/// <summary>
	/// Shared json error callback: lowers WaitingCalls for the failed download and refreshes icons,
	/// so the tracker can still draw once nothing else is outstanding.
	/// </summary>
	static void OnJsonError(string path, object param)
	{
		Instance.WaitingCalls--;
		Debugger.LogError("MISSION - Failed Parsing " + path);
		
		Instance.UpdateIcons();
	}
	
	/// <summary>
	/// Reads the mission's json tags, compared in lower case, into its texts and flags. Even with
	/// null content the mission gets its picture and GotJson, so it can still reach the tracker
	/// with its default texts.
	/// </summary>
	void OnMissionJsonLoaded(string path, object pJsonFileContent, object param)
	{
		Instance.WaitingCalls--;
            
		Mission mission = param as Mission;
		
		if (pJsonFileContent != null)
		{					
			foreach (TreeNode child in (pJsonFileContent as TreeNode).children)
			{
			    switch (child.tag.ToLower())
			    {
			        case "mission_title":
			            mission.titleText = child.value.ToString();
			            break;
			
			        case "mission_description":
			            mission.bodyText = child.value.ToString();
			            break;
			
			        case "mission_npc":
			            mission.npcName = child.value.ToString();
			            break;
			
			        case "hint_text":
			            mission.hintText = child.value.ToString();
			            break;
			
			        case "hint_image":
			            mission.hintImageUrl = child.value.ToString();
			            break;
			
			        case "award_text":
			            // The json holds the two characters backslash and n for line breaks; they
			            // become real newlines here.
			            mission.awardText = child.value.ToString().Replace("\\n", "\n");
			            break;
			
			        case "chain_name":
			            mission.chainName = child.value.ToString();
			            break;
			
			        case "show_popup":
			            mission.showPopUp = child.AsBool();
			            break;
			
			        case "script_onclose":
			            mission.scriptOnClose = child.value.ToString();
			            break;
			
			        case "tutorial_arrow":
			            mission.showTutorialArrow = child.AsBool();
			            break;
			    }	
			}
		}
		
		// The tracker takes its texture from imagePic, so one is created for every mission; an NPC
		// name selects that NPC's portrait from the UI skins instead of the mission's image asset.
		mission.imagePic = new UIPicture();
		mission.imagePic.visible = false;

		if (mission.npcName != string.Empty)
		{
		    mission.imagePic.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + mission.npcName + ".png", OnMissionTextureLoaded, null);
		}
		else
		{
		    mission.imagePic.LoadTexture(mission.image, OnMissionTextureLoaded, null);
		}
		mission.GotJson = true;
		
		// Missions from the completed list are set complete before their json loads; they go
		// through CompleteMission here, once their texts are known.
		if (mission.complete)
		{
			CompleteMission(mission);
		}
	}
	
	/// <summary>
	/// Redraws the tracker so the new texture shows; UpdateIcons still waits while calls are
	/// outstanding.
	/// </summary>
	void OnMissionTextureLoaded( object parent, Texture2D texture2d, string path )
	{		
		UpdateIcons();
	}

	/// <summary>
	/// Step json callback; it is static, so it reaches shared state through Instance. Tags other
	/// than those listed are ignored.
	/// </summary>
	static void OnStepJsonLoaded(string path, object pJsonFileContent, object param)
	{
		Instance.WaitingCalls--;
            
		Mission.MissionStep step = param as Mission.MissionStep;
		
		TreeNode root = pJsonFileContent as TreeNode; // Some Json file are wrapped in an extra "mission"
		// When the root is not itself the mission node, the last child tagged mission becomes the
		// root; with no such child, the original root is read.
		if (root != null && root.tag.ToLower() != "mission")
		{
			foreach (TreeNode child in root.children)
			{
			    switch (child.tag.ToLower())
			    {
			        case "mission":
			            root = child;
			            break;
			    }
			}
		}
		
		if (root != null)
		{		
			foreach (TreeNode child in root.children)
			{
			    switch (child.tag.ToLower())
			    {
			        case "mission_title":
			            step.titleText = child.value.ToString();
			            break;
			
			        case "mission_description":
			            step.bodyText = child.value.ToString();
			            break;
			
			        case "mission_npc":
			            step.npcName = child.value.ToString();
			            break;
			
			        case "do_it_button":
			            step.doItButton = child.AsBool();
			            break;
			
			        case "count_visible":
			            step.countVisible = child.AsBool();
			            break;
			            
					case "start_locally":
			            step.startLocally = child.AsBool();
			            break;
			    }
			}
		}
		
		// Once the step has its json, CheckForPopUp may schedule its parent mission's pop-up.
		step.GotJson = true;
		Instance.UpdateIcons();
		Instance.CheckForPopUp(step.parentIndex);
	}
	
	/// <summary>
	/// Sets mShowMission for FrameUpdate only when the mission is new, asks for a pop-up, no
	/// loading screen is active, and every step has its json.
	/// </summary>
	void CheckForPopUp(GSFOID oid)
	{
		Mission mission = Instance.missions[oid];
		if (mission != null && mission.isNew && mission.showPopUp && !AWLoadingScreen.isActive)
		{
			bool allLoaded = true;
			foreach (Mission.MissionStep step in mission.steps.Values)
			{
				if (!step.GotJson)
				{
					allLoaded = false;
				}
			}

			if (allLoaded)
			{          
	            mShowMission = oid;
			}
		}
	}
	
	/// <summary>
	/// Retries a completion parked by Complete. Because the oid is still listed during the retry,
	/// Complete does not add it again, and the removal afterwards drops it whether or not it
	/// matched.
	/// </summary>
	public void CheckPlayerCompletes(GSFOID oid)
	{
		if (mWaitingCompletes.Contains(oid))
		{
			Complete(oid);
			mWaitingCompletes.Remove(oid);
		}
	}
	
	/// <summary>
	/// Reply to the refetch made when waitingMissions reaches zero. Only missions already in
	/// mMissions without player quest data are filled in; each gets a detail request, and together
	/// they get one rule info request. Missions that already have data are skipped, since a mission
	/// can appear in more than one reply.
	/// </summary>
	void GetMissionsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
	{		
		--WaitingCalls;		
		GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		
		if (res.playerMissions == null)
		{
			Debug.LogError("res.playerMissions is null");
			return;
		}
		
		List<GSFOID> allActiveSteps = new List<GSFOID>();
		
		foreach (GSFPlayerQuest quest in res.playerMissions)
		{
			if (!mMissions.ContainsKey(quest.quest.oid))
			{
				continue;
			}
			
			Mission mission = mMissions[quest.quest.oid];
			if (mission.missionPlayerQuest != null)
			{
				continue; // Some quests get multiple responses!
			}			
			
			if (mission == null)
			{
				continue;
			}
			
			mission.missionPlayerQuest = quest;
			allActiveSteps.Add(quest.oid);
			
			++WaitingCalls;
			UserServiceCall( GSFPlayerMessageType.GetPlayerMissionDetail, 
				new GSFGetPlayerMissionDetailSvc.GSFRequest(quest.oid),
				GetMissionDetailsResponseHandler, ErrorHandler);
		}
		
		if (allActiveSteps.Count > 0)
		{
			++WaitingCalls;
			QuestManager.Instance.GetRuleInstanceInfoList(allActiveSteps, true, GetMissionRuleInfoHandler, ErrorHandler);
		}

		UpdateIcons();
	}
	
	/// <summary>
	/// Builds a mission's steps from its detail reply. Steps are ordered by their quest ordinal and
	/// numbered on from mission.currentOrdinal; those numbers pick the Task widgets in
	/// UpdateMissionDetails. Example: quest ordinals 30, 10, 20 give the steps with 10, 20 and 30
	/// the numbers 1, 2 and 3. Steps returned by HandleQuestStep then share one rule info request.
	/// </summary>
	void GetMissionDetailsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--WaitingCalls;	
		GSFGetPlayerMissionDetailSvc.GSFResponse res = (GSFGetPlayerMissionDetailSvc.GSFResponse)response.Body;
		
		if (res.playerMission == null)
		{
			Debug.LogError("playerMission is null");
			return;
		}
		
		if (res.playerMission.quest == null)
		{
			Debug.LogError("playerMission.quest is null");
			return;
		}

		// The indexer throws if the quest oid is not in mMissions; detail requests are only sent
		// after the mission has been stored under it.
		Mission mission = mMissions[res.playerMission.quest.oid];
		mission.missionPlayerQuest = res.playerMission;		
		
		List<StepIndex> stepIndices = new List<StepIndex>();
		int i = 0;
		foreach (GSFPlayerQuest step in res.playerMissionSteps)
		{
			StepIndex stepIndex;
			stepIndex.index = i++;
			stepIndex.ordinal = step.quest.ordinal;
			stepIndices.Add(stepIndex);
		}
		stepIndices.Sort
		(
			delegate(StepIndex index1, StepIndex index2)
			{
				return index1.ordinal.CompareTo(index2.ordinal);
			}
		);
		
		List<GSFOID> failedSteps = new List<GSFOID>();
		for (i = 0; i < stepIndices.Count; i++)
		{
			GSFPlayerQuest step = res.playerMissionSteps[stepIndices[i].index];
			
			Mission.MissionStep missionStep = new Mission.MissionStep();
			
			missionStep.ordinal = mission.currentOrdinal;
			++mission.currentOrdinal;
			missionStep.parentIndex = res.playerMission.quest.oid;

			mission.steps[step.quest.oid] = missionStep;
			missionStep.stepPlayerQuest = step;
			
			// This download only reads the task type; HandleQuestStep downloads the same Treenode
			// asset again for the step's texts and flags.
			if( step.quest.assetMap.ContainsKey( "Treenode" ) && step.quest.assetMap["Treenode"].Count > 0 )
			{
				++WaitingCalls;
				
				GSFAsset json = step.quest.assetMap["Treenode"][0];
				DownloadManager.LoadAsset(json, OnStepQuestDataLoaded, typeof(TreeNode), missionStep, true);
			}
			
			failedSteps.AddRange(HandleQuestStep(res.playerMission, step));
		}
		
		if (failedSteps.Count > 0)
		{
			++WaitingCalls;
			QuestManager.Instance.GetRuleInstanceInfoList(failedSteps, true, GetRuleInfoHandler, ErrorHandler);
		}

		UpdateIcons();
	}
	
	/// <summary>
	/// Marks a step as a minigame when its json has Data with Task_Type equal to minigame; the Do
	/// It script treats it as one only if the step json also set start_locally.
	/// </summary>
	void OnStepQuestDataLoaded(string path, object obj, object param)
	{
		--WaitingCalls;
		
		if (obj != null && obj is TreeNode)
		{
			TreeNode child = (TreeNode)obj;
			TreeNode data = child.GetChild("Data");
			if (data != null)
			{
				TreeNode status = data.GetChild("Task_Type");
				if (status.AsString() == "minigame")
				{
					Mission.MissionStep missionStep = (Mission.MissionStep)param;
					missionStep.isMiniGame = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the newly created player mission and keeps its step ids, so StartQuestResponseHandler
	/// can start each step once the mission start replies.
	/// </summary>
	void CreateMissionResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
	{
		--WaitingCalls;
		
		GSFCreatePlayerMissionSvc.GSFResponse res = (GSFCreatePlayerMissionSvc.GSFResponse)response.Body;
		
		GSFOID playerQuestId = res.playerMissionID;
		
		if (playerQuestId != null)
		{
			++waitingMissions;
			++WaitingCalls;
			QuestManager.Instance.StartQuest(playerQuestId, null, null, null, StartQuestResponseHandler, ErrorHandler);	
			mPlayerMissionStepIds[playerQuestId] = res.playerMissionStepIDs;
		}
		else
		{
			Debug.LogError("playerQuestId is null");
		}
	}
	
	/// <summary>
	/// Reads the player quest id back from the request. Every start raises waitingMissions, and the
	/// missions are fetched again when it returns to zero. Example: one new mission with 3 steps:
	/// the create reply makes it 1, the mission start reply adds 3 and subtracts 1 leaving 3, and
	/// the third step reply brings it to 0. The counter is shared by all starts in flight.
	/// </summary>
	void StartQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
	{
		--WaitingCalls;
		GSFStartQuestSvc.GSFRequest req = request.Body as GSFStartQuestSvc.GSFRequest;
		
		if( mPlayerMissionStepIds.ContainsKey( req.playerQuestId ) )
		{
			foreach (GSFOID questoid in mPlayerMissionStepIds[req.playerQuestId])
			{
				++waitingMissions;
				++WaitingCalls;
				QuestManager.Instance.StartQuest(questoid, null, null, null, StartStepQuestResponseHandler, ErrorHandler);	
			}
		}
		--waitingMissions;
		if( waitingMissions == 0 )
		{
			++WaitingCalls;
			UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
				    	new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 3, MissionHierarchies),
						GetMissionsResponseHandler, ErrorHandler);	    	
		}
	}

	/// <summary>
	/// Step starts from StartQuestResponseHandler and HandleQuestStep reply here; the last
	/// outstanding start triggers the refetch.
	/// </summary>
	void StartStepQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
	{
		--WaitingCalls;
		--waitingMissions;
		if( waitingMissions == 0 )
		{
			++WaitingCalls;
			
			Debug.LogWarning("Getting missions steps");
			UserServiceCall( GSFPlayerMessageType.GetAllPlayerMissions, 
				    	new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 3, MissionHierarchies),
						GetMissionsResponseHandler, ErrorHandler);	    	
		}
	}
	
	/// <summary>
	/// Fills the details window for one mission. A missing body, header or chain text widget stops
	/// the update early; a missing widget inside a step slot skips only that step.
	/// </summary>
	void UpdateMissionDetails(Mission mission)
	{
		UIWidget widget = UIManager.Instance.root.FindWidget("Mission Details"); // Task Window
		if (widget == null)
		{
			Debug.LogError("Task container not found.");
			return;
		}
		
		
		UITextArea bodyText = widget.FindWidget("Body Text") as UITextArea;
		if (bodyText == null)
		{
			Debug.LogError("Could not find body text.");
			return;
		}
		
		bodyText.text = mission.bodyText;
		
		UITextArea headerText = widget.FindWidget("Header Text") as UITextArea;
		if (headerText == null)
		{
			Debug.LogError("Could not find title text.");
			return;
		}
		
		headerText.text = mission.titleText;
		
		UITextArea chainNameText = widget.FindWidget("Goal Chain Text") as UITextArea;
		if (chainNameText == null)
		{
			Debug.LogError("Could not find goal chain text.");
			return;
		}
		
		chainNameText.text = mission.chainName;

		int stepCount = mission.steps.Count;
		// Slots 1 to MAX_STEPS: the nth step in dictionary order fills the Task widget named by
		// its ordinal, and numbers past the step count hide the Task of that number.
		for (int stepNum = 1; stepNum <= Mission.MAX_STEPS; ++stepNum)
		{
			if (stepNum <= stepCount)
			{				
				List<GSFOID> keys = new List<GSFOID>(mission.steps.Keys);
				GSFOID oid = keys[stepNum - 1];
				Mission.MissionStep step = mission.steps[oid];
				
				int ordinal = step.ordinal;
				UIWidget taskWidget = widget.FindWidget("Task " + ordinal.ToString());
				if (taskWidget == null)
				{
					Debug.LogError("Couldn't find Task" + ordinal);
					continue;
				}
				
				UIWidget askFriendsWidget = taskWidget.FindWidget("Ask Friends " + ordinal.ToString());
				if (askFriendsWidget == null)
				{
					Debug.LogError("Couldn't find widget on " + ordinal);
					continue;
				}
				
				UIButton askFriendsButton = askFriendsWidget.FindWidget("Button") as UIButton;
				if (askFriendsButton == null)
				{
					Debug.LogError("Couldn't find ask button on " + ordinal);
					continue;
				}
				
				taskWidget.visible = true;
				askFriendsWidget.visible = !step.complete && step.canAskFriends;
				
				UIWidget doItWidget = taskWidget.FindWidget("Do It " + ordinal.ToString());
				if (doItWidget == null)
				{
					Debug.LogError("Couldn't find do it button on " + ordinal);
					continue;
				}
				
				doItWidget.visible = !step.complete && step.doItButton;
				// With Ask Friends hidden, Do It is moved so its right edge lines up with Ask
				// Friends' right edge.
				if (!askFriendsWidget.visible && doItWidget.visible)
				{
					doItWidget.position = new Vector2(askFriendsWidget.region.right.mAbsolute - doItWidget.region.rect.width, doItWidget.position.y);
				}
				
				UIButton doItButton = doItWidget.FindWidget("Button") as UIButton;
				if (doItButton != null)
				{
					USDoMissionStep doItMission = doItButton.GetScript<USDoMissionStep>();
					if (doItMission != null)
					{
						doItMission.oid = step.stepPlayerQuest.oid;
						doItMission.quest = step.stepPlayerQuest.quest;
						doItMission.description = step.titleText;
						doItMission.isMiniGame = step.isMiniGame && step.startLocally;
					}	
					else
					{
						Debug.LogError("Couldn't find 'Do It!' button script");
					}
				}
				else
				{
					Debug.LogError("Couldn't find 'Do It!' button widget");
				}
				

				UITextArea taskBodyText = taskWidget.FindWidget("Task Body Text") as UITextArea;
				if (taskBodyText == null)
				{
					Debug.LogError("Could not find body text " + ordinal);
				}
				else
				{
					taskBodyText.text = step.bodyText;
				}
				
				UITextArea taskHeaderText = taskWidget.FindWidget("Task Header Text") as UITextArea;
				if (taskHeaderText == null)
				{
					Debug.LogError("Could not find title text " + ordinal);
				}
				else
				{
					taskHeaderText.text = step.titleText;
				}
				
				UIPicture taskPic = taskWidget.FindWidget("Image") as UIPicture;
				if (taskPic == null)
				{
					Debug.LogError("Could not find task icon " + ordinal);
				}
				else if (step.npcName == string.Empty)
				{
					taskPic.visible = true;
					taskPic.LoadTexture(step.image);
				}
				else
				{
					taskPic.visible = false;
				}
				
				UIPicture taskNpcPic = taskWidget.FindWidget("NPC Image") as UIPicture;
				if (taskNpcPic == null)
				{
					Debug.LogError("Could not find NPC icon " + ordinal);
				}
				else if (step.npcName != string.Empty)
				{
					taskNpcPic.visible = true;
					taskNpcPic.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + step.npcName + ".png");
				}
				else
				{
					taskNpcPic.visible = false;
				}
				
				UITextArea reqresultText = taskWidget.FindWidget("CurrentLevelNo") as UITextArea;
				if (reqresultText == null)
				{
					Debug.LogError("Could not find completion level txt " + ordinal);
				}
				else
				{
					// The count shows only for unfinished steps with a total above 1 and
					// countVisible, for example 2/5; the Quantity widget below uses the same test.
					reqresultText.text = (step.complete || step.completionTotal <= 1 || !step.countVisible) ? 
						string.Empty : (step.completionAmount + "/" + step.completionTotal);
				}

				USMissionAskFriends askFriendsScript = askFriendsButton.GetScript<USMissionAskFriends>();
				if (askFriendsScript == null)
				{
					Debug.LogError("No ask friends script!");
				}
				else
				{
					askFriendsScript.oid = step.stepPlayerQuest.oid;
					if (step.image != null)
					{
						askFriendsScript.imageUrl = step.image.fullUrl;	
					}
				}
				
				UIWidget quantity = taskWidget.FindWidget("Quantity");
				if (quantity == null)
				{
					Debug.LogError("Couldn't find quantity widget");
				}
				else
				{
					quantity.visible = !step.complete && step.completionTotal > 1 && step.countVisible;
				}
				
				UIWidget complete = taskWidget.FindWidget("Complete");
				if (complete == null)
				{
					Debug.LogError("Couldn't find completion mark");
				}
				else
				{
					complete.visible = step.complete;
				}
			}
			else
			{
				int ordinal = stepNum;
				UIWidget taskWidget = widget.FindWidget("Task " + ordinal.ToString());
				if (taskWidget == null)
				{
					Debug.LogError("Couldn't find Task" + ordinal);
					continue;
				}
				
				taskWidget.visible = false;
			}
		}

		UpdateMissionIcon(mission, widget);

		UIWidget missionWindow = widget.FindWidget("Mission Window");
		if (missionWindow == null)
		{
			Debug.LogError("Couldn't find Mission Window");
		}
		else
		{
			// The window shrinks by 89 units per missing step: with 1 step the bottom offset is
			// 493 - 89 * 2 = 315, the base top moves 44.5 * 2 = 89, and the close panel sits at
			// 467 - 89 * 2 = 289.
			missionWindow.region.SetBottom(missionWindow.region.bottom.mRelative, 493 - 89 * (Mission.MAX_STEPS - stepCount));
		}		
		
		UIWidget missionDetailsBase = widget.FindWidget("Mission Details Base");
		if (missionDetailsBase == null)
		{
			Debug.LogError("Couldn't find Mission Details Base");
		}
		else
		{
			missionDetailsBase.region.SetTop(missionDetailsBase.region.top.mRelative, (int)(44.5f * (Mission.MAX_STEPS - stepCount)));
		}
		
		UIWidget missionClose = widget.FindWidget("Panel Button");
		if (missionClose == null)
		{
			Debug.LogError("Couldn't find Mission Close");
		}
		else
		{
			missionClose.region.SetTop(missionClose.region.top.mRelative, 467 - 89 * (Mission.MAX_STEPS - stepCount));
		}
		
		// The close button gets the mission's close script and quest oid only when the base widget
		// was found.
		if (missionDetailsBase != null)
		{
			UIWidget closeWidget = widget.FindWidget("Red Button");
			if (closeWidget != null)
			{
				USCloseMissionDetailsButton closeScript = closeWidget.GetScript<USCloseMissionDetailsButton>();
				if (closeScript == null)
				{
					closeScript = closeWidget.AddScript<USCloseMissionDetailsButton>();
				}

				closeScript.script = mission.scriptOnClose;
				closeScript.mission = mission.missionPlayerQuest.quest.oid;
			}
		}
		
		widget.SetDirty();
	}
	
	/// <summary>
	/// Shows either the mission's image or, when it names an NPC, that NPC's portrait, inside the
	/// given parent widget.
	/// </summary>
	void UpdateMissionIcon(Mission mission, UIWidget parent)
	{
		UIPicture missionPic = parent.FindWidget("Mission Icon") as UIPicture;
		if (missionPic != null)
		{
			if (mission.npcName == string.Empty)
			{
				missionPic.visible = true;
				missionPic.LoadTexture(mission.image);
			}
			else
			{
				missionPic.visible = false;
			}
		}
		else
		{
			Debug.LogError("Couldn't find mission icon");
		}
		
		UIPicture missionNPCPic = parent.FindWidget("Mission NPC Icon") as UIPicture;
		if (missionNPCPic != null)
		{
			if (mission.npcName != string.Empty)
			{
				missionNPCPic.visible = true;
				missionNPCPic.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + mission.npcName + ".png");
			}
			else
			{
				missionNPCPic.visible = false;
			}
		}
		else
		{
			Debug.LogError("Couldn't find mission NPC icon");
		}
	}

	void UpdateIcons()
	{
		UpdateIcons(false);
	}

	/// <summary>
	/// Rebuilds the tracker from mMissions. While any call is outstanding it does nothing, so the
	/// tracker changes only on a call made after the counter is back at zero. updateOnly refreshes
	/// the existing grid items instead of repopulating the grid.
	/// </summary>
	void UpdateIcons(bool updateOnly)
	{
		if (WaitingCalls > 0)
		{			
			return;
		}
		
		#region INWORLD ICONS
		UIWidget icons = UIManager.Instance.root.FindWidget("In World Icons");
		if (icons != null)
		{
			icons.visible = false;
		}
		else
		{
			Debugger.LogWarning("Can't find widget \"In World Icons\" , please check it");
		}
		#endregion
		
		UIWidget scroll = UIManager.Instance.root.FindWidget("MissionSW Tracker");
		if (scroll != null)
		{
			scroll.BringToBack();
		}
		else
		{
			Debugger.LogWarning("Can't find widget \"MissionSW Tracker\" , please check it");
		}
		
		// Assigns the display order number
		if(mMissions != null)
		{
			foreach(KeyValuePair<GSFOID,Mission> kvp in mMissions)
			{
				kvp.Value.displayIndex = kvp.Value.queueIndex;	
			}
				
			// Invalid missions get displayIndex 0 and close the gap above them: with indices 1, 2,
			// 3 and mission 2 invalid, mission 3 becomes 2.
			int displayed = 0;
			foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
			{
				if (ValidMission(kvp.Value))
				{
					++displayed;
				}
				else
				{
					foreach(KeyValuePair<GSFOID,Mission> kvp2 in mMissions)
					{
						if( kvp2.Value.displayIndex > kvp.Value.displayIndex )
						{
							kvp2.Value.displayIndex--;
						}
					}
					
					kvp.Value.displayIndex = 0;
				}
			}	
		}
		else
		{
			Debugger.LogWarning("Can't find widget \"MissionGrid\" , please check it");
		}

		if (scroll != null)
		{
			#region SCROLL
			UIWidget missionGrid = scroll.FindWidget("MissionGrid",true);
			if (missionGrid != null)
			{		
				USPopulateTweenGrid populateTweenGrid = missionGrid.GetScript<USPopulateTweenGrid>();
				if (populateTweenGrid != null)
				{
					// Grid items are keyed by create date through DateTime.ToBinary; a mission
					// without a create date uses 0.
					List<KeyValuePair<long, TweenGridItem>> sorting = new List<KeyValuePair<long, TweenGridItem>>();
					foreach (KeyValuePair<GSFOID, Mission> kvp in mMissions)
					{
						if (ValidMission(kvp.Value))
						{							
							TweenGridItem item = new TweenGridItem();
							item.oid = kvp.Key;
		                	item.texture = kvp.Value.imagePic.texture;
		                	item.tooltip = kvp.Value.titleText;
		                	item.onClick = ShowMissionDetails;
							item.isNew = kvp.Value.isNew;
							item.inProgress = kvp.Value.stepComplete;
							long time = kvp.Value.missionPlayerQuest.createDate != null ? kvp.Value.missionPlayerQuest.createDate.Value.ToBinary() : 0;
							sorting.Add(new KeyValuePair<long, TweenGridItem>(time,item));
						}
					}
					
					sorting.Sort(
								delegate(KeyValuePair<long, TweenGridItem> itemPair1, KeyValuePair<long, TweenGridItem> itemPair2)
								{
									//We need to order by CreateDate descending, itemPair1 is the old one, and itemPair2 is the newer
									return itemPair2.Key.CompareTo(itemPair1.Key);
								}
							);
					
					// Numbering uses ++ordinal from 1, so the newest mission gets sortOrdinal 2
					// and the next 3.
					int ordinal = 1;
					foreach(KeyValuePair<long, TweenGridItem> item in sorting)
					{
						item.Value.sortOrdinal = ++ordinal;
						populateTweenGrid.AddGridItem(item.Value);
					}
					
					if (updateOnly)
					{
						populateTweenGrid.UpdateGridItems();
					}
					else
					{
						populateTweenGrid.RepopulateGrid();
					}
				}
				else
				{
					Debugger.LogWarning("Can't find USPopulateTweenGrid \"MissionSW Tracker\" , please check it");
				}
			}
			else
			{
				Debugger.LogWarning("Can't find widget \"MissionGrid\"! Please check it!");
			}
			#endregion
		}
	}
	
	/// <summary>
	/// Tracker click handler: pauses the player before opening the details; HideMission resumes it.
	/// </summary>
	void ShowMissionDetails(UIWidget widget, GSFOID oid)
	{
		USPausePlayer.PausePlayer();	
		ShowMission(oid);
	}
	
	/// <summary>
	/// A mission reaches the tracker only when unfinished, with its json and rule info, and with
	/// every unfinished step also having both.
	/// </summary>
	public bool ValidMission(Mission mission)
	{
		if (mission.complete)
		{
			return false;
		}
			
		if (!(mission.GotJson && mission.GotRuleInfo))
		{
			return false;
		}
		
		bool foundValid = true;
		foreach (KeyValuePair<GSFOID, Mission.MissionStep> subKVP in mission.steps)
		{
			Mission.MissionStep step = subKVP.Value;
			
			if (!(step.GotJson && step.GotRuleInfo))
			{
				if (!step.complete)
				{
					foundValid = false;
				}
			}
		}
		
		if (!foundValid)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Every failed request routed here lowers WaitingCalls and clears AlreadyCompletingMission, so
	/// a failed completion does not block later ones.
	/// </summary>
	protected override void ErrorHandler( GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext )
	{
        AlreadyCompletingMission = false;
		--WaitingCalls;
		
		base.ErrorHandler(session, response, request);
	}
	
	/// <summary>
	/// Client-side state of one mission, filled from several replies; GotJson and GotRuleInfo mark
	/// which of them have arrived.
	/// </summary>
	public class Mission
	{
        /// <summary>
        /// UpdateMissionDetails sizes the details window from MAX_STEPS minus the step count.
        /// </summary>
        public const int MAX_STEPS = 3;
        public const int MAX_AWARDS = 4;
		
		public string bodyText = "Your mission, should you choose to accept it...";
		public string titleText = "Top Secret Mission";
		public string npcName = string.Empty;
		public string hintText = string.Empty;
		public string hintImageUrl = string.Empty;
		public string awardText = string.Empty;
		public string chainName = string.Empty;
		public string scriptOnClose = string.Empty;

		/// <summary>
		/// Steps keyed by their quest oid; dictionary order decides which step fills which slot in
		/// UpdateMissionDetails.
		/// </summary>
		public Dictionary<GSFOID, Mission.MissionStep> steps = new Dictionary<GSFOID, Mission.MissionStep>();
		public GSFPlayerQuest missionPlayerQuest;
		public GSFAsset image;

		public UIPicture imagePic;
		
		public bool showPopUp = false;
		public bool showTutorialArrow = false;
		/// <summary>
		/// queueIndex comes from mQueueIndex when the mission is created and MoveToFront renumbers
		/// it; UpdateIcons recomputes displayIndex from it.
		/// </summary>
		public int queueIndex;
		public int displayIndex;
		public bool isNew;
		public bool complete;
		/// <summary>
		/// Set by CompleteStep and cleared by ShowMission; shown as the tracker item's inProgress
		/// flag.
		/// </summary>
		public bool stepComplete;
		public bool GotRuleInfo;
		public bool GotJson;
		public bool cancelling;
		
		/// <summary>
		/// Next number GetMissionDetailsResponseHandler gives to a step.
		/// </summary>
		public int currentOrdinal = 1;
		
		public List<MissionAward> awards = new List<MissionAward>();
		
		public class MissionAward
		{
			public int amount;
			public string awardUrl = string.Empty;
		}

		public class MissionStep
		{
			public bool doItButton = false;
			public string bodyText = "Do something";
			public string titleText = "You have to do something";
			public string npcName = string.Empty;
			public GSFPlayerQuest stepPlayerQuest;
			public GSFAsset image;
			/// <summary>
			/// Quest oid of the parent mission, the key into mMissions.
			/// </summary>
			public GSFOID parentIndex;
			/// <summary>
			/// Replaced by ParseProperty from rule info, or set equal to each other by
			/// CompleteStep.
			/// </summary>
			public int completionTotal = 99;
			public int completionAmount = 55;
			
			public bool complete = false;
			public bool canPurchase = false;
			public bool canAskFriends = false;
			public bool GotRuleInfo;
			public bool GotJson;
			public bool countVisible = true;
			
			/// <summary>
			/// Number from 1 that picks the step's Task widgets.
			/// </summary>
			public int ordinal = 0;
			public bool startLocally = false;
			public bool isMiniGame = false;
		}
	}
	
	/// <summary>
	/// Pairs a step's position in the detail reply with its quest ordinal, so steps can be sorted
	/// without reordering the reply list.
	/// </summary>
	private struct StepIndex
	{
		public int index;
		public int ordinal;
	}
	
	private const string mLayout = "UI/Layouts/Task/Missions_Layout.txt";
	private const string mGoalGridLayout = "UI/Layouts/MissionSW_Tracker_Layout.txt";
	
	/// <summary>
	/// Quest hierarchy filter sent with every mission fetch and with the new-quest check.
	/// </summary>
	private readonly List<string> MissionHierarchies = new List<string>() { "Activity.Goal"};
	private bool mIsLoaded = false;
	private bool mShowIconsWhenLoaded = false;
	/// <summary>
	/// Last queueIndex handed out; reset together with mMissions in Activate, Deactivate and
	/// AbandonQuestHandler.
	/// </summary>
	private int mQueueIndex = 0;
	/// <summary>
	/// Step ids of player missions created here, keyed by player mission id and read by
	/// StartQuestResponseHandler.
	/// </summary>
	private Dictionary<GSFOID, List<GSFOID>> mPlayerMissionStepIds = new Dictionary<GSFOID, List<GSFOID>>();
	private Dictionary<GSFOID, Mission> mMissions = new Dictionary<GSFOID, Mission>();
	
	private Mission mCompletedMission = null;
	private List<GSFOID> mPendingInvites = new List<GSFOID>();
	private List<GSFOID> mAcceptedInvites = new List<GSFOID>();
	/// <summary>
	/// Player quest oids whose completion arrived before they could be matched.
	/// </summary>
	private List<GSFOID> mWaitingCompletes = new List<GSFOID>();
	private List<GSFOID> mAlreadyCompleted = new List<GSFOID>();
	
	/// <summary>
	/// Outstanding quest start calls; reaching zero triggers the refetch of missions.
	/// </summary>
	private int waitingMissions = 0;
	private int mWaitingCalls = 0;
	private bool mCanCompleteMissions = true;
	private bool mAlreadyCompletingMission = false;
	private bool alreadyActivated = false;
	/// <summary>
	/// Outstanding abandon calls from CancelMission.
	/// </summary>
	private int mAbandoning = 0;
	
	private bool mXPRemoved = false;//FreeMode
	
	/// <summary>
	/// Missions waiting while completion is blocked or busy, drained one per frame by FrameUpdate.
	/// </summary>
	private Queue<Mission> mMissionsToComplete = new Queue<Mission>();
	/// <summary>
	/// Quest oid of the mission whose pop-up FrameUpdate should open.
	/// </summary>
	private GSFOID mShowMission = null;
	
	CallbackDelegate<GSFGetPlayerMissionsSvc.GSFResponse> mGetAnyMission;
	CallbackDelegate<Notification> mQuestCompleteCallbacks;
	
	/// <summary>
	/// Mission dequeued by FrameUpdate and waiting for the QueuedMission notification.
	/// </summary>
	Mission mSavedMission = null;
	
}

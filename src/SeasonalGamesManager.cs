/*
 * Keeps the player's missions in the "Activity.Seasonal" hierarchy in step with the server and
 * ties each mission step to an item handler in the game. Activate starts a chain of asynchronous
 * service calls. Completed missions are finalized first. Available and accepted missions are then
 * started, and missing missions are created and started. Started missions and their steps are
 * loaded next, pending steps are started, and each step's server code is read from a downloaded
 * TreeNode asset. Each stage counts its outstanding replies in mPendingCallbacks and moves to the
 * next stage when an answer, success or error, brings that count to zero. Handlers given to
 * SetHandler while this runs are cached and applied again by NotifySeasonalItems at the end.
 * ActivateItem submits a step's item and raises waitingForAward until an award or error reply
 * arrives.
 */
using System.Collections.Generic;

public class SeasonalGamesManager : BaseCommunicationManager
{
	public static readonly SeasonalGamesManager Instance = new SeasonalGamesManager();
	
	/// <summary>
	/// ActivateItem sets this, and CompleteNotifiedMissionStepHandler or QuestItemErrorHandler
	/// clears it.
	/// </summary>
	public bool waitingForAward { get { return mWaitingForAward; } }
	
	public void Activate()
	{
		// A second call while active does nothing, so the quest-completed listener is added once
		// and loading begins only once.
		if (!mActive)
		{
			mActive = true;
			// Stays true until NotifySeasonalItems finishes the chain; while it is set, the
			// CompleteNotifiedMission handlers skip their rescan.
			mInitializing = true;
			
			NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), QuestCompletionHandler);
			
			GetCompletedMissions();
		}
	}
	
	/// <summary>
	/// Besides removing the listener, this drops the handlers cached by SetHandler, so callers must
	/// register them again after the next Activate.
	/// </summary>
	public void Deactivate()
	{
		if (mActive)
		{
			mActive = false;
			mInitializing = false;
			
			NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), QuestCompletionHandler);
			
			mPlayerMissionIds.Clear();
			mItemHandlersData.Clear();
			mMissions.Clear();
		}
	}
	
	/// <summary>
	/// Searches the missions of the given type for the first step whose ordinal equals stepNumber,
	/// stores the handler there and enables it only if that step is STARTED. A null handler clears
	/// the step's handler. With cache set, the request is also remembered per step number and type,
	/// replacing any earlier one, so NotifySeasonalItems can apply it once the steps are loaded.
	/// </summary>
	public void SetHandler(int stepNumber, string type, LDSeasonalItemHandler itemHandler, bool cache)
	{
		bool itemFound = false;
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			if (mission.Value.mType == type)
			{
				foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
				{
					if (missionStep.Value.mStepNumber == stepNumber)
					{
						missionStep.Value.mItemHandler = itemHandler;
						
						if (itemHandler != null)
						{
							itemHandler.SetActive(missionStep.Value.mPlayerQuest.questStateName == GSFQuestState.GSFValue.STARTED.ToString());
						}
						
						itemFound = true;
						break;
					}
				}
				
				// The outer loop stops only after a match, so a later mission of the same type is
				// still searched when an earlier one lacks this step.
				if (itemFound)
				{
					break;
				}
			}
		}

		if (cache)
		{
			ItemHandlerData handlerData = mItemHandlersData.Find(delegate(ItemHandlerData data)
			{
				return data.mStepNumber == stepNumber && data.mType == type;
			});
			
			if (handlerData != null)
			{
				handlerData.mItemHandler = itemHandler;
			}
			else
			{
				handlerData = new ItemHandlerData();
				handlerData.mStepNumber = stepNumber;
				handlerData.mType = type;
				handlerData.mItemHandler = itemHandler;
				
				mItemHandlersData.Add(handlerData);
			}
		}
		
		// Only uncached calls report a missing step; a cached call made before loading ends is
		// expected to miss.
		if (!itemFound && !cache)
		{
			Debugger.LogError("Mission step " + stepNumber + " for mission type " + type + " not found");
		}
	}
	
	/// <summary>
	/// Sends the step's item to the server, identified by its player quest, its quest and the
	/// server code read from the step's TreeNode asset.
	/// </summary>
	public void ActivateItem(int stepNumber, string type)
	{
		HUDManager.MenuState currentMenu = HUDManager.Instance.GetCurrentMenu();
		
		// Because && binds tighter than ||, this returns when the menu is anything other than
		// state 0, Task or TutorialArrow, or when any of the listed blocking activities is
		// running.
		if (currentMenu != 0 && currentMenu != HUDManager.MenuState.Task && currentMenu != HUDManager.MenuState.TutorialArrow
			|| USDressingArea.loading || USNpcTeleport.Active
			|| RewardSequenceManager.Instance.isActive || QuestManager.Instance.isMultiplayerRunning)
		{
			return;
		}
		
		bool itemFound = false;
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			if (mission.Value.mType == type)
			{
				foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
				{
					if (missionStep.Value.mStepNumber == stepNumber)
					{
						GSFObjectPosition position = new GSFObjectPosition();
						position.x = 0;
						position.y = 0;
						position.z = 0;
						// The item is always submitted at the origin, with a count of 1.
						QuestManager.Instance.AddQuestItem(missionStep.Value.mPlayerQuest.oid, missionStep.Value.mPlayerQuest.quest.oid,
							null, missionStep.Value.mServerCode, 1, null, null, position,
							null, null, null, null, null, QuestItemErrorHandler);
						
						// Stays true until the award arrives in CompleteNotifiedMissionStepHandler
						// or an error reaches QuestItemErrorHandler.
						mWaitingForAward = true;
						
						itemFound = true;
						break;
					}
				}
				
				if (itemFound)
				{
					break;
				}
			}
		}
		
		if (!itemFound)
		{
			Debugger.LogError("Mission step " + stepNumber + " for mission type " + type + " not found");
		}
	}
	
	/// <summary>
	/// One entry of mMissions, keyed by the mission's quest oid. mType holds the third
	/// rule-property component, and mSteps is keyed by each step's quest oid.
	/// </summary>
	class Mission
	{
		public string mType;
		public GSFPlayerQuest mPlayerQuest;
		public Dictionary<GSFOID, MissionStep> mSteps;
	}
	
	/// <summary>
	/// mStepNumber is the step quest's ordinal. mServerCode stays null until MissionStepDataHandler
	/// parses it.
	/// </summary>
	class MissionStep
	{
		public int mStepNumber;
		public GSFOID mServerCode;
		public GSFPlayerQuest mPlayerQuest;
		public LDSeasonalItemHandler mItemHandler;
	}
	
	/// <summary>
	/// A SetHandler request made with cache set, kept so it can be replayed after loading.
	/// </summary>
	class ItemHandlerData
	{
		public int mStepNumber;
		public string mType;
		public LDSeasonalItemHandler mItemHandler;
	}
	
	/// <summary>
	/// If the completed quest is a whole mission, the mission is removed and its details are
	/// fetched, so it is finalized the same way as during loading. If it is a step that has a
	/// handler, the step is completed on the server, marked COMPLETED locally and its handler is
	/// disabled. A step without a handler is only counted as found.
	/// </summary>
	private void QuestCompletionHandler(Notification notification)
	{
		bool foundQuest = false;
		
		if (notification.notificationType == NotificationTypes.QuestCompleted)
		{
			foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
			{
				if (mission.Value.mPlayerQuest.oid == notification.objectId)
				{
					mMissions.Remove(mission.Key);
					// Raises the counter for this detail request, so
					// GetCompletedMissionDetailsHandler's closing decrement stays balanced and its
					// chain ends in GetActiveMissions.
					++mPendingCallbacks;
					UserServiceCall(GSFMessages.GSFGetPlayerMissionDetailSvc, new GSFGetPlayerMissionDetailSvc.GSFRequest(notification.objectId),
						GetCompletedMissionDetailsHandler, GetCompletedMissionDetailsErrorHandler);

					foundQuest = true;
				}
				else
				{
					foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
					{
						if (missionStep.Value.mPlayerQuest.oid == notification.objectId)
						{
							if (missionStep.Value.mItemHandler != null)
							{
								QuestManager.Instance.CompleteQuest(notification.objectId, missionStep.Key, null, 
									CompleteNotifiedMissionStepHandler, QuestItemErrorHandler);
							
								missionStep.Value.mPlayerQuest.questStateName = GSFQuestState.GSFValue.COMPLETED.ToString();
							
								missionStep.Value.mItemHandler.SetActive(false);
							}
							
							foundQuest = true;
							break;
						}
					}
				}
				
				if (foundQuest)
				{
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Once loading has finished, a completed mission restarts the scan from CheckForNewMissions to
	/// pick up missions that may now be available.
	/// </summary>
	private void CompleteNotifiedMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if (!mInitializing)
		{
			CheckForNewMissions();
		}
	}
	
	private void CompleteNotifiedMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		if (!mInitializing)
		{
			CheckForNewMissions();
		}
	}
	
	/// <summary>
	/// Shows a QuestGiftUI for each award with a positive delta and stops the running reward
	/// sequence first. For awards that carry a player item, the asset's assetMap is copied onto the
	/// item before display. mWaitingForAward is cleared whether or not any award was valid.
	/// </summary>
	private void CompleteNotifiedMissionStepHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFCompleteQuestSvc.GSFResponse completeQuestResponse = (GSFCompleteQuestSvc.GSFResponse) response.Body;
		
		bool awardSetFound = false;
		
		if (completeQuestResponse.awardSet.Count > 0)
		{
			foreach (GSFQuestAwardElement award in completeQuestResponse.awardSet)
			{
				if (award.playerItem != null && award.delta > 0)
				{
					award.playerItem.item.assetMap = award.asset.assetMap;

					RewardSequenceAsyncManager.Instance.StopSequence();

					QuestGiftUI giftUI = new QuestGiftUI();
					giftUI.Load(award);
					
					awardSetFound = true;
				}
				else if (award.playerItem == null && award.delta > 0)
				{
					RewardSequenceAsyncManager.Instance.StopSequence();

					QuestGiftUI giftUI = new QuestGiftUI();
					giftUI.Load(award);

					awardSetFound = true;
				}
			}
		}
		
		if (!awardSetFound)
		{
			Debugger.LogWarning("No valid award was received");
		}
		
		mWaitingForAward = false;
	}
	
	/// <summary>
	/// Any failure of an item submission or step completion ends the wait for an award.
	/// </summary>
	private void QuestItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		mWaitingForAward = false;
	}
	
	/// <summary>
	/// First stage of loading: ask for the player's COMPLETED missions in the seasonal hierarchy.
	/// </summary>
	private void GetCompletedMissions()
	{
		UserServiceCall(GSFMessages.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(100, 0, GSFPlayerQuestState.COMPLETED, MissionHierarchies),
			GetCompletedMissionsHandler, GetCompletedMissionsErrorHandler);
	}
	
	/// <summary>
	/// The counter is reset and then raised once per completed mission whose details are requested,
	/// and any local entry for that mission is dropped. For example, two completed missions give a
	/// count of 2. With none, loading moves straight to GetActiveMissions.
	/// </summary>
	private void GetCompletedMissionsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionsSvc.GSFResponse getPlayerMissionsResponse = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		
		mPendingCallbacks = 0;
		
		foreach (GSFPlayerQuest playerMission in getPlayerMissionsResponse.playerMissions)
		{
			++mPendingCallbacks;
			UserServiceCall(GSFMessages.GSFGetPlayerMissionDetailSvc, new GSFGetPlayerMissionDetailSvc.GSFRequest(playerMission.oid),
				GetCompletedMissionDetailsHandler, GetCompletedMissionDetailsErrorHandler);
			
			if (mMissions.ContainsKey(playerMission.quest.oid))
			{
				mMissions.Remove(playerMission.quest.oid);
			}
		}
		
		if (mPendingCallbacks == 0)
		{
			GetActiveMissions();
		}
	}
	
	/// <summary>
	/// A failure here skips the finalization of completed missions and goes on loading.
	/// </summary>
	private void GetCompletedMissionsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		GetActiveMissions();
	}
	
	/// <summary>
	/// Each COMPLETED step, and then the mission itself, is completed through CompleteQuest, and
	/// each call adds one to the counter. The final decrement removes this detail reply's own
	/// count. For example, with a count of 2 and one completed step: 2 + 1 + 1 - 1 = 3, which is
	/// the other mission's detail reply plus two completion replies.
	/// </summary>
	private void GetCompletedMissionDetailsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionDetailSvc.GSFResponse getPlayerMissionDetailResponse = (GSFGetPlayerMissionDetailSvc.GSFResponse)response.Body;
		
		foreach (GSFPlayerQuest playerMissionStep in getPlayerMissionDetailResponse.playerMissionSteps)
		{
			if (playerMissionStep.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString())
			{
				++mPendingCallbacks;
				QuestManager.Instance.CompleteQuest(playerMissionStep.oid, playerMissionStep.quest.oid, null, CompleteMissionHandler, CompleteMissionErrorHandler);
			}
		}
		
		++mPendingCallbacks;
		QuestManager.Instance.CompleteQuest(getPlayerMissionDetailResponse.playerMission.oid, getPlayerMissionDetailResponse.playerMission.quest.oid, null, CompleteMissionHandler, CompleteMissionErrorHandler);
		
		--mPendingCallbacks;
		
		if (mPendingCallbacks == 0)
		{
			GetActiveMissions();
		}
	}
	
	private void GetCompletedMissionDetailsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetActiveMissions();
		}
	}
	
	/// <summary>
	/// Each completion reply, success or error, counts down, and the last one moves on to
	/// GetActiveMissions.
	/// </summary>
	private void CompleteMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetActiveMissions();
		}
	}
	
	private void CompleteMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetActiveMissions();
		}
	}
	
	/// <summary>
	/// The AVAILABLE and ACCEPTED queries go out together, so the counter starts at 2. The id list
	/// is cleared first so that ids from an earlier stage are not started again.
	/// </summary>
	private void GetActiveMissions()
	{
		mPendingCallbacks = 2;
		mPlayerMissionIds.Clear();
		UserServiceCall(GSFMessages.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(100, 0, GSFPlayerQuestState.AVAILABLE, MissionHierarchies),
			GetActiveMissionsHandler, GetActiveMissionsErrorHandler);

		UserServiceCall(GSFMessages.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(100, 0, GSFPlayerQuestState.ACCEPTED, MissionHierarchies),
			GetActiveMissionsHandler, GetActiveMissionsErrorHandler);
	}
	
	/// <summary>
	/// Both queries add their ids to the same list, and whichever reply comes second starts the
	/// missions.
	/// </summary>
	private void GetActiveMissionsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionsSvc.GSFResponse getMissionsResponse = (GSFGetPlayerMissionsSvc.GSFResponse) response.Body;

		foreach (GSFPlayerQuest playerMission in getMissionsResponse.playerMissions)
		{
			mPlayerMissionIds.Add(playerMission.oid);
		}
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			StartActiveMissions();
		}
	}

	private void GetActiveMissionsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			StartActiveMissions();
		}
	}

	/// <summary>
	/// Starts every collected mission. With none, it continues to CheckForNewMissions directly,
	/// since no reply would count down.
	/// </summary>
	private void StartActiveMissions()
	{
		mPendingCallbacks = 0;
		
		foreach (GSFOID missionId in mPlayerMissionIds)
		{
			++mPendingCallbacks;
			QuestManager.Instance.StartQuest(missionId, null, null, null, StartActiveMissionHandler, StartActiveMissionErrorHandler);
		}
		
		if (mPendingCallbacks == 0)
		{
			CheckForNewMissions();
		}
	}
	
	private void StartActiveMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			CheckForNewMissions();
		}
	}
	
	private void StartActiveMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			CheckForNewMissions();
		}
	}
	
	/// <summary>
	/// STARTED missions are stored before the hierarchy's mission list is requested, so
	/// GetNewMissionsHandler can skip missions the player already has.
	/// </summary>
	private void CheckForNewMissions()
	{
		UserServiceCall(GSFMessages.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(100, 0, GSFPlayerQuestState.STARTED, MissionHierarchies),
			GetInitiallyStartedMissionsHandler, GetInitiallyStartedMissionsErrorHandler);
	}
	
	/// <summary>
	/// After adding the started missions it always continues, and the error handler does the same.
	/// </summary>
	private void GetInitiallyStartedMissionsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionsSvc.GSFResponse getMissionsResponse = (GSFGetPlayerMissionsSvc.GSFResponse) response.Body;
		
		foreach (GSFPlayerQuest playerMission in getMissionsResponse.playerMissions)
		{
			AddMission(playerMission);
		}
		
		GetNewMissions();
	}
	
	private void GetInitiallyStartedMissionsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		GetNewMissions();
	}
	
	private void GetNewMissions()
	{
		QuestManager.Instance.GetQuestsByHierarchy(MissionHierarchies, false, GetNewMissionsHandler, GetNewMissionsErrorHandler);
	}
	
	/// <summary>
	/// Creates a player mission for each hierarchy mission that is not yet in mMissions, which is
	/// keyed by quest oid. The new ids are collected in the cleared list, and all of them are
	/// started after the last create reply. If every mission already exists, it goes straight to
	/// GetStartedMissions.
	/// </summary>
	private void GetNewMissionsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetCmsMissionsSvc.GSFResponse getMissionsResponse = (GSFGetCmsMissionsSvc.GSFResponse)response.Body;
		
		mPendingCallbacks = 0;
		mPlayerMissionIds.Clear();
		
		foreach (GSFQuest mission in getMissionsResponse.missions)
		{
			if (!mMissions.ContainsKey(mission.oid))
			{
				++mPendingCallbacks;
				QuestManager.Instance.CreatePlayerMission(mission.oid, CreateMissionHandler, CreateMissionErrorHandler);
			}
		}
		
		if (mPendingCallbacks == 0)
		{
			GetStartedMissions();
		}
	}
	
	private void GetNewMissionsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		GetStartedMissions();
	}
	
	private void CreateMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFCreatePlayerMissionSvc.GSFResponse createPlayerMissionResponse = (GSFCreatePlayerMissionSvc.GSFResponse) response.Body;
		
		// A repeated id is logged and not added, so each created mission is started once.
		if (!mPlayerMissionIds.Contains(createPlayerMissionResponse.playerMissionID))
		{
			mPlayerMissionIds.Add(createPlayerMissionResponse.playerMissionID);
		}
		else
		{
			Debugger.LogWarning("Player mission " + createPlayerMissionResponse.playerMissionID + " already received");
		}
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			StartCreatedMissions();
		}
	}
	
	private void CreateMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			StartCreatedMissions();
		}
	}
	
	/// <summary>
	/// Same counting pattern as StartActiveMissions, ending in GetStartedMissions.
	/// </summary>
	private void StartCreatedMissions()
	{
		mPendingCallbacks = 0;
		
		foreach (GSFOID missionId in mPlayerMissionIds)
		{
			++mPendingCallbacks;
			QuestManager.Instance.StartQuest(missionId, null, null, null, StartCreatedMissionHandler, StartCreatedMissionErrorHandler);
		}
		
		if (mPendingCallbacks == 0)
		{
			GetStartedMissions();
		}
	}
	
	private void StartCreatedMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetStartedMissions();
		}
	}
	
	private void StartCreatedMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetStartedMissions();
		}
	}
	
	/// <summary>
	/// This second STARTED query picks up the missions just created and started; AddMission ignores
	/// those already stored.
	/// </summary>
	private void GetStartedMissions()
	{
		UserServiceCall(GSFMessages.GSFGetPlayerMissionsSvc, new GSFGetPlayerMissionsSvc.GSFRequest(100, 0, GSFPlayerQuestState.STARTED, MissionHierarchies),
			GetStartedMissionsHandler, GetStartedMissionsErrorHandler);
	}
	
	private void GetStartedMissionsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionsSvc.GSFResponse getMissionsResponse = (GSFGetPlayerMissionsSvc.GSFResponse) response.Body;
		
		foreach (GSFPlayerQuest playerMission in getMissionsResponse.playerMissions)
		{
			AddMission(playerMission);
		}
		
		ProcessMissions();
	}
	
	private void GetStartedMissionsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		ProcessMissions();
	}
	
	/// <summary>
	/// Keeps the first entry for each quest oid. With components [a, b, c] the type is c. With
	/// fewer than three components the type stays empty, so SetHandler and ActivateItem match it
	/// only for an empty type.
	/// </summary>
	private void AddMission(GSFPlayerQuest playerQuest)
	{
		if (!mMissions.ContainsKey(playerQuest.quest.oid))
		{
			Mission mission = new Mission();
			
			if (playerQuest.quest.ruleProperty.components.Count >= 3)
			{
				mission.mType = playerQuest.quest.ruleProperty.components[2];
			}
			else
			{
				mission.mType = string.Empty;
				Debugger.LogError("Mission type (3rd component) not found for " + playerQuest.quest.oid);
			}
			
			mission.mPlayerQuest = playerQuest;
			mission.mSteps = new Dictionary<GSFOID, MissionStep>();
			
			mMissions.Add(playerQuest.quest.oid, mission);
		}
	}
	
	/// <summary>
	/// Requests details for every stored mission, with one count per mission.
	/// </summary>
	private void ProcessMissions()
	{
		mPendingCallbacks = 0;
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			++mPendingCallbacks;
			UserServiceCall(GSFMessages.GSFGetPlayerMissionDetailSvc, new GSFGetPlayerMissionDetailSvc.GSFRequest(mission.Value.mPlayerQuest.oid),
				GetMissionDetailsHandler, GetMissionDetailsErrorHandler);
		}
	}
	
	/// <summary>
	/// Builds one MissionStep per returned step, using the quest ordinal as its number. The server
	/// code and handler are filled in later by MissionStepDataHandler and SetHandler.
	/// </summary>
	private void GetMissionDetailsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMissionDetailSvc.GSFResponse getPlayerMissionDetailResponse = (GSFGetPlayerMissionDetailSvc.GSFResponse)response.Body;
		
		if (mMissions.ContainsKey(getPlayerMissionDetailResponse.playerMission.quest.oid))
		{
			foreach (GSFPlayerQuest playerMissionStep in getPlayerMissionDetailResponse.playerMissionSteps)
			{
				MissionStep missionStep = new MissionStep();
				missionStep.mStepNumber = playerMissionStep.quest.ordinal;
				missionStep.mServerCode = null;
				missionStep.mPlayerQuest = playerMissionStep;
				missionStep.mItemHandler = null;
				
				// A step oid already present, for example if details for the same mission arrive
				// twice, keeps its stored step.
				if (!mMissions[getPlayerMissionDetailResponse.playerMission.quest.oid].mSteps.ContainsKey(playerMissionStep.quest.oid))
				{
					mMissions[getPlayerMissionDetailResponse.playerMission.quest.oid].mSteps.Add(playerMissionStep.quest.oid, missionStep);
				}
			}
		}
		else
		{
			Debugger.LogError("Mission " + getPlayerMissionDetailResponse.playerMission.quest.oid + " not found");
		}
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			ProcessMissionSteps();
		}
	}
	
	/// <summary>
	/// A failed detail request leaves that mission with no steps but still counts down.
	/// </summary>
	private void GetMissionDetailsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			ProcessMissionSteps();
		}
	}
	
	/// <summary>
	/// Starts every step that is still AVAILABLE or ACCEPTED. Steps that are STARTED or COMPLETED
	/// are left as they are. With nothing to start it goes on to GetMissionStepsData.
	/// </summary>
	private void ProcessMissionSteps()
	{
		mPendingCallbacks = 0;
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
			{
				if (missionStep.Value.mPlayerQuest.questStateName == GSFQuestState.GSFValue.AVAILABLE.ToString()
					|| missionStep.Value.mPlayerQuest.questStateName == GSFQuestState.GSFValue.ACCEPTED.ToString())
				{
					++mPendingCallbacks;
					QuestManager.Instance.StartQuest(missionStep.Value.mPlayerQuest.oid, null, null, null,
						StartMissionStepHandler, StartMissionStepErrorHandler);
				}
			}
		}
		
		if (mPendingCallbacks == 0)
		{
			GetMissionStepsData();
		}
	}
	
	/// <summary>
	/// The step is found through the playerQuestId of the original request, because the reply body
	/// is not read. It is marked STARTED locally so that SetHandler enables its handler later.
	/// </summary>
	private void StartMissionStepHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFStartQuestSvc.GSFRequest startQuestRequest = (GSFStartQuestSvc.GSFRequest)request.Body;
		
		bool playerQuestFound = false;
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
			{
				if (missionStep.Value.mPlayerQuest.oid == startQuestRequest.playerQuestId)
				{
					missionStep.Value.mPlayerQuest.questStateName = GSFQuestState.GSFValue.STARTED.ToString();
					playerQuestFound = true;
					break;
				}
			}
			
			if (playerQuestFound)
			{
				break;
			}
		}
		
		if (!playerQuestFound)
		{
			Debugger.LogWarning("Player mission step " + startQuestRequest.playerQuestId + " not found");
		}

		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetMissionStepsData();
		}
	}
	
	private void StartMissionStepErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			GetMissionStepsData();
		}
	}
	
	/// <summary>
	/// Takes the first "Treenode" asset of each step. A step without one is logged and keeps a null
	/// server code.
	/// </summary>
	private void GetMissionStepsData()
	{
		List<TextAssetData> textAssetDataList = new List<TextAssetData>();
		
		foreach (KeyValuePair<GSFOID, Mission> mission in mMissions)
		{
			foreach (KeyValuePair<GSFOID, MissionStep> missionStep in mission.Value.mSteps)
			{
				if (missionStep.Value.mPlayerQuest.quest.assetMap.ContainsKey("Treenode") && missionStep.Value.mPlayerQuest.quest.assetMap["Treenode"].Count > 0)
				{
					GSFAsset textAsset = missionStep.Value.mPlayerQuest.quest.assetMap["Treenode"][0];

					TextAssetData textAssetData = new TextAssetData();
					textAssetData.textAsset = textAsset;
					textAssetData.missionStep = missionStep.Value;

					textAssetDataList.Add(textAssetData);
				}
				else
				{
					Debugger.LogError("Mission step " + missionStep.Key + " is missing JSON data");
				}
			}
		}
		
		// The counter is set to the full count before any load is issued, so a load that completes
		// during the loop cannot reach zero early.
		mPendingCallbacks = textAssetDataList.Count;
		
		if (mPendingCallbacks > 0)
		{
			foreach (TextAssetData textAssetData in textAssetDataList)
			{
				DownloadManager.LoadAsset(textAssetData.textAsset, MissionStepDataHandler, typeof(TreeNode), textAssetData.missionStep,
					false, false, MissionStepDataErrorHandler);
			}
		}
		else
		{
			// With no assets to load, loading ends at once.
			NotifySeasonalItems();
		}
	}
	
	/// <summary>
	/// Reads the ServerCode child of the loaded tree as a long; for example, the text "42" becomes
	/// GSFOID(42). A missing or non-numeric child leaves mServerCode null. Every reply counts down,
	/// even when parsing fails.
	/// </summary>
	private void MissionStepDataHandler(string path, object obj, object param)
	{
		MissionStep missionStep = (MissionStep)param;
		
		if (obj != null && obj is TreeNode)
		{
			long code = 0;
			TreeNode root = (TreeNode)obj;
			TreeNode child = root.GetChild("ServerCode");
			
			if (child != null && long.TryParse(child.AsString(), out code))
			{
				missionStep.mServerCode = new GSFOID(code);
			}
			else
			{
				Debugger.LogError("Invalid or missing server code for step " + missionStep.mPlayerQuest.quest.oid);
			}
		}
		else
		{
			Debugger.LogError("Invalid or missing JSON file for step " + missionStep.mPlayerQuest.quest.oid);
		}
		
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			NotifySeasonalItems();
		}
	}
	
	/// <summary>
	/// A failed download still counts down, so NotifySeasonalItems runs once every load has
	/// answered.
	/// </summary>
	private void MissionStepDataErrorHandler(string path, object obj, object param)
	{
		--mPendingCallbacks;
		if (mPendingCallbacks == 0)
		{
			NotifySeasonalItems();
		}
	}
	
	/// <summary>
	/// Last stage: applies each cached handler again to the loaded steps. Passing cache false
	/// leaves the cached entries unchanged and logs steps that are still missing. Then
	/// initialization ends.
	/// </summary>
	private void NotifySeasonalItems()
	{
		foreach (ItemHandlerData handlerData in mItemHandlersData)
		{
			SetHandler(handlerData.mStepNumber, handlerData.mType, handlerData.mItemHandler, false);
		}
		
		mInitializing = false;
	}
	
	/// <summary>
	/// Pairs an asset with its step. The step is passed as the load parameter, so
	/// MissionStepDataHandler knows which step to fill.
	/// </summary>
	struct TextAssetData
	{
		public GSFAsset textAsset;
		public MissionStep missionStep;
	}
	
	/// <summary>
	/// A working list of player mission ids, used first by the active-mission stage and then by the
	/// created-mission stage; each stage clears it before use.
	/// </summary>
	List<GSFOID> mPlayerMissionIds = new List<GSFOID>();
	List<ItemHandlerData> mItemHandlersData = new List<ItemHandlerData>();
	Dictionary<GSFOID, Mission> mMissions = new Dictionary<GSFOID, Mission>();
	
	readonly List<string> MissionHierarchies = new List<string> { "Activity.Seasonal" };
	
	/// <summary>
	/// The number of outstanding replies for the current stage. Each stage sets or resets it and
	/// moves on when its own replies bring it to zero.
	/// </summary>
	int mPendingCallbacks = 0;
	
	bool mActive = false;
	bool mInitializing = false;
	
	bool mWaitingForAward = false;
}

/*
 * Menu of QA actions. PrepareCallBacks binds each button name to a handler. Most handlers open
 * another QA layout through QAToolsManager, flip a debug flag or forward to a QA singleton. Three
 * handlers instead start timed runs that push task items, add mob quest items or trigger
 * multiplayer action items: each sets a flag that OnUpdate checks every frame. These runs share
 * mItemIndex and mLastItemTime, dim the menu to half alpha while they run, and restore alpha and
 * close the menu when they end. OnLoaded builds microgame components from a loaded configuration
 * tree.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QAToolsMenu : QAToolsUI
{
	/// <summary>
	/// Instance ids of TaskActionItems already triggered during multiplayer completion. Entries are
	/// only added, so each item is triggered at most once while this menu lives.
	/// </summary>
	private List<string> mUsedActionItems = new List<string>();
	/// <summary>
	/// Cursor into mTaskPushInfo or into the mob quest's spawn points, depending on which run is
	/// active. It is reset to 0 when a task or mob run starts.
	/// </summary>
	private int mItemIndex;
	/// <summary>
	/// Time.time of the last processed tick. Setting it to 0 when a run starts lets the first tick
	/// fire on the next update.
	/// </summary>
	private float mLastItemTime;
	private bool mCompletingTask;
	private bool mCompletingMobQuest;
	private bool mCompletingMultiPlayerQuest;
	/// <summary>
	/// One entry per object info of the task being completed. Each entry's amount counts down as
	/// its items are pushed.
	/// </summary>
	private TaskPushInfo[] mTaskPushInfo;
	/// <summary>
	/// Mob quest captured when the mob run starts; its spawnPoints are walked by index.
	/// </summary>
	private Mobquest mMobQuestPush;

	/// <summary>
	/// Each string is a widget name. AssignCallback registers the handler under "&lt;name&gt;:
	/// Click", so "Task: Click" calls CreateTask.
	/// </summary>
	public override void PrepareCallBacks()
	{
		AssignCallback("SaveLocation", SavePlayerLocation);
		AssignCallback("MoveToLocation", MovePlayer);
		AssignCallback("PositionPlayer", OpenPositionPlayer);
		AssignCallback("Debug", OpenDebugTool);
		AssignCallback("Record", RecordPlayerMovement);
		AssignCallback("PlayBack", PlayBackPlayerMovement);
		AssignCallback("ProfilerEnable", ProfilerEnable);
		AssignCallback("Steam", ToggleSteam);
		AssignCallback("ScanSpringZoneTerrain", ScanSpringZoneTerrain);
		AssignCallback("Task", CreateTask);
		AssignCallback("CompleteTask", CompleteTask);
		AssignCallback("SpringzoneMemory", SpringZoneMemory);
		AssignCallback("EnableEnterBuilding", EnableEnterBuilding);
		AssignCallback("ClearSteamAchievement", ClearSteamAchievement);
		AssignCallback("OpenSetCompletionRate", OpenSetCompletionRate);
		AssignCallback("CompleteMobQuest", CompleteMobQuest);
		AssignCallback("ToggleIntro", ToggleIntro);
		AssignCallback("StateHierarchy", DisplayStateHierarchy);
		AssignCallback("SendNotification", SendNotification);
		AssignCallback("SelectServer", SelectServer);
		AssignCallback("MemoryStats", MemoryStats);
		AssignCallback("ChangeBuildingStage", ChangeBuildingStage);
	}

	/// <summary>
	/// The three flags are checked independently, so each active run advances once per frame when
	/// its interval has passed.
	/// </summary>
	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mCompletingTask)
		{
			ProcessTaskCompletion();
		}
		if (mCompletingMobQuest)
		{
			ProcessMobCompletion();
		}
		if (mCompletingMultiPlayerQuest)
		{
			ProcessMultiPlayerCompletion();
		}
	}

	public override void OnDestroy()
	{
		// Stops the recorder before the base class removes the frame and unregisters this menu's
		// click events.
		QARecorderTool.Instance.Terminate();
		base.OnDestroy();
	}

	/// <summary>
	/// Copies the player's position into the three text fields, where MovePlayer can read it back.
	/// </summary>
	private void SavePlayerLocation(object param)
	{
		if (PlayerController.Instance != null)
		{
			AssignText("XPos", PlayerController.Instance.position.x.ToString());
			AssignText("YPos", PlayerController.Instance.position.y.ToString());
			AssignText("ZPos", PlayerController.Instance.position.z.ToString());
		}
	}

	private void OpenPositionPlayer(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QAPositionPlayer_Layout.txt");
		}
	}

	private void OpenDebugTool(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_DebugTool_Layout.txt");
		}
	}

	/// <summary>
	/// Empty or missing fields count as 0. Non-empty text goes to float.Parse, which throws if the
	/// text is not a number, and then the player is not moved.
	/// </summary>
	private void MovePlayer(object param)
	{
		string value = string.Empty;
		value = GrabText("XPos");
		float x = (!string.IsNullOrEmpty(value)) ? float.Parse(value) : 0f;
		value = GrabText("YPos");
		float y = (!string.IsNullOrEmpty(value)) ? float.Parse(value) : 0f;
		value = GrabText("ZPos");
		float z = (!string.IsNullOrEmpty(value)) ? float.Parse(value) : 0f;
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.position = new Vector3(x, y, z);
		}
	}

	private void RecordPlayerMovement(object param)
	{
		QARecorderTool.Instance.RecordPlayerMovement();
	}

	private void PlayBackPlayerMovement(object param)
	{
		QARecorderTool.Instance.PlayBackPlayerMovement();
	}

	private void ProfilerEnable(object param)
	{
		QAProfilerTool.Instance.EnableProfiler();
	}

	/// <summary>
	/// Any host other than generic switches to generic, so this only alternates between the two values.
	/// </summary>
	private void ToggleSteam(object param)
	{
		Host host;
		if (GameSettings.host == Host.generic)
		{
			host = Host.steam;
		}
		else
		{
			host = Host.generic;
		}
		GameSettings.host = host;
	}

	/// <summary>
	/// The same button starts a scan or cancels the one that is running.
	/// </summary>
	private void ScanSpringZoneTerrain(object param)
	{
		if (QAProfilerScanTerrain.Instance.IsScanning())
		{
			QAProfilerScanTerrain.Instance.Cancel();
		}
		else
		{
			QAProfilerScanTerrain.Instance.Init();
		}
	}

	private void CreateTask(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QAGoToTask_Layout.txt");
		}
	}

	/// <summary>
	/// Needs a logged-in player and a current task with at least one object info and one current
	/// action; otherwise nothing happens.
	/// </summary>
	private void CompleteTask(object param)
	{
		if (GameSettings.isLoggedIn && TaskController.Instance != null)
		{
			Task currentPlayerTask = TaskController.Instance.currentPlayerTask;
			if (currentPlayerTask != null && currentPlayerTask.mInfos != null && currentPlayerTask.mInfos.Count > 0 && currentPlayerTask.CurrentActions != null && currentPlayerTask.CurrentActions.Count > 0)
			{
				// Each info becomes a push entry with its id, collect amount and object id. Every
				// entry uses the task's first current action.
				mTaskPushInfo = new TaskPushInfo[currentPlayerTask.mInfos.Count];
				for (int i = 0; i < currentPlayerTask.mInfos.Count; i++)
				{
					mTaskPushInfo[i] = new TaskPushInfo();
					TaskObjectInfo taskObjectInfo = currentPlayerTask.mInfos[i];
					mTaskPushInfo[i].pushedItemId = taskObjectInfo.Id;
					mTaskPushInfo[i].amount = taskObjectInfo.CollectAmount;
					mTaskPushInfo[i].oid = taskObjectInfo.GSFOid;
					mTaskPushInfo[i].taskAction = currentPlayerTask.CurrentActions[0];
				}
				mItemIndex = 0;
				mLastItemTime = 0f;
				mCompletingTask = true;
				// Half alpha marks the menu as busy until the run closes it.
				base.owner.alpha = 0.5f;
			}
		}
	}

	/// <summary>
	/// Runs at most once per 0.5 s and pushes one item per tick. The loop skips entries whose
	/// amount is 0 and stops after a single push. Example with amounts 2 and 1: tick 1 pushes entry
	/// 0 (2→1), tick 2 pushes entry 0 (1→0), tick 3 moves to entry 1 and pushes it (1→0), and tick
	/// 4 moves the index to 2, sets finished and closes the menu.
	/// </summary>
	private void ProcessTaskCompletion()
	{
		if (TaskController.Instance != null && Time.time - mLastItemTime > 0.5f)
		{
			bool tickDone = false;
			bool finished = false;
			mLastItemTime = Time.time;
			while (!tickDone && mItemIndex < mTaskPushInfo.Length)
			{
				if (mTaskPushInfo[mItemIndex].amount > 0)
				{
					// Each push first posts the microgame quit message, then the item push
					// notification.
					NotificationService<string>.Notify(MicroGameBehaviour.quitMessage, null);
					NotificationService<TaskPushInfo>.Notify("TaskItemPushed", mTaskPushInfo[mItemIndex]);
					mTaskPushInfo[mItemIndex].amount--;
					tickDone = true;
				}
				else
				{
					mItemIndex++;
					if (mItemIndex == mTaskPushInfo.Length)
					{
						tickDone = true;
						finished = true;
					}
				}
			}
			// The run also ends early once the controller has no current task.
			Task currentPlayerTask = TaskController.Instance.currentPlayerTask;
			if (currentPlayerTask == null || finished)
			{
				mCompletingTask = false;
				base.owner.alpha = 1f;
				Close();
			}
		}
	}

	/// <summary>
	/// Same tick pattern as task completion, but the interval comes from QASettings.completionRate.
	/// Each tick adds one quest item for the spawn point at mItemIndex through QuestManager.
	/// </summary>
	private void ProcessMobCompletion()
	{
		if (Time.time - mLastItemTime > QASettings.Instance.completionRate)
		{
			bool tickDone = false;
			bool finished = false;
			mLastItemTime = Time.time;
			// The index moves to the next spawn point only when the current point's spawnAmount
			// reads 0. Passing the last spawn point sets finished.
			while (!tickDone && mItemIndex < mMobQuestPush.spawnPoints.Count)
			{
				// spawnPoints is walked by position with ElementAt, and the key is then used to
				// look the entry up again.
				GSFOID key = mMobQuestPush.spawnPoints.ElementAt(mItemIndex).Key;
				if (mMobQuestPush.spawnPoints[key].spawnAmount > 0)
				{
					// Every added item uses position (0,0,0) together with the current zone's oid.
					GSFObjectPosition spawnPosition = new GSFObjectPosition
					{
						x = 0,
						y = 0,
						z = 0
					};
					QuestManager.Instance.AddQuestItem(mMobQuestPush.playerQuestId, mMobQuestPush.template.oid, string.Empty, key, 1, string.Empty, ZoneManager.Instance.currentZone.oid, spawnPosition);
					tickDone = true;
				}
				else
				{
					mItemIndex++;
					if (mItemIndex == mMobQuestPush.spawnPoints.Count)
					{
						tickDone = true;
						finished = true;
					}
				}
			}
			// The run ends when no mob quest is active any more or every spawn point has been
			// passed.
			Mobquest mobquest = QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) as Mobquest;
			if (mobquest == null || finished)
			{
				mCompletingMobQuest = false;
				base.owner.alpha = 1f;
				Close();
			}
		}
	}

	/// <summary>
	/// Ticks every 0.5 s while three conditions hold: a multiplayer quest is active, its quest
	/// layout is shown and the win/lose layout is absent. Each tick triggers one random
	/// TaskActionItem that was not triggered before. As soon as any condition fails, the run ends
	/// and the menu closes.
	/// </summary>
	private void ProcessMultiPlayerCompletion()
	{
		if (Time.time - mLastItemTime > 0.5f)
		{
			MultiplayerQuest multiplayerQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
			UIWidget questLayout = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
			UIWidget winLoseLayout = UIManager.Instance.root.FindWidget("root uiwidget TeamAdventure_WinLose_Layout");
			if (multiplayerQuest != null && questLayout != null && winLoseLayout == null)
			{
				mLastItemTime = Time.time;
				// Searches the scene for objects of this type; if none are found, the tick does
				// nothing.
				TaskActionItem[] array = UnityEngine.Object.FindObjectsOfType(typeof(TaskActionItem)) as TaskActionItem[];
				if (array != null && array.Length > 0)
				{
					// Random.Range with int arguments excludes the maximum, so the pick is a valid
					// index. Picking an item already used wastes that tick without retrying.
					int index = UnityEngine.Random.Range(0, array.Length);
					if (!mUsedActionItems.Contains(array[index].instanceId))
					{
						mUsedActionItems.Add(array[index].instanceId);
						array[index].Action();
					}
				}
			}
			else
			{
				mCompletingMultiPlayerQuest = false;
				base.owner.alpha = 1f;
				Close();
			}
		}
	}

	private void SpringZoneMemory(object param)
	{
		QATravelZones.Instance.Init();
	}

	private void EnableEnterBuilding(object param)
	{
		// Flips the shared static flag that every QAUSEnterBuildingButton reads.
		QAUSEnterBuildingButton.pressed = !QAUSEnterBuildingButton.pressed;
	}

	private void ClearSteamAchievement(object param)
	{
		// Stats are reset only when a Steamworks instance and interface exist and the host is
		// Steam.
		if (!(Steamworks.activeInstance == null) && Steamworks.SteamInterface != null && GameSettings.host == Host.steam)
		{
			Steamworks.SteamInterface.Stats.ResetAllStats(true);
		}
	}

	private void StartMicrogame(object param)
	{
		DownloadManager.LoadAsset("Json/Microgame.txt", OnLoaded, typeof(TreeNode));
		Close();
	}

	/// <summary>
	/// Loader callback for the microgame tree. For each child tagged "microgame" (in any case), its
	/// value picks the game component and configuration type. Every case reads the configuration
	/// from the root's "Microgame_Configuration" child, not from the tagged child. Values that
	/// match no case are ignored.
	/// </summary>
	private void OnLoaded(string path, object resource, object param)
	{
		IMicrogameConfiguration iMicrogameConfiguration = null;
		TreeNode treeNode = (TreeNode)resource;
		// Every chosen component is added to the object returned by this Instantiate call.
		GameObject gameObject = UnityEngine.Object.Instantiate(new GameObject("Microgame"));
		foreach (TreeNode child in treeNode.children)
		{
			if (!(child.tag.ToLower() == "microgame"))
			{
				continue;
			}
			switch (child.value.ToString().ToLower())
			{
			case "matcher":
			{
				iMicrogameConfiguration = new MatchGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				MatchGame matchGame = gameObject.AddComponent<MatchGame>();
				matchGame.SetConfiguration(iMicrogameConfiguration);
				break;
			}
			case "sequencesimon":
			{
				iMicrogameConfiguration = new SequenceSimonGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				SequenceSimonGame sequenceSimonGame = gameObject.AddComponent<SequenceSimonGame>();
				sequenceSimonGame.SetConfiguration(iMicrogameConfiguration);
				break;
			}
			case "barmatch":
			{
				iMicrogameConfiguration = new BarMatchGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				BarMatchGame barMatchGame = gameObject.AddComponent<BarMatchGame>();
				barMatchGame.SetConfiguration(iMicrogameConfiguration);
				break;
			}
			case "sequencematcher":
			{
				iMicrogameConfiguration = new SequenceMatchGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				SequenceMatchGame sequenceMatchGame = gameObject.AddComponent<SequenceMatchGame>();
				sequenceMatchGame.SetConfiguration(iMicrogameConfiguration);
				break;
			}
			case "connectthedots":
			{
				iMicrogameConfiguration = new MgConnectTheDotsConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				MgConnectTheDots mgConnectTheDots = gameObject.AddComponent<MgConnectTheDots>();
				if (mgConnectTheDots != null)
				{
					mgConnectTheDots.SetConfiguration(iMicrogameConfiguration);
				}
				else
				{
					Debug.LogError("QAToolsMenu.ctdScript = null");
				}
				break;
			}
			case "neighborswap":
			{
				iMicrogameConfiguration = new NeighborSwapGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				NeighborSwapGame neighborSwapGame = gameObject.AddComponent<NeighborSwapGame>();
				neighborSwapGame.SetConfiguration(iMicrogameConfiguration);
				break;
			}
			case "puzzlegame":
			{
				iMicrogameConfiguration = new PuzzleGameConfiguration();
				iMicrogameConfiguration.Serialize(treeNode.GetChild("Microgame_Configuration"));
				PuzzleGame puzzleGame = gameObject.AddComponent<PuzzleGame>();
				if (puzzleGame != null)
				{
					puzzleGame.SetConfiguration(iMicrogameConfiguration);
				}
				else
				{
					Debug.LogError("QAToolsMenu.puzzleGame = null");
				}
				break;
			}
			}
		}
	}

	private void StartMiniGame(object param)
	{
		// While a mini game is running, this action exits it; otherwise it opens the mini game
		// list. Either way this menu closes.
		if (MiniGameServiceManager.Instance.currentGameId != null)
		{
			MiniGameManager.Instance.ExitGame();
		}
		else if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_MiniGames_Layout.txt");
		}
		Close();
	}

	private void OpenSetCompletionRate(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QASetCompletionRate_Layout.txt");
		}
	}

	/// <summary>
	/// A mob quest takes priority; a multiplayer run starts only when no mob quest is active. With
	/// neither, nothing happens.
	/// </summary>
	private void CompleteMobQuest(object param)
	{
		if (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != null)
		{
			// The active quest is fetched again and cast. If it is not a Mobquest, the cast yields
			// null and no run starts.
			mMobQuestPush = (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) as Mobquest);
			if (mMobQuestPush != null)
			{
				mItemIndex = 0;
				mLastItemTime = 0f;
				mCompletingMobQuest = true;
				base.owner.alpha = 0.5f;
			}
		}
		else if (QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) != null)
		{
			// The multiplayer run does not use mItemIndex, so only the timer is reset.
			mLastItemTime = 0f;
			mCompletingMultiPlayerQuest = true;
			base.owner.alpha = 0.5f;
		}
	}

	private void ToggleIntro(object param)
	{
		Debugger.Instance.skipIntro = !Debugger.Instance.skipIntro;
	}

	/// <summary>
	/// Opens a tree view prefab from Resources with a hierarchy viewer attached, then closes this
	/// menu.
	/// </summary>
	private void DisplayStateHierarchy(object param)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(DownloadManager.LoadFromResources("UI/TreeviewPrefab"));
		gameObject.AddComponent<StateHierarcyViewer>();
		Close();
	}

	/// <summary>
	/// The notification and building-stage menus open only when logged in. In the other state the
	/// click does nothing and this menu stays open.
	/// </summary>
	private void SendNotification(object param)
	{
		if (GameSettings.isLoggedIn)
		{
			if (QAToolsManager.Instance != null)
			{
				QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_Notifications_Layout.txt");
			}
			Close();
		}
	}

	/// <summary>
	/// Opens only before login, the reverse of the notification handler's check.
	/// </summary>
	private void SelectServer(object param)
	{
		if (!GameSettings.isLoggedIn)
		{
			if (QAToolsManager.Instance != null)
			{
				QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_SelectServer_Layout.txt");
			}
			Close();
		}
	}

	/// <summary>
	/// Unlike the login-gated menus, this one always closes the current menu.
	/// </summary>
	private void MemoryStats(object param)
	{
		if (QAToolsManager.Instance != null)
		{
			QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_MemoryStats_Layout.txt");
		}
		Close();
	}

	private void ChangeBuildingStage(object param)
	{
		if (GameSettings.isLoggedIn)
		{
			if (QAToolsManager.Instance != null)
			{
				QAToolsManager.Instance.DisplayMenu("UI/Layouts/QATool_BuildingStage_Layout.txt");
			}
			Close();
		}
	}
}

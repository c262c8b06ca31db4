using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The zones and their people, as a user reaches them from the host: travel to Spring Bay and
/// back, the friend Bud there, the zone's NPCs and the task one offers, the missions.
/// </summary>
public class ZonesPeopleTests : IDisposable
{
	internal static readonly GSFOID Bud = new GSFOID(4, 1, 1, 2);
	private static readonly GSFOID Kit = new GSFOID(4, 1, 1, 4);

	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		// The mission a step's Do It hands over outlives the logout (TaskController.CleanUp keeps
		// it), and an NPC's task waits while one is current.
		TaskController.Instance.SetCurrentMission(null);
		mBoot.Dispose();
	}

	[Fact]
	public void ZoneButtonTravelsToSpringBayWhereBudJoinsAndTheNpcsStandAndHomeButtonGoesBack()
	{
		Assert.Contains("[ZoneBtn]", GameHost.ScreenText());
		Assert.DoesNotContain("[HomeBtn]", GameHost.ScreenText());

		WorldBoot.ToSpringBay();
		Assert.Equal("Spring Bay", ZoneManager.Instance.GetZoneName(ZoneManager.Instance.currentZone.zone.oid));
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());

		// The zone's NPCs, each at its spawn point, and Bud, who joined the zone's sync session.
		Assert.True(WorldBoot.RunUntil(() => PlayerInstancesManager.Instance.GetSyncPlayer(Bud.ToLong()) != null, 300));
		List<string> npcs = new List<string>();
		foreach (NPCController npc in UnityEngine.Object.FindObjectsOfType<NPCController>()) npcs.Add(npc.npcEntityName);
		npcs.Sort();
		Assert.Equal(new List<string>() { "Mo", "Sandy", "Skye" }, npcs);

		GameHost.Click("HomeBtn");
		Assert.True(WorldBoot.RunUntil(() => ZoneManager.Instance.currentZone == null && ZoneManager.Instance.yardPlayerId != null && WorldBoot.InWorld(), 1500));
		Assert.Contains("[ZoneBtn]", GameHost.ScreenText());
	}

	[Fact]
	public void MissionsButtonListsTheTwoMissionsAndAMissionShowsItsSteps()
	{
		WorldBoot.RunUntil(() => MissionController.Instance.missions.Count == 2 && MissionController.Instance.WaitingCalls == 0, 300);
		Assert.Equal(2, MissionController.Instance.missions.Count);
		Assert.Equal(0, MissionController.Instance.WaitingCalls);

		GameHost.Click("MissionsBtn");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Missions").visible, 100));
		UIWidget grid = UIManager.Instance.root.FindWidget("Missions Grid");
		Assert.Equal(2, grid.children.Count);

		GameHost.Click("Grid Item 1");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Mission Details").visible, 100));
		string screen = GameHost.ScreenText();
		Assert.Contains("Clean the Bay", screen);
		Assert.Contains("Pick up shells", screen);
		Assert.Contains("Feed the fish", screen);
		Assert.False(UIManager.Instance.root.FindWidget("Task 3").visible);

		// A step's Do It hands it over to its task, in Spring Bay.
		GameHost.Click("Do It 1/Button");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentMission != null && ZoneManager.Instance.currentZone != null && WorldBoot.InWorld(), 1500));
		Assert.Equal("Pick up shells", TaskController.Instance.currentMission.TaskTitle);
		Assert.Equal(new GSFOID(4, 53, 0, 211), TaskController.Instance.currentMission.PlayerQuestId);
		// Its three shells lie in the zone, and the job frame counts them.
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Length == 3, 300));
		Assert.Equal("0/3", ((UITextArea)UIManager.Instance.root.FindWidget("Collection Slot 1").FindWidget("Collection Amount")).text);
		// The player quits it with the job frame's close (a mission outlives the logout).
		GameHost.Click("CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentMission == null, 300));
	}

	[Fact]
	public void SandysTaskStartsOnAcceptItsShellsAreCollectedByClicksAndTheDoneTaskPlaysHerRewardSequence()
	{
		WorldBoot.ToSpringBay(() => WorldBoot.Npc("Sandy") != null && WorldBoot.Npc("Sandy").quest != null);

		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		string screen = GameHost.ScreenText();
		Assert.Contains("Shells for Sandy", screen);
		Assert.Contains("Collect 3 shells on the beach.", screen);

		GameHost.Click("Accept");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask != null, 300));
		Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null, 300));
		Assert.True(UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout").visible);
		Assert.Equal("Shells for Sandy", ((UITextArea)UIManager.Instance.root.FindWidget("TaskHeaderName")).text);

		// Her three shells and the pearl (its game: MicrogamesTests) lie ahead. A click on a shell
		// collects it; with the third the server completes the task (its rule, with the next
		// heartbeat).
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Length == 4, 300));
		// The job frame counts them, once a pickup's pop-up has played.
		UITextArea shells = (UITextArea)UIManager.Instance.root.FindWidget("Collection Slot 1").FindWidget("Collection Amount");
		Assert.Equal("0/3", shells.text);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);
			WorldBoot.Type("click-object Shell");
			Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Length == 3 - i, 300));
			Assert.True(WorldBoot.RunUntil(() => shells.text == (i + 1) + "/3", 600));
		}
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask.Status == Task.StatusType.GoToNpc, 2400));
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskReward_Layout") != null, 600));
		// Her reward sequence: the reward screen with her thanks and the task's award.
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Thank you! These are lovely shells."), 600));
		Assert.Contains("x15", GameHost.ScreenText());

		// Its Accept (once the screen has come in) ends the sequence: the camera goes back to the
		// player, the task is gone, the HUD and the player's hands are back, and Sandy, with no task
		// left for the player, plays her emote (World/NPC_Emotes.txt): its chat bubble.
		WorldBoot.RunUntil(() => false, 90);
		GameHost.Click("root uiwidget TaskReward_Layout/Button");
		Assert.True(WorldBoot.RunUntil(() => !RewardSequenceManager.Instance.isActive, 600));
		Assert.True(WorldBoot.RunUntil(() => !RewardSequenceAsyncManager.Instance.isActive, 600));
		Assert.Null(TaskController.Instance.currentTask);
		Assert.True(USHUDInterface.IsVisible);
		Assert.False(PlayerController.ignoreInput);
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Lovely day at the bay"), 300));
	}

	// Tasks: a quest file without its Data is no task: its error is told, and the half-made task is
	// not handed over as made.
	[Fact]
	public void AQuestFileWithoutItsDataReportsTheErrorAndHandsNoTaskOver()
	{
		LoginAchievementShown();
		GSFQuest quest = new GSFQuest() { oid = new GSFOID(4, 15, 0, 951), assetMap = new Dictionary<string, List<GSFAsset>>() };
		quest.assetMap["Treenode"] = new List<GSFAsset>() { new GSFAsset() { assetTypeName = "Treenode", cdnId = "World/NPC_Emotes.txt", resName = "World/NPC_Emotes.txt" } };
		int errors = 0;
		Task made = null;
		Task.Create(quest, t => made = t, () => errors++);
		Assert.True(WorldBoot.RunUntil(() => errors == 1, 300));
		Assert.Null(made);
	}

	// Tasks: a collection quest's finish rule keeps the count its file gives, also when the rule
	// comes before the items and the server has no count for the item yet.
	[Fact]
	public void ACollectionQuestsFinishRuleBeforeItsItemsKeepsTheCountItsFileGives()
	{
		LoginAchievementShown();
		string dir = GameTestSupport.TempFiles("Quest_Rules.txt", "Data\n{\nTask_Type = Straight Collection\n}\nFinishRules\n{\nRule\n{\nItemId = Shell\nAmount = 3\n}\n}\n"
			+ "Items\n{\nItem\n{\nId = Shell\nGSFOid = 291889550848951001\nAssetBundle = Shell.unity3d\nCollectAmount = 3\n}\n}\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		try
		{
			GSFQuest quest = new GSFQuest() { oid = new GSFOID(4, 15, 0, 953), assetMap = new Dictionary<string, List<GSFAsset>>() };
			quest.assetMap["Treenode"] = new List<GSFAsset>() { new GSFAsset() { assetTypeName = "Treenode", cdnId = "Quest_Rules.txt", resName = "Quest_Rules.txt" } };
			Task made = null;
			Task.Create(quest, t => made = t, null);
			Assert.True(WorldBoot.RunUntil(() => made != null, 300));
			Assert.Equal(3, made.Actions["collect"].GetAmountsForItemType()["Shell"]);
		}
		finally
		{
			GameSettings.assetDeliveryURL = deliveryURL;
			System.IO.Directory.Delete(dir, true);
		}
	}

	// Tasks: Sandy's quest has a description but no intro audio; asking for its description audio
	// plays nothing.
	[Fact]
	public void DescriptionAudioOfSandysQuestWithoutIntroAudioPlaysNothing()
	{
		LoginAchievementShown();
		GSFQuest quest = new GSFQuest() { oid = new GSFOID(4, 15, 0, 954), assetMap = new Dictionary<string, List<GSFAsset>>() };
		quest.assetMap["Treenode"] = new List<GSFAsset>() { new GSFAsset() { assetTypeName = "Treenode", cdnId = "World/Quest_Shells.txt", resName = "World/Quest_Shells.txt" } };
		Task made = null;
		Task.Create(quest, t => made = t, null);
		Assert.True(WorldBoot.RunUntil(() => made != null, 300));
		made.PlayDescriptionAudio(made);
		Assert.Empty(made.TaskIntroAudios);
		Assert.Single(made.Descriptions);
	}

	// Tasks: a cinematic task whose object is not in the scene yet waits for it, trying its accept
	// again every 30 frames, with its starter action accepted once; the player quits it.
	[Fact]
	public void ACinematicTaskWaitingForItsObjectAcceptsItsStarterActionOnce()
	{
		LoginAchievementShown();
		Task task = new Task(new GSFQuest() { oid = new GSFOID(4, 15, 0, 952) });
		task.TaskType = QuestTypes.CINEMATIC;
		task.CinematicObject = "ZonesPeople Cinematic";
		WaitAction wait = new WaitAction(task);
		task.Actions.Add("wait", wait);
		task.StarterActions.Add("wait");
		task.Accept(new GSFOID(4, 53, 0, 952));
		Assert.True(WorldBoot.RunUntil(() => wait.accepts > 0, 300));
		WorldBoot.RunUntil(() => false, 100);
		Assert.Equal(Task.StatusType.Accepting, task.Status);
		Assert.Equal(1, wait.accepts);
		Assert.Single(task.CurrentActions);

		task.Quit();
		WorldBoot.RunUntil(() => false, 40);
		Assert.Equal(Task.StatusType.Quitted, task.Status);
		Assert.Equal(1, wait.accepts);
	}

	/// <summary>
	/// Waits for the achievement the login brings to reach the message centre: a logout while it
	/// still waits to show keeps it waiting in AchievementsNotificationManager, and later logins
	/// show none.
	/// </summary>
	private static void LoginAchievementShown()
	{
		Assert.True(WorldBoot.RunUntil(() => ((UILabel)UIManager.Instance.root.FindWidget("NotificationNumber")).text == "1", 900));
	}

	/// <summary>A step that only counts its accepts.</summary>
	private class WaitAction : TaskAction
	{
		public int accepts;

		public WaitAction(Task task) : base(task, new TaskFinishCondition())
		{
		}

		public override void Accept()
		{
			accepts++;
			base.Accept();
		}
	}

	// Reward sequences: a step that shows the reward HUD, then the last step, which hides it again
	// without waiting, before its queue reports the sequence finished.
	[Fact]
	public void ARewardSequencesLastHudStepHidesTheRewardHudBeforeTheSequenceFinishes()
	{
		LoginAchievementShown();
		RewardSequenceToggleHud show = new RewardSequenceToggleHud(TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("ToggleRewardHUD = show\n{\nEnable = true\n}\n")), "ZonesPeople Reward");
		RewardSequenceToggleHud hide = new RewardSequenceToggleHud(TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("ToggleRewardHUD = hide\n{\nEnable = false\nLastInQueue = true\n}\n")), "ZonesPeople Reward");
		List<bool> hudAtFinish = new List<bool>();
		CallbackDelegate<bool> onFinished = f => hudAtFinish.Add(USHUDInterface.IsVisible);
		NotificationService<bool>.AddListener("ZonesPeople Reward", onFinished);
		try
		{
			show.Begin();
			Assert.False(USHUDInterface.IsVisible);
			Assert.True(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.RewardSequence));
			Assert.Empty(hudAtFinish);
			hide.Begin();
		}
		finally
		{
			NotificationService<bool>.RemoveListener("ZonesPeople Reward", onFinished);
			RewardSequenceAsyncManager.Instance.mCurrentQueableObject = null;
		}
		Assert.Equal(new[] { true }, hudAtFinish);
		Assert.True(USHUDInterface.IsVisible);
		Assert.False(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.RewardSequence));
	}

	[Fact]
	public void SandysTaskDeclinedWithCloseGivesTheCameraAndTheHandsBack()
	{
		WorldBoot.ToSpringBay(() => WorldBoot.Npc("Sandy") != null && WorldBoot.Npc("Sandy").quest != null);
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null && PlayerController.ignoreInput, 300));
		GameHost.Click("root uiwidget TaskV2_Layout/Close");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null && !PlayerController.ignoreInput, 300));
		Assert.Null(TaskController.Instance.currentTask);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
		Vector3 start = PlayerController.Instance.transform.position;
		WorldBoot.Type("stick left 0 -1 1");
		Assert.True(Vector3.Distance(start, PlayerController.Instance.transform.position) > 0.5f);
	}

	[Fact]
	public void ClickingSandyWhileHerTaskRunsShowsHerBubbleWhoseClickGivesTheCameraAndTheHandsBack()
	{
		WorldBoot.ToSpringBay(() => WorldBoot.Npc("Sandy") != null && WorldBoot.Npc("Sandy").quest != null);
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		GameHost.Click("Accept");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask != null && UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null, 300));

		// Her answer for a task in progress, in her chat bubble, with the camera on her.
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskChatLayout") != null, 300));
		Assert.True(PlayerController.ignoreInput);
		GameHost.Click("Chat Scene");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskChatLayout") == null && !PlayerController.ignoreInput, 300));
		Assert.True(CameraManager.Instance.activeCamera == Camera.main);
		Vector3 start = PlayerController.Instance.transform.position;
		WorldBoot.Type("stick left 0 -1 1");
		Assert.True(Vector3.Distance(start, PlayerController.Instance.transform.position) > 0.5f);

		// The job frame's close quits the task.
		GameHost.Click("CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask == null, 300));
	}

	[Fact]
	public void ClickingBudOpensHisMenuWhoseReportIsCancelledOrSentOnceAndRefusedTheSecondTime()
	{
		WorldBoot.ToSpringBay(() => PlayerInstancesManager.Instance.GetSyncPlayer(Bud.ToLong()) != null);
		GameObject bud = PlayerInstancesManager.Instance.GetSyncPlayer(Bud.ToLong());

		WorldBoot.Type("click-object Bud");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("P2P_Radial") != null, 300));
		Assert.IsType<PlayerToPlayerRadialMenu>(RadialMenuManager.Instance.activeMenu);
		Assert.Contains("[BlockUser]", GameHost.ScreenText());

		// Cancel closes the report's window and its menu state.
		GameHost.Click("BlockUser");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget Report_Layout") != null, 300));
		Assert.True(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.ReportPlayer));
		GameHost.Click("root uiwidget Report_Layout/Cancel");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget Report_Layout") == null, 300));
		Assert.False(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.ReportPlayer));

		WorldBoot.Type("click-object Bud");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("P2P_Radial") != null, 300));
		GameHost.Click("BlockUser");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget Report_Layout") != null, 300));
		Assert.Contains("Report Bud? Choose what happened:", GameHost.ScreenText());
		GameHost.Click("ButtonSelectHarass");
		Assert.True(WorldBoot.RunUntil(() => ((UITextArea)UIManager.Instance.root.FindWidget("ConfirmText")).text == "Verbal harassment", 100));
		GameHost.Click("Yes");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 300));
		Assert.Contains("We will investigate", GameHost.ScreenText());
		GameHost.Click("OK");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() == null, 100));
		// Yes closed the window and its menu state too: Sandy's task window opens at once.
		Assert.False(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.ReportPlayer));
		Assert.True(WorldBoot.RunUntil(() => WorldBoot.Npc("Sandy") != null && WorldBoot.Npc("Sandy").quest != null, 300));
		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		GameHost.Click("root uiwidget TaskV2_Layout/Close");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null, 300));

		// A second report on the same player is the code's own refusal.
		WorldBoot.Type("click-object Bud");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("P2P_Radial") != null, 300));
		GameHost.Click("BlockUser");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 300));
		Assert.Contains("only send one report per person", GameHost.ScreenText());
		PlayerReportManager.Instance.reportedUsers.Clear();
	}

	[Fact]
	public void ClickingKitWhoIsNoFriendOffersAddFriendWhichSendsTheRequest()
	{
		WorldBoot.ToSpringBay(() => PlayerInstancesManager.Instance.GetSyncPlayer(Kit.ToLong()) != null);

		WorldBoot.Type("click-object Kit");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("P2P_Radial") != null, 300));
		Assert.Contains("[AddFriend]", GameHost.ScreenText());
		Assert.DoesNotContain("[RemoveFriend]", GameHost.ScreenText());

		// The server's answer to the request brings the code's own entry in the message centre.
		UITextArea count = (UITextArea)UIManager.Instance.root.FindWidget("NotificationNumber");
		string before = count.text;
		GameHost.Click("AddFriend");
		Assert.True(WorldBoot.RunUntil(() => count.text != before, 300));
		GameHost.Click("NotificationBtn");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("LOC_MessageCenterNotificationFriendRequestSendOut"), 300));
		// Closed as a user closes it: HUDManager.PopUntil (from Dispose's SetCurrentMission) would
		// wait for ever on a message centre still on the menu stack, which its grid's OnUpdate pops.
		GameHost.Click("Red Button");
		Assert.True(WorldBoot.RunUntil(() => USHUDInterface.IsVisible, 100));
	}

	[Fact]
	public void RelationshipsButtonListsTheNpcsWithTheirSkillsAndLevelsAndAGoButtonTravelsToTheNpc()
	{
		GameHost.Click("RelationshipBtn");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Sandy"), 300));
		string screen = GameHost.ScreenText();
		Assert.Contains("Sandy\nFishing\n2\n[GoBTN]", screen);
		Assert.Contains("Mo\nGardening\n1\n[GoBTN]", screen);
		Assert.True(USRelationshipPanel.Instance.PanelVisible);

		// Once the panel has slid up, Sandy's Go closes it (its slide back down) and takes the player
		// to her, in Spring Bay, where the map opens again.
		UIWidget panel = UIManager.Instance.root.FindWidget("Relationships");
		Assert.True(WorldBoot.RunUntil(() => panel.region.rect.yMax <= panel.parent.region.rect.yMax - 100, 300));
		GameHost.Click("Grid Item 2/GoBTN");
		Assert.True(WorldBoot.RunUntil(() => USRelationshipPanel.Instance == null, 300));
		Assert.False(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.RPTracker));
		Assert.True(WorldBoot.RunUntil(() => ZoneManager.Instance.currentZone != null && WorldBoot.InWorld() && WorldBoot.Npc("Sandy") != null, 1500));
		Assert.True(Vector3.Distance(PlayerController.Instance.transform.position, WorldBoot.Npc("Sandy").transform.position) < 4f);
		GameHost.Click("MiniMapBtn");
		Assert.True(WorldBoot.RunUntil(() => ZoneMap.Instance.enabled, 300));
		GameHost.Click("GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => !ZoneMap.Instance.enabled, 300));
	}

	// A player whose NPCs are all still locked sees them listed, locked (USPopulateNPCGrid.cs:161).
	[Fact]
	public void RelationshipsButtonListsTheNpcsWhenAllAreLocked()
	{
		CallbackDelegate<List<GSFNPC>> allLocked = npcs => { foreach (GSFNPC npc in npcs) npc.locked = true; };
		NotificationService<List<GSFNPC>>.AddListener("PlayerNPCsEvent", allLocked);
		try
		{
			GameHost.Click("RelationshipBtn");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Skye"), 300));
			Assert.Contains("Sandy", GameHost.ScreenText());
		}
		finally
		{
			NotificationService<List<GSFNPC>>.RemoveListener("PlayerNPCsEvent", allLocked);
		}
	}
}

/// <summary>
/// The rules the zones and their people rest on, each through its own class on the engine
/// stand-in, with the stand-in server answering where one calls a service: a zone's location, the
/// other players' details, the NPCs' relationships, the level-design scripts and a fog zone. Each
/// test starts and ends on an empty world.
/// </summary>
public class ZonesPeopleRulesTests : IDisposable
{
	public ZonesPeopleRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Zones and travel: the location's answer enters the server's zone, which is then reused.
	[Fact]
	public void InitLocationEntersTheServersZoneAndThenReusesIt()
	{
		GameTestSupport.Connect();
		bool loggedIn = false;
		ClientManager.Instance.session.SendMessage(ServiceClass.UserServer, GSFUserService.Login, new GSFLoginSvc.GSFRequest("player", "player", 0, null, null, null, null, 0, null), (s, m, r, c) => loggedIn = true, null);
		Assert.True(GameTestSupport.RunUntil(() => loggedIn));
		List<GSFZoneInstance> entered = new List<GSFZoneInstance>();
		CallbackDelegate<GSFZoneInstance> onEnter = z => entered.Add(z);
		NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", onEnter);
		ZoneManager.Instance.currentZone = null;
		try
		{
			GSFOID spring = new GSFOID(4, 16, 0, 2421515);
			ZoneManager.Instance.InitLocationZone(spring);
			Assert.True(GameTestSupport.RunUntil(() => entered.Count == 1));
			Assert.Equal(spring, ZoneManager.Instance.currentZone.zone.oid);
			Assert.Null(ZoneManager.Instance.yardPlayerId);
			Assert.Equal(GameTestSupport.Server.SyncPort, GameSettings.syncServerPort);

			// Known now: announced at once, with no second call to the server.
			ZoneManager.Instance.InitLocationZone(spring);
			Assert.Equal(2, entered.Count);
			Assert.Same(entered[0], entered[1]);
		}
		finally
		{
			NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", onEnter);
			ZoneManager.Instance.currentZone = null;
		}
	}

	// Other players: their details are asked once for the callers waiting, then served from the cache.
	[Fact]
	public void PlayerDetailsAreAskedOnceForWaitingCallersThenServedFromTheCache()
	{
		GSFOID other = new GSFOID(4, 1, 1, 77);
		List<string> answers = new List<string>();
		GameTestSupport.WithServerAnswering("GET_OTHER_PLAYER_DETAILS", "{ \"otherPlayerDetails\": { \"playerName\": \"friend\", \"level\": 3 } }", () =>
		{
			PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("first " + details.playerName));
			PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("second " + details.playerName + " " + p[0]), "x");
			Assert.True(GameTestSupport.RunUntil(() => answers.Count == 2));
		});
		Assert.Equal(new[] { "first friend", "second friend x" }, answers);

		// Cached: answered at once, with no call.
		PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("cached " + details.level));
		Assert.Equal("cached 3", answers[2]);
	}

	// NPC interaction and relationships: talking to an NPC refreshes the relationship levels.
	[Fact]
	public void TalkingToAnNpcRefreshesTheRelationshipLevels()
	{
		GameTestSupport.Connect();
		NPCManager npcs = NPCManager.Instance;
		GSFOID zone = npcs.currentZone;
		npcs.currentZone = new GSFOID(4, 16, 0, 2421515);
		List<List<GSFNpcRelationship>> events = new List<List<GSFNpcRelationship>>();
		CallbackDelegate<List<GSFNpcRelationship>> onEvent = r => events.Add(r);
		NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", onEvent);
		npcs.NpcInteraction(new GSFOID(4, 30, 0, 81), 1, 5);
		bool refreshed = GameTestSupport.RunUntil(() => events.Count == 1);

		GSFOID known = new GSFOID(4, 30, 0, 81), met = new GSFOID(4, 30, 0, 82);
		npcs.listRelationships[known] = new NPCManager.NPCRelationship() { level = 1 };
		NPCManager.NPCRelationship kept = npcs.listRelationships[known];
		List<GSFNpcRelationship> levels = new List<GSFNpcRelationship>()
		{
			new GSFNpcRelationship() { npcID = known, level = 2, points = 40, minPoints = 30, maxPoints = 60 },
			new GSFNpcRelationship() { npcID = met, level = 1, points = 5, minPoints = 0, maxPoints = 29 }
		};
		GameTestSupport.Handle(npcs, "GetNPCRelationshipsHandler", new GSFGetNpcRelationshipsSvc.GSFResponse() { relationships = levels }, null);
		NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", onEvent);
		npcs.currentZone = zone;
		NPCManager.NPCRelationship first = npcs.listRelationships[met];
		npcs.listRelationships.Remove(known);
		npcs.listRelationships.Remove(met);

		Assert.True(refreshed);
		Assert.Same(levels, events[1]);
		Assert.Equal(new int[] { 2, 40, 30, 60 }, new int[] { kept.level, kept.points, kept.min, kept.max });
		Assert.Equal(new int[] { 1, 5, 0, 29 }, new int[] { first.level, first.points, first.min, first.max });
	}

	// Level-design scripts: a lever's trigger opens the door, then its timed script chains on to
	// the next, and the trigger fires once.
	[Fact]
	public void LeverTriggerOpensTheDoorThenItsTimedScriptChainsOnToTheNextAndFiresOnce()
	{
		GameObject door = new GameObject("Door");
		door.SetActive(false);
		GameObject lamp = new GameObject("Lamp");
		GameObject lever = new GameObject("Lever");
		LDSimpleTrigger trigger = lever.AddComponent<LDSimpleTrigger>();
		trigger.triggerActive = true;
		trigger.triggerEvent = "ZonesPeopleRules.LeverPulled";
		trigger.ldScriptList.Add("Open");
		LDActivate open = lever.AddComponent<LDActivate>();
		open.scriptName = "Open";
		open.activate = true;
		open.effectedGameObjects.Add(door);
		open.duration = 0.05f;
		open.nextScript = "Close";
		LDActivate close = lever.AddComponent<LDActivate>();
		close.scriptName = "Close";
		close.effectedGameObjects.Add(lamp);
		// A trigger fired by an event is forced, and a forced trigger skips sit/mount/interact scripts.
		GameObject bench = new GameObject("Bench");
		bench.SetActive(false);
		LDActivate sit = lever.AddComponent<LDActivate>();
		sit.scriptName = "SitOnBench";
		sit.activate = true;
		sit.effectedGameObjects.Add(bench);
		trigger.ldScriptList.Add("SitOnBench");
		PlayerLoop.Frame();

		NotificationService<bool>.Notify("ZonesPeopleRules.LeverPulled", true);
		Assert.True(door.activeSelf);
		Assert.True(lamp.activeSelf);
		Assert.Same(trigger, open.triggerParent);
		Assert.False(bench.activeSelf);
		Assert.False(trigger.triggerActive);

		// Once Open's duration has run out, EndScript goes on to the next script, "Close".
		Assert.True(GameTestSupport.RunUntil(() => !lamp.activeSelf, 200));

		door.SetActive(false);
		NotificationService<bool>.Notify("ZonesPeopleRules.LeverPulled", true);
		Assert.False(door.activeSelf);
	}

	// Level-design scripts: "*object:script" reaches a script on any object through the registry,
	// and an external trigger there passes the call on only while it is armed.
	[Fact]
	public void LdGlobalScriptNamesReachOtherObjectsAndAnUnarmedExternalTriggerStopsThere()
	{
		GameObject door = new GameObject("Door");
		door.SetActive(false);
		GameObject bell = new GameObject("BellLight");
		bell.SetActive(false);
		GameObject gate = Asleep("Gate"), alarm = Asleep("Alarm"), lever = Asleep("Lever");
		LDActivate open = Scripted<LDActivate>(gate, "Open");
		open.activate = true;
		open.effectedGameObjects.Add(door);
		LDSimpleTrigger ring = Scripted<LDSimpleTrigger>(alarm, "Ring");
		ring.eventType = LDSimpleTrigger.EventType.OnExternalTrigger;
		ring.ldScriptList.Add("Bell");
		LDActivate ding = Scripted<LDActivate>(alarm, "Bell");
		ding.activate = true;
		ding.effectedGameObjects.Add(bell);
		LDSimpleTrigger pull = Scripted<LDSimpleTrigger>(lever, "Pull");
		pull.keepTriggerActive = true;
		pull.ldScriptList.AddRange(new[] { "*Gate:Open", "*Alarm:Ring" });
		foreach (GameObject go in new[] { gate, alarm, lever }) go.SetActive(true);
		PlayerLoop.Frame();

		pull.TriggerScripts();
		Assert.True(door.activeSelf);
		Assert.False(bell.activeSelf);

		ring.triggerActive = true;
		pull.TriggerScripts();
		Assert.True(bell.activeSelf);
	}

	// The intro's collection count: reaching the target reports it and plays the intro's next
	// object, once; a further pickup does neither.
	[Fact]
	public void TheIntrosCollectionCountMovesTheIntroOnOnceWhenItsTargetIsReached()
	{
		Analytics.Tracker saved = Analytics.gua;
		Analytics.gua = new Analytics.Tracker();
		IntroManager.destroyed = false;
		try
		{
			foreach (string step in new[] { "Intro Step 1", "Intro Step 2", "Intro Step 3" }) new GameObject(step);
			IntroObjectController intro = new GameObject("Intro Objects").AddComponent<IntroObjectController>();
			intro.objects.AddRange(new[] { "Intro Step 1", "Intro Step 2", "Intro Step 3" });
			PlayerLoop.Frame();
			Assert.Equal("Intro Step 1", IntroObjectController.Instance.currentObject.name);

			// Half of the four shells: the second one collected reaches the target.
			USTaskVariables count = new GameObject("Shells").AddComponent<USTaskVariables>();
			count.percentageOfTotal = 0.5f;
			List<CollectObject> shells = new List<CollectObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject shell = new GameObject("Shell");
				shell.transform.parent = count.transform;
				shells.Add(shell.AddComponent<CollectObject>());
			}
			shells[0].StartScript();
			Assert.Equal("Intro Step 1", IntroObjectController.Instance.currentObject.name);
			shells[1].StartScript();
			Assert.Equal("Intro Step 2", IntroObjectController.Instance.currentObject.name);
			shells[2].StartScript();
			Assert.Equal("Intro Step 2", IntroObjectController.Instance.currentObject.name);
			Assert.Equal(new[] { "screen /complete_nix" }, Analytics.gua.hits);
			Assert.Equal(2, count.mCollectCount);
		}
		finally
		{
			Analytics.gua = saved;
			IntroManager.Instance.DestroyIntroObjects();
		}
	}

	/// <summary>Scripts are set up before their object wakes, as a scene's saved fields are.</summary>
	private static GameObject Asleep(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static T Scripted<T>(GameObject go, string scriptName) where T : LDScript
	{
		T script = go.AddComponent<T>();
		script.scriptName = scriptName;
		return script;
	}

	// Graphics and environment effects: a fog zone applies its fog while the player is inside and
	// restores the scene's fog after.
	[Fact]
	public void FogZoneAppliesItsFogWhileThePlayerIsInsideAndRestoresTheSceneFogAfter()
	{
		bool fog = RenderSettings.fog;
		Color color = RenderSettings.fogColor;
		float density = RenderSettings.fogDensity;
		try
		{
			RenderSettings.fog = false;
			GameObject player = new GameObject("Player");
			Collider body = player.AddComponent<CapsuleCollider>();
			player.AddComponent<PlayerController>();
			ModifyFog zone = new GameObject("Swamp").AddComponent<ModifyFog>();
			zone.fogColor = new Color(0.1f, 0.3f, 0.1f, 1f);
			zone.fogDensity = 0.2f;
			PlayerLoop.Frame();

			zone.SendMessage("OnTriggerEnter", body);
			PlayerLoop.Frame();
			Assert.True(RenderSettings.fog);
			Assert.Equal(zone.fogColor, RenderSettings.fogColor);
			Assert.Equal(0.2f, RenderSettings.fogDensity);

			zone.SendMessage("OnTriggerExit", body);
			PlayerLoop.Frame();
			Assert.False(RenderSettings.fog);
			Assert.Equal(color, RenderSettings.fogColor);
			Assert.Equal(density, RenderSettings.fogDensity);
		}
		finally
		{
			RenderSettings.fog = fog;
			RenderSettings.fogColor = color;
			RenderSettings.fogDensity = density;
		}
	}
}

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
}

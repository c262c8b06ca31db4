using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A mob (multiplayer) quest as a user reaches it from the host: the team games' trigger in Spring
/// Bay, its menu of quests, a quest's play and start, the loader up to the quest's instance scene.
/// </summary>
public class MobQuestTests : IClassFixture<WorldBoot>
{
	// Mob quests and the space race: the trigger's three quests show in the team-play menu; Play
	// creates and accepts one, the group's list shows the player, and its start starts the quest:
	// the loader asks for the quest's instance and loads its scene (bundle content), shown through
	// the scene's own player camera; its Cancel goes back.
	[Fact]
	public void TheTeamGamesTriggerShowsItsQuestsAndPlayCreatesStartsAndLoadsTheQuestsInstanceWhoseCancelGoesBack()
	{
		UIWidget menu = OpenTeamGames();
		string screen = GameHost.ScreenText();
		// The building's heading and a play button for each tier (the titles are bitmap-font glyphs).
		Assert.Contains("Team Adventures", screen);
		Assert.Contains("[Greenbutton1]", screen);
		Assert.Contains("[Greenbutton2]", screen);
		Assert.Contains("[Greenbutton3]", screen);

		GameHost.TypeLine("click Greenbutton1");
		UIWidget group = UIManager.Instance.root.FindWidget("Group Members");
		Assert.True(WorldBoot.RunUntil(() => group.visible, 600));
		Assert.False(menu.visible);
		WorldBoot.RunUntil(() => false, 2);
		Assert.Contains("Cosmic Crystals", GameHost.ScreenText());
		Assert.Contains("Player", GameHost.ScreenText());

		GameHost.TypeLine("click Group Members/Greenbutton");
		Assert.True(WorldBoot.RunUntil(() => QuestManager.Instance.isMultiplayerRunning, 600));
		// The loader asks for the quest's instance, loads its scene (its objects are bundle content)
		// and adds the quest's game script there.
		Assert.True(WorldBoot.RunUntil(() => Application.loadedLevelName == "CosmicCrystals_Instance", 1500));
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<SpaceRace>() != null, 600));
		// The loading screen hands the scene's rig to the camera controller (AWLoadingScreen.cs:404-430).
		Assert.True(WorldBoot.RunUntil(() => !AWLoadingScreen.isActive, 1500));
		Assert.Same(GameObject.Find("Player Camera").GetComponent<PlayerControllerCamera>(), CameraController.Instance.activeCamera);
		Assert.Same(GameObject.Find("Player Camera").GetComponent<Camera>(), Camera.main);

		// The instance's Cancel, once the first click has put the instructions away, abandons the
		// quest and takes the player back to Spring Bay.
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout") != null && UIManager.Instance.root.FindWidget("Instructions Min") != null, 1500));
		WorldBoot.Type("click Instructions Min");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystalsIntro_Layout") == null, 300));
		GameHost.Click("CancelBase");
		Assert.True(WorldBoot.RunUntil(() => Application.loadedLevelName == "Spring_Bay" && !QuestManager.Instance.isMultiplayerRunning && WorldBoot.InWorld(), 1500));
		Assert.Null(QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer));
	}

	/// <summary>In Spring Bay, the team games' trigger clicked: its team-play menu with its three quests.</summary>
	internal static UIWidget OpenTeamGames()
	{
		WorldBoot.ToSpringBay(() => UnityEngine.Object.FindObjectOfType<MultiplayerQuestTrigger>() != null);
		WorldBoot.Type("click-object TeamGames Trigger");
		UIWidget menu = null;
		Assert.True(WorldBoot.RunUntil(() => (menu = UIManager.Instance.root.FindWidget("Npc Menu")) != null && menu.visible && menu.FindWidget("Game3").visible, 600));
		WorldBoot.RunUntil(() => false, 2);
		return menu;
	}
}

/// <summary>
/// The rune adventure's instance, from a boot of its own: the crystals' quest above leaves the player
/// back in Spring Bay.
/// </summary>
public class MobQuestRunesTests : IClassFixture<WorldBoot>
{
	// The rune adventure: its instance, whose game's own WIN button sends the quest's end flag (its
	// quest file's), which the server answers, and its Cancel, which goes back; a request for an
	// item the data leaves without an id (a flag a quest's file lacks) gets the server's error, and
	// the session goes on.
	[Fact]
	public void TheRuneAdventuresWinSendsItsEndFlagWhichTheServerAnswersAndItsCancelGoesBack()
	{
		MobQuestTests.OpenTeamGames();
		WorldBoot.Type("click Greenbutton2");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Group Members").visible, 600));
		WorldBoot.Type("click Group Members/Greenbutton");
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<Runescape>() != null && UIManager.Instance.root.FindWidget("root uiwidget RuneIMP_Layout") != null && UIManager.Instance.root.FindWidget("Instructions Min") != null, 2000));
		MultiplayerQuest quest = (MultiplayerQuest)QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);
		Assert.Equal(new GSFOID(291889550848952062L), quest.endFlagId);

		// The first click in the instance puts its instructions away
		// (MultiplayerQuestIntructionsUI.cs:62-84).
		WorldBoot.Type("click Instructions Min");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystalsIntro_Layout") == null, 300));

		// The WIN press (an IMGUI button) sends the flag; the server's answer comes to the call the
		// game left without a handler (Runescape.cs:373-388), here given one that keeps it.
		GameHost.TypeLine("click-gui WIN");
		object call = null;
		Assert.True(WorldBoot.RunUntil(() => (call = Waiting(quest.endFlagId)) != null, 100));
		GSFResponseMessage answer = null;
		call.GetType().GetField("successHandler").SetValue(call, (GSFSession.CallResponseHandler)((session, response, request, context) => answer = response));
		Assert.True(WorldBoot.RunUntil(() => answer != null, 300));
		Assert.IsType<GSFAddQuestItemSvc.GSFResponse>(answer.Body);
		Assert.Equal(quest.playerQuestId, ((GSFAddQuestItemSvc.GSFRequest)((GSFRequestMessage)call.GetType().GetField("request").GetValue(call)).Body).playerQuestId);

		bool refused = false;
		QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, null, 1, string.Empty, ZoneManager.Instance.currentZone.oid, new GSFObjectPosition(), null, null, string.Empty, null, null, delegate { refused = true; });
		Assert.True(WorldBoot.RunUntil(() => refused, 300));

		GameHost.Click("CancelBase");
		Assert.True(WorldBoot.RunUntil(() => Application.loadedLevelName == "Spring_Bay" && !QuestManager.Instance.isMultiplayerRunning && WorldBoot.InWorld(), 1500));
	}

	/// <summary>
	/// The session's call of the quest item of that id still waiting for its answer (GSFSession keeps
	/// them by request id), or null.
	/// </summary>
	private static object Waiting(GSFOID itemId)
	{
		System.Collections.IDictionary calls = (System.Collections.IDictionary)typeof(GSFSession).GetField("responseHandlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ClientManager.Instance.session);
		foreach (object call in calls.Values)
		{
			GSFAddQuestItemSvc.GSFRequest item = ((GSFRequestMessage)call.GetType().GetField("request").GetValue(call)).Body as GSFAddQuestItemSvc.GSFRequest;
			if (item != null && itemId.Equals(item.itemId)) return call;
		}
		return null;
	}
}

/// <summary>
/// The rules the mob quests rest on, each through its own class on the engine stand-in, with the
/// stand-in server answering where one calls a service: a group's quest, the space race's shields
/// and the rune adventure's buttons and start flag. Each test starts and ends on an empty world.
/// </summary>
public class MobQuestRulesTests : IDisposable
{
	public MobQuestRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Group quests: the quest a group is invited to is joined, then accepted.
	[Fact]
	public void GroupQuestJoinsTheInvitedQuestThenAcceptsIt()
	{
		GameTestSupport.Connect();
		ClientLFGManager lfg = new ClientLFGManager();
		List<object[]> accepted = new List<object[]>();
		ClientLFGManager.ClientLFGAcceptCallback onAccept = (q, id, isAccepted, canStart, canPlay) => accepted.Add(new object[] { q, id, isAccepted });
		lfg.AcceptQuest(onAccept);
		Assert.Equal(new object[] { null, null, false }, accepted[0]);

		List<object[]> joined = new List<object[]>();
		GSFOID playerQuestId = new GSFOID(4, 53, 0, 9);
		lfg.SetLFGContext(new GSFOID(4, 1, 1, 2), playerQuestId, (q, id) => joined.Add(new object[] { q, id }));
		Assert.True(GameTestSupport.RunUntil(() => joined.Count == 1));
		GSFQuest quest = (GSFQuest)joined[0][0];
		Assert.Equal(new GSFOID(4, 15, 0, 40), quest.oid);
		Assert.Equal(playerQuestId, joined[0][1]);
		lfg.AcceptQuest(onAccept);
		Assert.True(GameTestSupport.RunUntil(() => accepted.Count == 2));
		Assert.Equal(new object[] { quest, playerQuestId, false }, accepted[1]);

		// An invite whose quest is gone reports nothing to join.
		GameTestSupport.Handle(lfg, "GetInvitedPlayerQuestHandler", new GSFGetInvitedPlayerQuestSvc.GSFResponse(), null);
		Assert.Equal(new object[] { null, null }, joined[1]);
	}

	// Group quests: a player who left the quest and joins it again is in it again.
	[Fact]
	public void APlayerWhoLeftTheQuestAndJoinsAgainIsInItAgain()
	{
		GSFPlayer before = ClientManager.Instance.player;
		ClientManager.Instance.player = new GSFPlayer();
		ClientManager.Instance.player.oid = new GSFOID(4, 1, 1, 1);
		MultiplayerQuest quest = new MultiplayerQuest();
		try
		{
			quest.AddParticipant(ClientManager.Instance.player.oid);
			quest.RemoveParticipant(ClientManager.Instance.player.oid);
			quest.AddParticipant(ClientManager.Instance.player.oid);
			Assert.False(quest.participants[ClientManager.Instance.player.oid].playerLeft);
		}
		finally
		{
			ClientManager.Instance.player = before;
		}
	}

	// Group quests: a participant's slot, hidden while too few play, shows the player who joins.
	[Fact]
	public void AParticipantSlotHiddenWhileTooFewPlayShowsThePlayerWhoJoins()
	{
		GameTestSupport.Connect();
		GSFPlayer before = ClientManager.Instance.player;
		ClientManager.Instance.player = new GSFPlayer();
		ClientManager.Instance.player.oid = new GSFOID(4, 1, 1, 1);
		MultiplayerQuest quest = new MultiplayerQuest();
		quest.AddParticipant(ClientManager.Instance.player.oid);
		// The quest the player's group plays (set as the controller sets it when the quest is accepted).
		object controller = typeof(QuestManager).GetField("mMultiPlayerQuestController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(QuestManager.Instance);
		controller.GetType().GetField("mActiveQuest", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, quest);
		UIWidget slot = new UIWidget();
		slot.Init(null, "Player2");
		UITextArea name = slot.AddWidget<UITextArea>("Name 2");
		try
		{
			name.AddScript<USQuestParticipantSlot>();
			Assert.False(slot.visible);

			// Bud joins; his name comes from the server.
			quest.AddParticipant(new GSFOID(4, 1, 1, 2));
			Assert.True(GameTestSupport.RunUntil(() => name.text == "Bud"));
			Assert.True(slot.visible);
		}
		finally
		{
			name.GetScript<USQuestParticipantSlot>()?.OnDestroy();
			QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
			ClientManager.Instance.player = before;
		}
	}

	// Mob quests: a details button sends the quest type its layout names, before its Show or after.
	[Fact]
	public void AMobDetailsButtonSendsTheQuestTypeItsLayoutNames()
	{
		TreeNode script = new TreeNode("Script", "USToggleMobDetails");
		script.AddChild("QuestType", "WorldEvent");
		script.AddChild("Show", true);
		USToggleMobDetails button = (USToggleMobDetails)new UIWidget().AddScript(script);
		USToggleMobDetails.UIQuestDetails details = null;
		CallbackDelegate<USToggleMobDetails.UIQuestDetails> listener = sent => details = sent;
		NotificationService<USToggleMobDetails.UIQuestDetails>.AddListener("ShowMobUIDetails", listener);
		try
		{
			button.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
		}
		finally
		{
			NotificationService<USToggleMobDetails.UIQuestDetails>.RemoveListener("ShowMobUIDetails", listener);
		}
		Assert.Equal(QuestType.WorldEvent, details.questType);
		Assert.True(details.show);
	}

	// The space race unshields new items until it is aborted.
	[Fact]
	public void SpaceRaceUnshieldsNewItemsUntilAborted()
	{
		MultiplayerQuest quest = ShippedQuest("World/Quest_Crystals.txt");
		GameObject game = new GameObject("SpaceRace");
		SpaceRace race = game.AddComponent<SpaceRace>();
		race.quest = quest;
		GameTestSupport.RunUntil(() => false, 2);

		GameObject crystal = new GameObject("Crystal");
		crystal.AddComponent<TaskCollectableItem>();
		GameObject shield = new GameObject("shield");
		shield.AddComponent<SphereCollider>();
		shield.transform.parent = crystal.transform;
		NotificationService<GameObject>.Notify("NextItemSpawned", crystal);
		bool shieldedWhileLive = shield.activeSelf;
		race.AbortGame();
		shield.SetActiveRecursively(true);
		NotificationService<GameObject>.Notify("NextItemSpawned", crystal);
		bool shieldedAfterAbort = shield.activeSelf;
		UnityEngine.Object.DestroyImmediate(crystal);
		UnityEngine.Object.DestroyImmediate(game);

		Assert.False(shieldedWhileLive);
		Assert.True(shieldedAfterAbort);
	}

	// The rune adventure shares its buttons and raises the start flag once.
	[Fact]
	public void RuneAdventureSharesItsButtonsAndRaisesTheStartFlagOnce()
	{
		GameTestSupport.Connect();
		MultiplayerQuest quest = ShippedQuest("World/Quest_Runes.txt");
		quest.template.oid = new GSFOID(4, 40, 0, 33);
		quest.playerQuestId = new GSFOID(4, 41, 0, 33);
		quest.startFlagId = new GSFOID(4, 50, 0, 1);
		quest.endFlagId = new GSFOID(4, 50, 0, 2);
		MultiplayerQuest.Button gate = new MultiplayerQuest.Button() { uniqueName = "RuneGate" };
		gate.state["open"] = "false";
		quest.buttons.Add(gate);
		GameObject game = new GameObject("Runescape");
		Runescape runes = game.AddComponent<Runescape>();
		runes.quest = quest;
		GameTestSupport.RunUntil(() => quest.syncObjects.Count > 0, 5);

		int startFlags = 0;
		CallbackDelegate<bool> onStart = b => startFlags++;
		NotificationService<bool>.AddListener("MultiplayerStartFlag", onStart);
		Notification collected = new Notification(new GSFOID(4, 1, 1, 1));
		collected.objectId2 = quest.startFlagId;
		runes.QuestItemCollected(collected);
		runes.QuestItemCollected(collected);
		NotificationService<bool>.RemoveListener("MultiplayerStartFlag", onStart);
		UnityEngine.Object.DestroyImmediate(game);

		GSFSynchronizableObject shared = Assert.Single(quest.syncObjects);
		Assert.Equal("RuneGate", shared.uniqueName);
		Assert.Same(gate.state, shared.state);
		Assert.Equal(1, startFlags);
	}

	/// <summary>A team quest with its shipped quest file (data.json's), loaded as the quest's details step loads it (LoadQuestDetails).</summary>
	private static MultiplayerQuest ShippedQuest(string file)
	{
		MultiplayerQuest quest = new MultiplayerQuest();
		quest.template = new GSFQuest();
		quest.template.assetMap = new Dictionary<string, List<GSFAsset>>() { { "Treenode", new List<GSFAsset>() { new GSFAsset() { assetTypeName = "Treenode", cdnId = file, resName = file } } } };
		// The Update below would also run the loads earlier tests queued, for screens they tore down.
		GameTestSupport.DropQueuedLoads();
		new LoadQuestDetails(quest).Begin();
		// The file comes to the step from DownloadManager's next Update, which a booted game's frames run.
		Assert.True(GameTestSupport.RunUntil(() => { DownloadManager.Instance.Update(); return quest.jsonData != null; }));
		return quest;
	}
}

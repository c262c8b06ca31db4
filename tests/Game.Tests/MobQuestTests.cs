using UnityEngine;
using Xunit;

/// <summary>
/// A mob (multiplayer) quest as a user reaches it from the host: the team games' trigger in Spring
/// Bay, its menu of quests, a quest's play and start, the loader up to the quest's instance scene.
/// </summary>
public class MobQuestTests : IClassFixture<WorldBoot>
{
	// Jobs 31, 32, 33: the trigger's three quests show in the team-play menu; Play creates and
	// accepts one, the group's list shows the player, and its start starts the quest: the loader
	// asks for the quest's instance and loads its scene (bundle content); its Cancel goes back.
	[Fact]
	public void TheTeamGamesTriggerShowsItsQuestsAndPlayCreatesStartsAndLoadsTheQuestsInstanceWhoseCancelGoesBack()
	{
		ZoneManager.Instance.TravelToZone(new GSFOID(4, 16, 0, 2421515), true);
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<MultiplayerQuestTrigger>() != null && ZoneManager.Instance.currentZone != null && ZonesPeopleTests.Landed(), 1500));
		GameHost.TypeLine("click-object TeamGames Trigger");
		UIWidget menu = null;
		Assert.True(WorldBoot.RunUntil(() => (menu = UIManager.Instance.root.FindWidget("Npc Menu")) != null && menu.visible && menu.FindWidget("Game3").visible, 600));
		WorldBoot.RunUntil(() => false, 2);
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

		// The instance's Cancel, once the first click has put the instructions away, abandons the
		// quest and takes the player back to Spring Bay.
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout") != null && UIManager.Instance.root.FindWidget("Instructions Min") != null, 1500));
		WorldBoot.Type("click Instructions Min");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystalsIntro_Layout") == null, 300));
		GameHost.Click("CancelBase");
		Assert.True(WorldBoot.RunUntil(() => Application.loadedLevelName == "Spring_Bay" && !QuestManager.Instance.isMultiplayerRunning && ZonesPeopleTests.Landed(), 1500));
		Assert.Null(QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer));
	}
}

/// <summary>
/// The rune adventure's instance, from a boot of its own: the crystals' quest above leaves the player
/// back in Spring Bay.
/// </summary>
public class MobQuestRunesTests : IClassFixture<WorldBoot>
{
	// Job 33: the rune adventure's instance, with the end flag its game sends (its WIN button), and
	// its Cancel, which goes back; a request for an item the data leaves without an id (a flag a
	// quest's file lacks) gets the server's error, and the session goes on.
	[Fact]
	public void TheRuneAdventuresInstanceHasItsEndFlagAndItsCancelGoesBack()
	{
		ZoneManager.Instance.TravelToZone(new GSFOID(4, 16, 0, 2421515), true);
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<MultiplayerQuestTrigger>() != null && ZoneManager.Instance.currentZone != null && ZonesPeopleTests.Landed(), 1500));
		WorldBoot.Type("click-object TeamGames Trigger");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Npc Menu") != null && UIManager.Instance.root.FindWidget("Npc Menu").visible && UIManager.Instance.root.FindWidget("Game3").visible, 600));
		WorldBoot.RunUntil(() => false, 2);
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

		bool refused = false;
		QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, null, 1, string.Empty, ZoneManager.Instance.currentZone.oid, new GSFObjectPosition(), null, null, string.Empty, null, null, delegate { refused = true; });
		Assert.True(WorldBoot.RunUntil(() => refused, 300));

		GameHost.Click("CancelBase");
		Assert.True(WorldBoot.RunUntil(() => Application.loadedLevelName == "Spring_Bay" && !QuestManager.Instance.isMultiplayerRunning && ZonesPeopleTests.Landed(), 1500));
	}
}

using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A mob (multiplayer) quest as a user reaches it from the host: the team games' trigger in Spring
/// Bay, its menu of quests, a quest's play and start, the loader up to the quest's instance scene.
/// </summary>
public class MobQuestTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		mBoot.Dispose();
	}

	// Jobs 31, 32, 33: the trigger's three quests show in the team-play menu; Play creates and
	// accepts one, the group's list shows the player, and its start starts the quest: the loader
	// asks for the quest's instance and loads its scene (bundle content).
	[Fact]
	public void TheTeamGamesTriggerShowsItsQuestsAndPlayCreatesStartsAndLoadsTheQuestsInstance()
	{
		ZoneManager.Instance.TravelToZone(new GSFOID(4, 16, 0, 2421515), true);
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MultiplayerQuestTrigger>() != null && ZoneManager.Instance.currentZone != null && ZonesPeopleTests.Landed(), 1500));
		GameHost.TypeLine("click-object TeamGames Trigger");
		UIWidget menu = null;
		Assert.True(RunUntil(() => (menu = UIManager.Instance.root.FindWidget("Npc Menu")) != null && menu.visible && menu.FindWidget("Game3").visible, 600));
		RunUntil(() => false, 2);
		string screen = GameHost.ScreenText();
		// The building's heading and a play button for each tier (the titles are bitmap-font glyphs).
		Assert.Contains("Team Adventures", screen);
		Assert.Contains("[Greenbutton1]", screen);
		Assert.Contains("[Greenbutton2]", screen);
		Assert.Contains("[Greenbutton3]", screen);

		GameHost.TypeLine("click Greenbutton1");
		UIWidget group = UIManager.Instance.root.FindWidget("Group Members");
		Assert.True(RunUntil(() => group.visible, 600));
		Assert.False(menu.visible);
		RunUntil(() => false, 2);
		Assert.Contains("Cosmic Crystals", GameHost.ScreenText());
		Assert.Contains("Player", GameHost.ScreenText());

		GameHost.TypeLine("click Group Members/Greenbutton");
		Assert.True(RunUntil(() => QuestManager.Instance.isMultiplayerRunning, 600));
		// The loader asks for the quest's instance, loads its scene (its objects are bundle content)
		// and adds the quest's game script there.
		Assert.True(RunUntil(() => Application.loadedLevelName == "CosmicCrystals_Instance", 1500));
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<SpaceRace>() != null, 600));
	}

	private bool RunUntil(Func<bool> done, int frames)
	{
		return mBoot.RunUntil(done, frames);
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The microgames on task items, as a user plays them from the host in Spring Bay through the
/// shipped layouts and data: Sandy's pearl (the Simon game) and Mo's things, each won in its game.
/// </summary>
public class MicrogamesTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		// A game left running keeps the one-game-at-a-time flag (TaskActionItem.cs:16).
		TaskActionItem.ResetGameStarted();
		mBoot.Dispose();
	}

	// Job 49: the pearl's Simon game: the buttons light in turn, the same presses score the hit
	// that wins, and the won game collects the pearl.
	[Fact]
	public void ThePearlsSimonGameIsWonByPressingTheLitButtonsInTurn()
	{
		SequenceSimonGame game = StartSimon();
		Type("click Watch Button");
		// The first of the sequence lights in the print; then it is the player's turn.
		Assert.True(RunUntil(() => Screen().Contains("[Button " + (game.sequence[0] + 1) + "/High Light]"), 100));
		Assert.True(RunUntil(() => game.State == SequenceSimonGame.GameState.Prompt, 600));
		foreach (int button in game.sequence.ToArray()) Press("click Button " + (button + 1) + "/Color");
		Assert.True(RunUntil(() => Screen().Contains("Great!") && Screen().Contains("[Try 1/Check Mark]"), 60));
		Collected("Pearl");
	}

	// Job 49: a wrong press is a miss; the one error the Simon game allows ends it lost, which
	// fails the task its item belongs to (no spare pearl), and the HUD comes back.
	[Fact]
	public void AWrongPressLosesTheSimonGameAndFailsItsTask()
	{
		SequenceSimonGame game = StartSimon();
		Type("click Watch Button");
		Assert.True(RunUntil(() => game.State == SequenceSimonGame.GameState.Prompt, 600));
		Type("click Button " + ((game.sequence[0] + 1) % 5 + 1) + "/Color");
		Assert.True(RunUntil(() => Screen().Contains("Nice Try") && Screen().Contains("[Try 6/X Mark]"), 60));
		Assert.True(RunUntil(() => TaskController.Instance.currentTask == null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.MainDefaultHUD, 300));
		Assert.Contains("[Logout]", Screen());
	}

	// Job 47: Mo's rake: a press with the marker away from the hot spot is a miss, one with the
	// marker in it (at 40 px a second it gets there in about four seconds) the hit that wins.
	[Fact]
	public void TheTimingGameCountsAMissAwayFromTheHotSpotAndWinsOnAHitInIt()
	{
		TakeMosTask();
		Type("click-object Rake");
		Assert.True(RunUntil(() => Screen().Contains("[Red Button]"), 100));
		Type("click Red Button");
		Assert.True(RunUntil(() => Screen().Contains("[Try 10-6/X Mark]"), 30));
		RunUntil(() => false, 150);
		Type("click Red Button");
		Assert.True(RunUntil(() => Screen().Contains("[Try 10-5/Check Mark]"), 30));
		Collected("Rake");
	}

	// Job 47: the second miss the rake's game allows loses it, and Mo's task fails.
	[Fact]
	public void TwoMissesLoseTheTimingGameAndFailMosTask()
	{
		TakeMosTask();
		Type("click-object Rake");
		Assert.True(RunUntil(() => Screen().Contains("[Red Button]"), 100));
		Type("click Red Button");
		RunUntil(() => false, 40);
		Type("click Red Button");
		Assert.True(RunUntil(() => Screen().Contains("[Try 10-7/X Mark]"), 30));
		Assert.True(RunUntil(() => TaskController.Instance.currentTask == null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.MainDefaultHUD, 300));
	}

	// Job 49: Mo's basket: a stop with the pear in the middle of the strip is a miss, with the
	// target apple the hit that wins.
	[Fact]
	public void TheMatchingGameOnMosBasketMissesOnThePearAndWinsOnTheApple()
	{
		TakeMosTask();
		Type("click-object Basket");
		Assert.True(RunUntil(() => Screen().Contains("[Microgame Wrapper/GameIcon0 Apple]") && Screen().Contains("[grid Item/icon Holder Pear.png]"), 100));
		UIMGGrid grid = (UIMGGrid)UIManager.Instance.root.FindWidget("mg grid");
		Assert.True(RunUntil(() => Middle(grid) == "Pear.png", 400));
		Type("click Red Button");
		Assert.True(RunUntil(() => Screen().Contains("[Try 10-6/X Mark]"), 30));
		Assert.True(RunUntil(() => Middle(grid) == "Apple.png", 400));
		Type("click Red Button");
		Assert.True(RunUntil(() => Screen().Contains("[Try 10-5/Check Mark]"), 30));
		Collected("Acorn", false);
		Collected("Basket");
	}

	// Job 49: Mo's acorn: two cards of different fruits turn back, pairs stay up; all pairs win,
	// and the player, paused while the board is open, moves again.
	[Fact]
	public void TheMemoGameTurnsBackAMismatchWinsOnAllPairsAndLetsThePlayerMove()
	{
		TakeMosTask();
		Type("click-object Acorn");
		Assert.True(RunUntil(() => Screen().Contains("[Board/MemoCell 1-1]"), 100));
		List<MemoCell> cards = UIManager.Instance.root.FindWidget("Board").children.Cast<MemoCell>().OrderBy(c => c.icon).ToList();
		Press("click " + cards[0].name);
		Press("click " + cards[2].name);
		Assert.Contains("[" + cards[2].name + "/Fruit Icon icon-fruit-50-", Screen());
		Assert.True(RunUntil(() => Screen().Contains("[Board/" + cards[2].name + " Icon CardBack_Normal]"), 100));
		foreach (MemoCell card in cards)
		{
			Press("click " + card.name);
			RunUntil(() => false, 20);
		}
		Collected("Acorn");
		Assert.False(PlayerController.IsUIPaused);
	}

	// Job 49: Mo's fruit bowl: each swap button swaps two neighbours of the lower row; the row
	// matching the upper one wins.
	[Fact]
	public void TheSwappingGameIsWonWhenTheSwappedRowMatchesTheOneAbove()
	{
		TakeMosTask();
		Type("click-object FruitBowl");
		Assert.True(RunUntil(() => Screen().Contains("[Microgame Wrapper/Static Icon 5 Icon "), 100));
		SequenceSwapGame game = UnityEngine.Object.FindObjectOfType<SequenceSwapGame>();
		string[] below = Enumerable.Range(1, 5).Select(i => Face("Swapping Icon " + i)).ToArray();
		Assert.Equal(game.userSequence, below);
		Assert.Equal(game.sequence, Enumerable.Range(1, 5).Select(i => Face("Static Icon " + i)));
		for (int pass = 0; pass < 5; pass++)
		{
			for (int i = 1; i < 5 && !game.sequence.SequenceEqual(game.userSequence); i++)
			{
				if (game.sequence.IndexOf(game.userSequence[i - 1]) < game.sequence.IndexOf(game.userSequence[i])) continue;
				Press("click Swap " + i);
				if (game != null) Assert.Equal(game.userSequence[i - 1], Face("Swapping Icon " + i));
			}
		}
		Collected("FruitBowl");
	}

	// Job 49: Mo's flowerpot: two cards clicked swap places; the row matching the icons above it
	// is the hit that wins.
	[Fact]
	public void TheSequenceMatcherIsWonBySwappingItsCardsIntoTheOrderAbove()
	{
		TakeMosTask();
		Type("click-object Flowerpot");
		Assert.True(RunUntil(() => Screen().Contains("[Six/Static-Icon-6 "), 100));
		SequenceMatchGame game = UnityEngine.Object.FindObjectOfType<SequenceMatchGame>();
		for (int i = 0; i < 6; i++)
		{
			if (game.userSequence[i] == game.sequence[i]) continue;
			// Each swap's cards travel for up to a second and a half before the next clicks count.
			RunUntil(() => false, 50);
			int j = game.userSequence.IndexOf(game.sequence[i]);
			Press("click Card-" + (i + 1));
			Press("click Card-" + (j + 1));
		}
		Assert.True(RunUntil(() => Screen().Contains("[Try 1/Check Mark]"), 100));
		Collected("Flowerpot");
	}

	// Job 52: Mo's windmill asks for a swipe to the right: a drag another way does nothing; its
	// exit leaves the game and the item, and the HUD comes back.
	[Fact]
	public void TheGestureGameIgnoresASwipeTheWrongWayAndItsExitLeavesTheItem()
	{
		TakeMosTask();
		Type("click-object Windmill");
		Assert.True(RunUntil(() => Screen().Contains("[MicroGesture/ArrowToRight]"), 100));
		Type("drag MicroGesture to ArrowToLeft");
		RunUntil(() => false, 10);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<GestureGame>());
		Type("click Exit Button");
		Assert.True(RunUntil(() => HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Task, 100));
		Assert.Null(UnityEngine.Object.FindObjectOfType<GestureGame>());
		Assert.Equal(1, Left("Windmill"));
		Assert.NotNull(GameObject.Find("Windmill(Clone)"));
	}

	// Job 44 over 47: a nix comes over the rake's game in its camera beside the zone's main one,
	// acts on the game and goes.
	[Fact]
	public void ANixOverAMicrogameComesActsAndGoes()
	{
		TakeMosTask();
		TaskController.Instance.currentPlayerTask.NixProbability = 1f;
		Type("click-object Rake");
		Assert.True(RunUntil(() => GameObject.Find("NixCamera") != null, 600));
		Assert.Equal("Main Camera Rig", GameObject.Find("NixCamera").transform.parent.name);
		Assert.True(RunUntil(() => GameObject.Find("NixCamera") == null, 300));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BarMatchGame>());
		// The game is played to its end, after the three seconds of the nix's effect (its nix
		// listener goes with it, not to the next test's game).
		RunUntil(() => false, 100);
		for (int i = 0; i < 5 && UnityEngine.Object.FindObjectOfType<BarMatchGame>() != null; i++)
		{
			Press("click Red Button");
			RunUntil(() => UnityEngine.Object.FindObjectOfType<BarMatchGame>() == null, 60);
		}
		Assert.Null(UnityEngine.Object.FindObjectOfType<BarMatchGame>());
	}

	/// <summary>Sandy's task taken, and the click on the pearl that starts its Simon game.</summary>
	private SequenceSimonGame StartSimon()
	{
		TakeTask("Sandy", 4);
		Type("click-object Pearl");
		SequenceSimonGame game = null;
		Assert.True(RunUntil(() => (game = UnityEngine.Object.FindObjectOfType<SequenceSimonGame>()) != null && Screen().Contains("Press to begin"), 100));
		Assert.Contains("[Button 5/Color Icon Color]", Screen());
		return game;
	}

	private void TakeMosTask()
	{
		TakeTask("Mo", 12);
		Assert.Contains("Odd Jobs for Mo", Screen());
	}

	/// <summary>
	/// In Spring Bay the NPC's task accepted, its items out; no nix comes over its games unless
	/// a test asks for one.
	/// </summary>
	private void TakeTask(string npc, int items)
	{
		GameHost.Click("ZoneBtn");
		Assert.True(RunUntil(() => ZonesPeopleTests.Landed() && UnityEngine.Object.FindObjectsOfType<NPCController>().Any(n => n.npcEntityName == npc && n.quest != null), 1500));
		Type("click-object NPC_" + npc);
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		Type("click Accept");
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Count(i => i.TaskInfo != null) == items, 600));
		// The camera swings back from the NPC to the player's.
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null && CameraController.Instance.activeCamera is PlayerControllerCamera, 300));
		RunUntil(() => false, 30);
		TaskController.Instance.currentPlayerTask.NixProbability = 0f;
	}

	/// <summary>The won game has ended, the HUD is back, and its item is collected (a step of the task).</summary>
	private void Collected(string item, bool collected = true)
	{
		Assert.Equal(collected, RunUntil(() => GameObject.Find(item + "(Clone)") == null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Task, 300));
		Assert.Equal(collected ? 0 : 1, Left(item));
	}

	private static int Left(string item)
	{
		return TaskController.Instance.currentTask.CurrentActions[0].FinishCondition.itemsLeftForType[item];
	}

	private static string Face(string picture)
	{
		return ((UISubPicture)UIManager.Instance.root.FindWidget(picture)).face.name;
	}

	/// <summary>The icon in the middle of the matching game's strip.</summary>
	private static string Middle(UIMGGrid grid)
	{
		UIPicture icon = grid.GetMiddleItem().FindWidget("icon Holder") as UIPicture;
		return icon.texture != null ? icon.texture.name : null;
	}

	private static string Screen()
	{
		return GameHost.ScreenText();
	}

	private void Type(string line)
	{
		mBoot.Type(line);
	}

	/// <summary>A click, and a pause after it: a second click within 0.3 s is a double click (Mouse.cs:34).</summary>
	private void Press(string line)
	{
		mBoot.Type(line);
		RunUntil(() => false, 10);
	}

	private bool RunUntil(Func<bool> done, int frames)
	{
		return mBoot.RunUntil(done, frames);
	}
}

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

	// The Simon game, on Sandy's pearl: the buttons light in turn, the same presses score the hit
	// that wins, and the won game collects the pearl.
	[Fact]
	public void ThePearlsSimonGameIsWonByPressingTheLitButtonsInTurn()
	{
		TakeTask("Sandy", 4);
		SequenceSimonGame game = StartSimon();
		// The celebration of the last hit plays in the job frame's boundary for microgames.
		UIWidget goodJob = null;
		Assert.True(WorldBoot.RunUntil(() => (goodJob = UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout")) != null, 100));
		Assert.Equal("Microgame UI Boundary", goodJob.parent.name);
		WorldBoot.Type("click Watch Button");
		// The first of the sequence lights in the print; then it is the player's turn.
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Button " + (game.sequence[0] + 1) + "/High Light]"), 100));
		Assert.True(WorldBoot.RunUntil(() => game.State == SequenceSimonGame.GameState.Prompt, 600));
		foreach (int button in game.sequence.ToArray()) Press("click Button " + (button + 1) + "/Color");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("Great!") && Screen().Contains("[Try 1/Check Mark]"), 60));
		Collected("Pearl");
	}

	// The Simon game: a wrong press is a miss; the one error the game allows ends it lost, which
	// fails the task its item belongs to (no spare pearl), and the HUD comes back. Tasks: Sandy
	// offers the failed task again, though its rule (her three shells, collected first) was met;
	// taken again, its items are out again, and the first try's shells do not complete it.
	[Fact]
	public void AWrongPressLosesTheSimonGameAndFailsItsTaskWhichSandyOffersAgain()
	{
		TakeTask("Sandy", 4);
		// The next heartbeat, which would bring the task's completion, comes a minute from here:
		// after the game is lost.
		HeartBeat.Instance.active = false;
		HeartBeat.Instance.active = true;
		UITextArea shells = (UITextArea)UIManager.Instance.root.FindWidget("Collection Slot 1").FindWidget("Collection Amount");
		for (int i = 1; i <= 3; i++)
		{
			WorldBoot.Type("click-object Shell");
			Assert.True(WorldBoot.RunUntil(() => shells.text == i + "/3", 600));
		}
		SequenceSimonGame game = StartSimon();
		WorldBoot.Type("click Watch Button");
		Assert.True(WorldBoot.RunUntil(() => game.State == SequenceSimonGame.GameState.Prompt, 600));
		WorldBoot.Type("click Button " + ((game.sequence[0] + 1) % 5 + 1) + "/Color");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("Nice Try") && Screen().Contains("[Try 6/X Mark]"), 60));
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask == null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.MainDefaultHUD, 300));
		Assert.Contains("[Logout]", Screen());

		WorldBoot.Type("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		Assert.Contains("Shells for Sandy", Screen());
		WorldBoot.Type("click Accept");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.Status == Task.StatusType.Active, 300));
		// Her shells and pearl are out again, on the points the first try's left.
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Count(i => i.TaskInfo != null) == 4, 600));
		WorldBoot.RunUntil(() => false, 2000);
		Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);
	}

	// The bar match (timing) game, on Mo's rake: a press with the marker away from the hot spot is
	// a miss, one with the marker in it (at 40 px a second it gets there in about four seconds) the
	// hit that wins.
	[Fact]
	public void TheTimingGameCountsAMissAwayFromTheHotSpotAndWinsOnAHitInIt()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Rake");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Red Button]"), 100));
		WorldBoot.Type("click Red Button");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Try 10-6/X Mark]"), 30));
		WorldBoot.RunUntil(() => false, 150);
		WorldBoot.Type("click Red Button");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Try 10-5/Check Mark]"), 30));
		Collected("Rake");
	}

	// The matching game, on Mo's basket: a stop with the pear in the middle of the strip is a
	// miss, with the target apple the hit that wins.
	[Fact]
	public void TheMatchingGameOnMosBasketMissesOnThePearAndWinsOnTheApple()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Basket");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Microgame Wrapper/GameIcon0 Apple]") && Screen().Contains("[grid Item/icon Holder Pear.png]"), 100));
		UIMGGrid grid = (UIMGGrid)UIManager.Instance.root.FindWidget("mg grid");
		Assert.True(WorldBoot.RunUntil(() => Middle(grid) == "Pear.png", 400));
		WorldBoot.Type("click Red Button");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Try 10-6/X Mark]"), 30));
		Assert.True(WorldBoot.RunUntil(() => Middle(grid) == "Apple.png", 400));
		WorldBoot.Type("click Red Button");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Try 10-5/Check Mark]"), 30));
		Collected("Acorn", false);
		Collected("Basket");
	}

	// The memo game, on Mo's acorn: two cards of different fruits turn back, pairs stay up; all
	// pairs win, and the player, paused while the board is open, moves again.
	[Fact]
	public void TheMemoGameTurnsBackAMismatchWinsOnAllPairsAndLetsThePlayerMove()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Acorn");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Board/MemoCell 1-1]"), 100));
		// The cards lie on the board, centred by its own size, the HUD in its microgame menu.
		WorldBoot.RunUntil(() => false, 2);
		Assert.True(UIManager.Instance.root.FindWidget("Board").region.rect.Contains(UIManager.Instance.root.FindWidget("MemoCell 0-0").region.rect.center));
		Assert.Equal(HUDManager.MenuState.Microgame, HUDManager.Instance.GetCurrentMenu());
		List<MemoCell> cards = UIManager.Instance.root.FindWidget("Board").children.Cast<MemoCell>().OrderBy(c => c.icon).ToList();
		Press("click " + cards[0].name);
		Press("click " + cards[2].name);
		Assert.Contains("[" + cards[2].name + "/Fruit Icon icon-fruit-50-", Screen());
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Board/" + cards[2].name + " Icon CardBack_Normal]"), 100));
		foreach (MemoCell card in cards)
		{
			Press("click " + card.name);
			WorldBoot.RunUntil(() => false, 20);
		}
		Collected("Acorn");
		Assert.False(PlayerController.IsUIPaused);
	}

	// The sequence swap game, on Mo's fruit bowl: each swap button swaps two neighbours of the
	// lower row; the row matching the upper one wins.
	[Fact]
	public void TheSwappingGameIsWonWhenTheSwappedRowMatchesTheOneAbove()
	{
		TakeMosTask();
		List<string> thrown = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) thrown.Add(text + stack); });
		WorldBoot.Type("click-object FruitBowl");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Microgame Wrapper/Static Icon 5 Icon "), 100));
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
		// The won game's layout went in the winning click, and its update did not look for it.
		Application.RegisterLogCallback(null);
		Assert.Empty(thrown);
	}

	// The swap game's cursor icon shows under a hovered swap button; the mouse moved down onto it
	// leaves the game's update running (its name ends in a letter, SequenceSwapGame.cs:48-56).
	[Fact]
	public void TheSwappingGamesCursorIconUnderTheMouseLeavesItsUpdateRunning()
	{
		TakeMosTask();
		List<string> thrown = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) thrown.Add(text + stack); });
		WorldBoot.Type("click-object FruitBowl");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Microgame Wrapper/Static Icon 5 Icon "), 100));
		Rect button = UIManager.Instance.root.FindWidget("Swap 1").region.rect;
		MoveMouseTo(button.center);
		UIWidget icon = UIManager.Instance.root.FindWidget("Swap Icon");
		MoveMouseTo(new Vector2(button.center.x, button.yMax + 4f));
		Assert.Same(icon, UIManager.Instance.mouseHoverWidget);
		Application.RegisterLogCallback(null);
		Assert.Empty(thrown);
	}

	private static void MoveMouseTo(Vector2 point)
	{
		point *= UIManager.Instance.resolutionScale;
		Input.SetMousePosition(new Vector3(point.x, UnityEngine.Screen.height - point.y, 0f));
		WorldBoot.RunUntil(() => false, 3);
	}

	// The sequence matcher, on Mo's flowerpot: two cards clicked swap places; the row matching the
	// icons above it is the hit that wins.
	[Fact]
	public void TheSequenceMatcherIsWonBySwappingItsCardsIntoTheOrderAbove()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Flowerpot");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Six/Static-Icon-6 "), 100));
		SequenceMatchGame game = UnityEngine.Object.FindObjectOfType<SequenceMatchGame>();
		for (int i = 0; i < 6; i++)
		{
			if (game.userSequence[i] == game.sequence[i]) continue;
			// Each swap's cards travel for up to a second and a half before the next clicks count.
			WorldBoot.RunUntil(() => false, 50);
			int j = game.userSequence.IndexOf(game.sequence[i]);
			Press("click Card-" + (i + 1));
			Press("click Card-" + (j + 1));
		}
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Try 1/Check Mark]"), 100));
		Collected("Flowerpot");
	}

	// The puzzles: Mo's painting, a jigsaw cut from its picture (a blank as large as its layout's
	// Placement: the picture is art that is not here): once its instructions and the whole picture
	// have shown, the pieces lie in the trays; a piece dropped on another's cell goes back, one
	// dropped on its own cell stays, and the whole picture wins (the painting collected).
	[Fact]
	public void MosJigsawIsWonByDroppingEachPieceOnItsOwnCell()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Painting");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Microgame Wrapper/pict1_1]"), 300));
		Assert.True(WorldBoot.RunUntil(() => InTray("pict0_0") && InTray("pict1_1"), 300));
		Drop("pict0_0", "300,300");
		foreach (string piece in new[] { "pict1_1@300,300", "pict1_0@300,100", "pict0_1@100,300" }) Drop(piece.Split('@')[0], piece.Split('@')[1]);
		Assert.True(InTray("pict0_0"));
		Assert.Contains("[Microgame Wrapper/mainTexture JigSawGrayScale]", Screen());
		Drop("pict0_0", "100,100");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Microgame Wrapper/mainTexture Painting]"), 30));
		Collected("Painting");
	}

	// The puzzles: the picture puzzles are won when their picture is whole again, and a move that leaves
	// it broken does not win: the sundial's tiles each turned back (a left click turns one a
	// quarter back), the mosaic's tiles (drawn by OnGUI) each swapped into its own cell, and the
	// toybox's doodle, whose blank picture has no colour to paint back, once its memorizing time is
	// out.
	[Fact]
	public void ThePicturePuzzlesAreWonWhenTheirPictureIsWhole()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Sundial");
		Assert.True(WorldBoot.RunUntil(() => Turns().Count == 4 && UnityEngine.Object.FindObjectOfType<PuzzleGame>().mPuzzleGame.OnGetInstructionUIWidget().visible == false, 400));
		WorldBoot.RunUntil(() => false, 90);
		// A tile that one click does not turn back whole: a whole one, or one not a quarter off.
		Dictionary<string, int> turns = Turns();
		string whole = turns.Keys.FirstOrDefault(tile => turns[tile] == 0) ?? turns.Keys.FirstOrDefault(tile => turns[tile] != 90) ?? turns.Keys.First();
		Press("click " + whole);
		Assert.True(WorldBoot.RunUntil(() => Turns()[whole] == (turns[whole] + 270) % 360, 30));
		WorldBoot.RunUntil(() => false, 60);
		Assert.NotNull(GameObject.Find("Sundial(Clone)"));
		foreach (KeyValuePair<string, int> tile in Turns())
		{
			for (int i = 0; i < tile.Value / 90; i++) Press("click " + tile.Key);
		}
		Collected("Sundial");

		// The next puzzle on the same layout starts once the won one's has faded out.
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget SwapPuzzle_Layout") == null, 100));
		WorldBoot.Type("click-object Mosaic");
		Assert.True(WorldBoot.RunUntil(() => Tiles().Count == 4, 400));
		string[] cells = { "100,100", "300,100", "100,300", "300,300" };
		Dictionary<int, int> shown = Tiles();
		// The shuffle may come out whole (PuzzleSwap.cs:64-66), a win at once.
		if (shown.Any(tile => tile.Key != tile.Value))
		{
			// A swap that puts a tile in its own cell and another out of its own: with two tiles
			// away, one swap would mend both, so it takes one that is home.
			int apart = shown.Keys.First(tile => shown[tile] != tile);
			int other = shown.Count(tile => tile.Key != tile.Value) == 2 ? shown.Keys.First(tile => tile != apart && shown[tile] != apart) : shown[apart];
			Swap(cells[shown[apart]], cells[shown[other]]);
			Assert.Equal(shown[apart], Tiles()[other]);
			Assert.NotNull(GameObject.Find("Mosaic(Clone)"));
		}
		for (int cell = 0; cell < 4; cell++)
		{
			shown = Tiles();
			if (shown.Count == 4 && shown[cell] != cell) Swap(cells[cell], cells[shown[cell]]);
		}
		Collected("Mosaic");

		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget SwapPuzzle_Layout") == null, 100));
		WorldBoot.Type("click-object Toybox");
		Assert.True(WorldBoot.RunUntil(() => Tiles().Count == 5, 400));
		Collected("Toybox");
	}

	// Connect the dots: Mo's star chart starts its game with its instructions, the HUD in the
	// microgame menu; its pattern of dots is a model (bundle content), so the game goes no further.
	// Its layout has no exit: the job frame's close quits the task, which closes the game, and the
	// player walks again.
	[Fact]
	public void TheStarchartStartsItsConnectTheDotsGameAndTheJobFramesCloseLeavesIt()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Starchart");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[Instructions Min/Icon Goes Here]"), 100));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MgConnectTheDots>());
		Assert.Equal(HUDManager.MenuState.Microgame, HUDManager.Instance.GetCurrentMenu());

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<MgConnectTheDots>() == null && TaskController.Instance.currentTask == null && !PlayerController.IsUIPaused, 300));
		Vector3 start = PlayerController.Instance.transform.position;
		WorldBoot.Type("stick left 0 -1 1");
		Assert.True(Vector3.Distance(start, PlayerController.Instance.transform.position) > 0.5f);
	}

	// The gesture game, on Mo's windmill, asks for a swipe to the right (its quest file's
	// direction): a drag another way does nothing; its exit leaves the game and the item, and the
	// HUD comes back; clicked again, a swipe the asked way wins it.
	[Fact]
	public void TheGestureGameIgnoresASwipeTheWrongWayItsExitLeavesTheItemAndASwipeTheAskedWayWins()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Windmill");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[MicroGesture/ArrowToRight]"), 100));
		Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<USGestureDetection>().LineAngle, 3);
		WorldBoot.Type("drag MicroGesture to ArrowToLeft");
		WorldBoot.RunUntil(() => false, 10);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<GestureGame>());
		WorldBoot.Type("click Exit Button");
		Assert.True(WorldBoot.RunUntil(() => HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Task, 100));
		Assert.Null(UnityEngine.Object.FindObjectOfType<GestureGame>());
		Assert.Equal(1, Left("Windmill"));
		Assert.NotNull(GameObject.Find("Windmill(Clone)"));

		// An item's game starts once (TaskActionItem.cs:594): the task quit with the job frame's close
		// and taken again puts a new windmill out, whose swipe the asked way wins it.
		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => TaskController.Instance.currentTask == null, 300));
		AcceptTask("Mo", 12);
		WorldBoot.Type("click-object Windmill");
		Assert.True(WorldBoot.RunUntil(() => Screen().Contains("[MicroGesture/ArrowToRight]"), 100));
		WorldBoot.Type("drag MicroGesture to ArrowToRight");
		Collected("Windmill");
	}

	// The neighbour swap, on Mo's mirror: its board is cut from the picture its own camera takes
	// (the texture's callback ends that camera), with an arrow between each two neighbouring tiles,
	// and shuffled so that play never starts on the solved order. Its layout has no exit: the job
	// frame's close quits the task, which closes the game.
	[Fact]
	public void TheNeighbourSwapCutsItsBoardWithArrowsBetweenNeighboursAndShufflesIt()
	{
		TakeMosTask();
		WorldBoot.Type("click-object Mirror");
		GameObject board = null;
		Assert.True(WorldBoot.RunUntil(() => (board = GameObject.Find("Painting puzzle base")) != null, 300));
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("Cameo") == null, 100));
		Assert.NotNull(((UIRenderTexture)UIManager.Instance.root.FindWidget("MinigameFrame")).texture);
		NeighborSwapArrowScript[] arrows = board.GetComponentsInChildren<NeighborSwapArrowScript>();
		Assert.Equal(new[] { "0-1", "0-2", "1-3", "2-3" }, arrows.Select(a => a.n0 + "-" + a.n1).OrderBy(pair => pair).ToArray());

		// Two shufflers swap tiles for a while: some tile then stands away from its own cell (tile
		// x + 2 y, from the bottom left of the board's middle).
		WorldBoot.RunUntil(() => false, 120);
		bool moved = false;
		for (int i = 0; i < 4; i++)
		{
			Vector3 p = board.transform.Find(i.ToString()).localPosition;
			moved |= (p.x > 0f) != (i % 2 == 1) || (p.y > 0f) != (i / 2 == 1);
		}
		Assert.True(moved);

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<NeighborSwapGame>() == null && TaskController.Instance.currentTask == null, 300));
	}

	// Nix creatures over the bar match game: a nix comes over the rake's game in its camera beside
	// the zone's main one, acts on the game and goes.
	[Fact]
	public void ANixOverAMicrogameComesActsAndGoes()
	{
		TakeMosTask();
		TaskController.Instance.currentPlayerTask.NixProbability = 1f;
		WorldBoot.Type("click-object Rake");
		// It comes by chance: one in two every three seconds (NixConfig.txt).
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("NixCamera") != null, 1800));
		Assert.Equal("Main Camera Rig", GameObject.Find("NixCamera").transform.parent.name);
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("NixCamera") == null, 300));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<BarMatchGame>());
		// The game is played to its end, after the three seconds of the nix's effect (its nix
		// listener goes with it, not to the next test's game).
		WorldBoot.RunUntil(() => false, 100);
		for (int i = 0; i < 5 && UnityEngine.Object.FindObjectOfType<BarMatchGame>() != null; i++)
		{
			Press("click Red Button");
			WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectOfType<BarMatchGame>() == null, 60);
		}
		Assert.Null(UnityEngine.Object.FindObjectOfType<BarMatchGame>());
	}


	/// <summary>With Sandy's task taken, the click on the pearl that starts its Simon game.</summary>
	private SequenceSimonGame StartSimon()
	{
		WorldBoot.Type("click-object Pearl");
		SequenceSimonGame game = null;
		Assert.True(WorldBoot.RunUntil(() => (game = UnityEngine.Object.FindObjectOfType<SequenceSimonGame>()) != null && Screen().Contains("Press to begin"), 100));
		Assert.Contains("[Button 5/Color Icon Color]", Screen());
		return game;
	}

	private void TakeMosTask()
	{
		TakeTask("Mo", 12);
		Assert.Contains("Odd Jobs for Mo", Screen());
	}

	/// <summary>In Spring Bay the NPC's task accepted, its items out.</summary>
	private void TakeTask(string npc, int items)
	{
		WorldBoot.ToSpringBay(() => WorldBoot.Npc(npc) != null && WorldBoot.Npc(npc).quest != null);
		AcceptTask(npc, items);
	}

	/// <summary>
	/// The NPC's task, once offered, accepted, its items out; no nix comes over its games unless a
	/// test asks for one.
	/// </summary>
	private void AcceptTask(string npc, int items)
	{
		Assert.True(WorldBoot.RunUntil(() => WorldBoot.Npc(npc).quest != null && !PlayerController.ignoreInput, 600));
		WorldBoot.Type("click-object NPC_" + npc);
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") != null, 300));
		WorldBoot.Type("click Accept");
		Assert.True(WorldBoot.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TaskActionItem>().Count(i => i.TaskInfo != null) == items, 600));
		// The camera swings back from the NPC to the player's.
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget TaskV2_Layout") == null && CameraController.Instance.activeCamera is PlayerControllerCamera, 300));
		WorldBoot.RunUntil(() => false, 30);
		TaskController.Instance.currentPlayerTask.NixProbability = 0f;
	}

	/// <summary>The won game has ended, the HUD is back, and its item is collected (a step of the task).</summary>
	private void Collected(string item, bool collected = true)
	{
		Assert.Equal(collected, WorldBoot.RunUntil(() => GameObject.Find(item + "(Clone)") == null && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Task, 300));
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

	/// <summary>The jigsaw's piece lies in one of the trays beside the board.</summary>
	private static bool InTray(string piece)
	{
		Vector2 centre = UIManager.Instance.root.FindWidget(piece).region.rect.center;
		return UIManager.Instance.root.FindWidget("PuzzlePieces1").region.rect.Contains(centre) || UIManager.Instance.root.FindWidget("PuzzlePieces2").region.rect.Contains(centre);
	}

	/// <summary>A jigsaw piece dragged to a point of the picture, X,Y from its top left, and set down.</summary>
	private static void Drop(string piece, string at)
	{
		WorldBoot.Type("drag " + piece + " to mainTexture@" + at);
		WorldBoot.RunUntil(() => false, 30);
	}

	/// <summary>The rotating puzzle's tiles, each with its turn, as the screen prints them.</summary>
	private static Dictionary<string, int> Turns()
	{
		return System.Text.RegularExpressions.Regex.Matches(Screen(), @"\[Placement/(block_\d_\d)(?: turned (\d+))?\]").Cast<System.Text.RegularExpressions.Match>()
			.ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
	}

	/// <summary>
	/// The cell each of the swap puzzle's tiles shows in (0 to 3, left to right and down), by the
	/// tile's own cell: OnGUI draws them in that order, each where it is shown.
	/// </summary>
	private static Dictionary<int, int> Tiles()
	{
		List<Vector2> drawn = System.Text.RegularExpressions.Regex.Matches(Screen(), @"Texture \[(\d+),(\d+)\]").Cast<System.Text.RegularExpressions.Match>()
			.Select(m => new Vector2(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToList();
		float left = drawn.Count > 0 ? drawn.Min(p => p.x) : 0f, top = drawn.Count > 0 ? drawn.Min(p => p.y) : 0f;
		Dictionary<int, int> cells = new Dictionary<int, int>();
		for (int tile = 0; tile < drawn.Count; tile++) cells[tile] = (drawn[tile].y > top ? 2 : 0) + (drawn[tile].x > left ? 1 : 0);
		return cells;
	}

	/// <summary>The swap puzzle's tiles in two cells (points of its Placement) clicked in turn, which trade places.</summary>
	private void Swap(string from, string to)
	{
		Press("click Placement@" + from);
		Press("click Placement@" + to);
		WorldBoot.RunUntil(() => false, 30);
	}

	private static string Screen()
	{
		return GameHost.ScreenText();
	}

	/// <summary>A click, and a pause after it: a second click within 0.3 s is a double click (Mouse.cs:34).</summary>
	private void Press(string line)
	{
		WorldBoot.Type(line);
		WorldBoot.RunUntil(() => false, 10);
	}
}

/// <summary>
/// The item delivery game, which no shipped task holds, through the starter a task's item makes
/// for it (TaskActionItem.CreateMicrogame) on the engine stand-in; the test starts and ends on an
/// empty world.
/// </summary>
public class MicrogamesRulesTests : IDisposable
{
	public MicrogamesRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Item delivery: the game is won when the item reaches the receiver, which starts its trigger.
	[Fact]
	public void ItemDeliveryIsWonWhenTheItemReachesTheReceiverAndStartsItsTrigger()
	{
		ItemDeliveryGameConfiguration config = new ItemDeliveryGameConfiguration();
		config.Serialize(TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("Config\n{\nTrigger_Script = OpenGate\nHit_Event = GateHit\n}\n")));
		MicroGameStarter<ItemDeliveryGame> starter = new MicroGameStarter<ItemDeliveryGame>();
		starter.Initialize(config);
		IMicrogameResult result = null;
		starter.Start(r => result = r);
		bool hit = false;
		CallbackDelegate<bool> onHit = b => hit = true;
		NotificationService<bool>.AddListener("GateHit", onHit);

		GameObject receiver = new GameObject("receiver");
		LDSimpleTrigger other = receiver.AddComponent<LDSimpleTrigger>();
		other.scriptName = "Other";
		LDSimpleTrigger gate = receiver.AddComponent<LDSimpleTrigger>();
		gate.scriptName = "OpenGate";
		NotificationService<GameObject>.Notify(ItemDeliveryGame.DeliveryNotification, receiver);
		NotificationService<bool>.RemoveListener("GateHit", onHit);

		Assert.True(result.HasWon);
		Assert.True(hit);
		PlayerLoop.Frame();
		Assert.Null(GameObject.Find("microGame"));
	}

	// Item delivery: its effect, asked for on two players before its file has loaded, goes on both.
	[Fact]
	public void ItemDeliverysEffectAskedForTwoPlayersWhileItLoadsGoesOnBoth()
	{
		GameTestSupport.DropQueuedLoads();
		ItemDeliveryParticleEffects.Instance.CleanUp();
		GameObject first = new GameObject("first");
		new GameObject("BONCchest").transform.parent = first.transform;
		GameObject second = new GameObject("second");
		new GameObject("BONCchest").transform.parent = second.transform;
		ItemDeliveryParticleEffects.Instance.AttachToPlayer("DeliveryGlow.unity3d", first, false);
		ItemDeliveryParticleEffects.Instance.AttachToPlayer("DeliveryGlow.unity3d", second, false);
		DownloadManager.Instance.Update();
		ItemDeliveryParticleEffects.Instance.CleanUp();

		Assert.NotNull(first.transform.Find("BONCchest/Particles"));
		Assert.NotNull(second.transform.Find("BONCchest/Particles"));
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Home and games as a user reaches them from the host, through the shipped layout files: the
/// login screen's I'm New and the QA tool behind its debugger gate.
/// </summary>
public class HomeGamesTests : IDisposable
{
	private WorldBoot mBoot;

	public void Dispose()
	{
		Debugger.Instance.isEnabled = false;
		// A mini-game keeps the player across its scene (MiniGameManager.PostSceneLoad).
		PlayerController.DontDestroy = false;
		// The intro's manager outlives the scenes until the intro ends; left, it would send its
		// heartbeats (IntroManager.cs:241) in the later tests' sessions.
		if (!IntroManager.destroyed) IntroManager.Instance.DestroyIntroObjects();
		GameSettings.isIntro = false;
		BuilderOptions.Instance.CleanUp();
		if (mBoot != null) mBoot.Dispose();
	}

	// Job 3: the intro starts from the login screen's I'm New button.
	[Fact]
	public void ImNewStartsTheIntroInItsOwnHomeSceneMode()
	{
		BootToLogin();
		Assert.Contains("[I'm New]", GameHost.ScreenText());
		GameHost.TypeLine("click I'm New");
		Assert.True(RunUntil(() => BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro, 300));
		Assert.True(GameSettings.isIntro);
		Assert.Equal(0u, UIManager.Instance.root.FindWidget("I'm New").eventHandling);
	}

	// Job 70: F2 opens the QA tool only with the debugger on; its menus swap on their buttons.
	[Fact]
	public void F2OpensTheQaToolOnlyWithTheDebuggerOnAndItsButtonsOpenTheMenus()
	{
		BootToLogin();
		Input.PressKey(KeyCode.F2);
		RunUntil(() => false, 20);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout"));

		Debugger.Instance.isEnabled = true;
		Input.PressKey(KeyCode.F2);
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout") != null, 100));
		Assert.Contains("Not logged in", GameHost.ScreenText());
		Assert.IsType<QAToolsMain>(QAToolsManager.Instance.activeTool);

		GameHost.TypeLine("click OpenQAPanel");
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget QATool_QAMenu_Layout") != null, 100));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout"));
		GameHost.TypeLine("click MainMenu");
		Assert.True(RunUntil(() => QAToolsManager.Instance.activeTool is QAToolsMain, 100));
		GameHost.TypeLine("click OpenJumpPanel");
		Assert.True(RunUntil(() => QAToolsManager.Instance.activeTool is QAJumpToolsMenu, 100));
		GameHost.TypeLine("click ClosePanel");
		Assert.True(RunUntil(() => QAToolsManager.Instance.activeTool == null, 100));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_JumpMenu_Layout"));
	}

	// Job 36: Decorate opens the home edit panel with the builder in its edit mode and the
	// decoration camera on the yard; a yard item from the dock is placed and saved; Done returns
	// to play and the player's camera.
	[Fact]
	public void DecorateOpensTheHomeEditPanelADockItemIsPlacedAndDoneReturnsToPlay()
	{
		LogInToYard();
		GameHost.TypeLine("click DecorateFilterYard");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate && GameHost.ScreenText().Contains("[GreenDoneBTN]"), 100));
		Assert.IsType<BuilderYardEditMode>(BuilderOptions.Instance.builderState);
		// The yard's ground under the player is the area the decoration camera looks at.
		Assert.Equal("Yard Area", BuilderState.mPlayerArea.name);
		Assert.True(CameraController.Instance.activeCamera is DecorationCamera);
		// The QA tools' one manager is the login's, on the _Config that stays into the yard.
		Assert.Same(GameObject.Find("_Config"), QAToolsManager.Instance.gameObject);
		Assert.Contains("[GreenDoneBTN]", GameHost.ScreenText());

		// A yard item dragged from the dock into the yard is placed there and saved
		// (PLACE_MAZE_ITEM goes out with the item's id, MazeManager.PlaceMazeItem); the panel stays.
		GameHost.TypeLine("click YardFilterBtn");
		// The dock's grid shows the yard items on the next frame.
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("Grid Item0").GetScript<USInventoryItem>().item is YardItems, 100));
		List<GSFOID> before = new List<GSFOID>(BuilderOptions.Instance.yardItems);
		GameHost.TypeLine("drag Grid Item0 to Yard Area");
		GSFOID placed = null;
		Assert.True(RunUntil(() => (placed = BuilderOptions.Instance.yardItems.Find(id => !before.Contains(id))) != null, 100));
		Assert.Contains(placed, BuilderOptions.Instance.builderState.itemList);
		Assert.Equal("_Yard_Parent", InventoryManager.Instance.GetItemById(placed).placeableObject.transform.parent.name);
		Assert.Contains("[GreenDoneBTN]", GameHost.ScreenText());

		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
		Assert.IsType<BuilderPlayMode>(BuilderOptions.Instance.builderState);
		Assert.False(UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout").visible);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
	}

	// Job 36: two yard items placed from the dock; the bench moved to where the pet stands and
	// turned with the panel's rotate tool, the planter put back in the dock with its pick-up tool;
	// after Done and a trip away and back the bench stands where it was left, turned, and the
	// panel stays hidden.
	[Fact]
	public void PlacedItemsAreMovedTurnedAndPutBackAndTheYardKeepsThemAfterATrip()
	{
		LogInToYard();
		GameHost.TypeLine("stick left 0 -1 0.5");
		Assert.True(RunUntil(() => !GameHost.Typing, 200));
		Vector3 spot = PlayerController.Instance.transform.position;
		Decorate();
		GameObject bench = Place(Bench);
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(RunUntil(() => !GameHost.Typing && Vector3.Distance(new Vector3(bench.transform.position.x, 0f, bench.transform.position.z), spot) < 0.5f, 100));
		Place(Planter);

		float facing = bench.transform.eulerAngles.y;
		GameHost.TypeLine("click RotateBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate, 10));
		GameHost.TypeLine("click-object " + Bench);
		Assert.True(RunUntil(() => Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f, 100));
		GameHost.TypeLine("click PickupBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Pickup, 10));
		GameHost.TypeLine("click-object " + Planter);
		Assert.True(RunUntil(() => GameObject.Find(Planter) == null, 100));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));

		TripAwayAndBack();
		Assert.True(RunUntil(() => (bench = GameObject.Find(Bench)) != null, 300));
		Assert.True(Vector3.Distance(new Vector3(bench.transform.position.x, 0f, bench.transform.position.z), spot) < 0.5f);
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f);
		Assert.Null(GameObject.Find(Planter));
		Assert.False(Panel().visible);
		Assert.DoesNotContain("[GreenDoneBTN]", GameHost.ScreenText());
	}

	// Job 36: a move that ends on another item is refused: the item goes back to where it stood.
	[Fact]
	public void AMoveOntoAnotherItemIsRefusedAndTheItemStaysWhereItWas()
	{
		LogInToYard();
		GameHost.TypeLine("stick left 0 -1 0.5");
		Assert.True(RunUntil(() => !GameHost.Typing, 200));
		Decorate();
		GameObject bench = Place(Bench);
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(RunUntil(() => !GameHost.Typing, 100));
		Place(Planter);
		Vector3 before = bench.transform.position;

		// The bench follows the mouse over to the planter, and on the release goes back.
		GameHost.TypeLine("drag " + Bench + " to " + Planter);
		bool carried = false;
		Assert.True(RunUntil(() => (carried |= Vector3.Distance(bench.transform.position, before) > 0.5f) && !GameHost.Typing && bench.GetComponent<BuilderMovableObject>() == null, 100));
		RunUntil(() => false, 5);
		Assert.Equal(new Vector2(before.x, before.z), new Vector2(bench.transform.position.x, bench.transform.position.z));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
	}

	// Jobs 36, 37: the home edit panel shows only while the builder edits: after Done the end of a
	// loading screen, which asks for the panel with the HUD, leaves it hidden; Build opens it too,
	// and its Done returns to play.
	[Fact]
	public void TheHomeEditPanelShowsOnlyWhileTheBuilderEdits()
	{
		LogInToYard();
		Decorate();
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play && !Panel().visible, 100));
		HUDManager.Instance.ShowLoadingScreenHUD();
		HUDManager.Instance.HideLoadingScreenHUD();
		Assert.False(Panel().visible);

		GameHost.TypeLine("click BuildFilter");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder && Panel().visible, 100));
		Assert.IsType<BuilderYardEditMode>(BuilderOptions.Instance.builderState);
		// A button takes one click in half a second (UIButton.cs:416-420): Done's second.
		RunUntil(() => false, 20);
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play && !Panel().visible, 100));
		Assert.IsType<BuilderPlayMode>(BuilderOptions.Instance.builderState);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
	}

	// Job 41: the voting sign in the yard shows the yard's votes on its digits; a click on it
	// casts a vote, which the server counts once: a second click, and the sign after a trip away
	// and back, take no more.
	[Fact]
	public void VotingSignShowsTheYardsVotesAndAClickCountsAVoteOnce()
	{
		LogInToYard();
		VotingItem sign = null;
		Assert.True(RunUntil(() => (sign = FindPlaced<VotingItem>()) != null && sign.GetComponent<CounterUpdater>().publicCount == 7, 300));
		GameHost.TypeLine("click-object " + sign.name);
		Assert.True(RunUntil(() => sign.GetComponent<CounterUpdater>().publicCount == 8, 200));
		// Digit01 shows the units: 8 is its texture slid by 8 steps of 0.09.
		Assert.Equal(0.72f, sign.transform.Find("Digit01").GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		GameHost.TypeLine("click-object " + sign.name);
		RunUntil(() => false, 60);
		Assert.Equal(8, sign.GetComponent<CounterUpdater>().publicCount);

		TripAwayAndBack();
		LDSimpleTrigger vote = null;
		Assert.True(RunUntil(() => (sign = FindPlaced<VotingItem>()) != null && sign.GetComponent<CounterUpdater>().publicCount == 8, 300));
		Assert.True(RunUntil(() => (vote = Array.Find(sign.GetComponents<LDSimpleTrigger>(), t => t.scriptName == "triggeringScript")) != null && !vote.triggerActive, 100));
	}

	// Jobs 36, 37: the house's door takes the player into the house's maze, where the armchair is
	// placed on the room's floor, and its front door back out to the yard.
	[Fact]
	public void HouseDoorLeadsIntoTheInteriorMazeWhereAnItemIsPlacedAndItsFrontDoorBackToTheYard()
	{
		LogInToYard();
		LoadMazeScene door = null;
		Assert.True(RunUntil(() => (door = FindDoor(LoadMazeScene.SceneName.House)) != null, 100));
		ClickDoor(door);
		Assert.True(RunUntil(() => TransitionManager.Instance.QueueActive("BuilderTransitionQueue"), 100));
		Assert.True(RunUntil(() => !TransitionManager.Instance.QueueActive("BuilderTransitionQueue") && InWorld(), 1500));
		Assert.Equal(new GSFOID(4, 7, 0, 2), MazeManager.Instance.mazeId);
		Assert.True(BuilderOptions.Instance.isInMaze);

		// Decorating there edits the room's floor, and the dock's home items give the armchair.
		GameHost.TypeLine("click DecorateFilterHome");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate && BuilderState.mPlayerArea != null, 100));
		Assert.Equal("Floor", BuilderState.mPlayerArea.name);
		GameHost.TypeLine("click HomeFilterBtn");
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("Grid Item0").GetScript<USInventoryItem>().item.name == "Armchair", 100));
		// The decoration camera swings to the room over some frames: the hand aims at the floor
		// once it stays put on the screen.
		Collider floor = GameObject.Find("Floor").GetComponentInChildren<Collider>();
		Vector3 seen = Vector3.zero;
		Assert.True(RunUntil(() => seen == (seen = Camera.main.WorldToScreenPoint(floor.bounds.center)), 300));
		GameHost.TypeLine("drag Grid Item0 to Floor");
		GameObject chair = null;
		Assert.True(RunUntil(() => (chair = GameObject.Find(Armchair)) != null && BuilderOptions.Instance.yardItems.Contains(new GSFOID(4, 24, 0, 7)), 100));
		Assert.Contains(new GSFOID(4, 24, 0, 7), BuilderOptions.Instance.builderState.itemList);
		Assert.True(RunUntil(() => GameHost.ScreenText().Contains("[GreenDoneBTN]"), 100));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));

		Assert.True(RunUntil(() => (door = FindDoor(LoadMazeScene.SceneName.Yard)) != null, 100));
		ClickDoor(door);
		Assert.True(RunUntil(() => TransitionManager.Instance.QueueActive("HomeTransitionQueue"), 100));
		Assert.True(RunUntil(() => !TransitionManager.Instance.QueueActive("HomeTransitionQueue") && InWorld(), 1500));
		Assert.Equal(new GSFOID(4, 7, 0, 1), MazeManager.Instance.mazeId);
		Assert.True(BuilderOptions.Instance.isInYard);
	}

	// Job 45: in Spring Bay the arcade building's mini-game trigger shows its start window; Start
	// loads the game's scene through the mini-game loading screen, enters it and starts it on the
	// server.
	[Fact]
	public void MiniGameTriggerShowsItsStartWindowAndStartLoadsAndEntersTheGame()
	{
		LogInToYard();
		ZoneManager.Instance.TravelToZone(new GSFOID(4, 16, 0, 2421515), true);
		StartMiniGameTrigger trigger = null;
		Assert.True(RunUntil(() => (trigger = UnityEngine.Object.FindObjectOfType<StartMiniGameTrigger>()) != null && InWorld(), 1500));
		GameHost.TypeLine("click-object MiniGame Trigger");
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout") != null, 200));
		RunUntil(() => false, 2);
		Assert.Contains("Angry Nix", GameHost.ScreenText());
		Assert.Contains("Knock the towers down with the cannon.", GameHost.ScreenText());

		GameHost.TypeLine("click Start");
		Assert.True(RunUntil(() => GameObject.Find("_MiniGame") != null && MiniGameServiceManager.Instance.currentGameId != null, 1500));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout") != null, 300));
		// The game's screen starts on the next frame (its own sounds are bundle content).
		RunUntil(() => false, 5);
		Assert.Equal(new GSFOID(4, 30, 0, 5), MiniGameServiceManager.Instance.currentGameId);

		// The game's end reaches the server, which frees the trigger for the next game.
		MiniGameServiceManager.Instance.EndGame(true, 10, null);
		Assert.True(RunUntil(() => MiniGameServiceManager.Instance.currentGameId == null, 200));
	}

	// Job 44: in Spring Bay a nix comes out at one of the zone's nix places; a click on it (within
	// its distance of the player) makes it react and go.
	[Fact]
	public void ANixComesOutInTheZoneAndAClickSendsItAway()
	{
		LogInToYard();
		ZoneManager.Instance.TravelToZone(new GSFOID(4, 16, 0, 2421515), true);
		NixController nix = null;
		Assert.True(RunUntil(() => (nix = UnityEngine.Object.FindObjectOfType<NixController>()) != null && InWorld(), 1500));
		// On one of the zone's two nix places: (4, 3) or (5, 4).
		Assert.Contains(nix.transform.position.x, new float[] { 4f, 5f });
		Assert.Equal(nix.transform.position.x - 1f, nix.transform.position.z);

		GameHost.TypeLine("click-object Nix_Blue");
		// It reacts at once and is gone 3 s later, well before its 10 s or more would run out.
		Assert.True(RunUntil(() => nix == null, 150));
	}

	// Job 46: a task item whose parsed configuration names the memo microgame starts it on a
	// click, with the HUD in the microgame menu while it runs; its exit ends it and leaves the menu.
	[Fact]
	public void ATaskItemsMicrogameStartsOnAClickInTheMicrogameMenuAndItsExitLeavesIt()
	{
		LogInToYard();
		LDSimpleTrigger trigger;
		TaskActionItem item = MicrogameItem("Acorn", 1234, "Memotest", out trigger);
		GameObject acorn = item.gameObject;
		try
		{
			Assert.IsType<MicroGameStarter<MemoGame>>(item.microgame);
			GameHost.TypeLine("click-object Acorn");
			Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("MemoCell 1-1") != null, 100));
			// The cards lie on the board, centred by its own size.
			RunUntil(() => false, 2);
			Assert.True(UIManager.Instance.root.FindWidget("Board").region.rect.Contains(UIManager.Instance.root.FindWidget("MemoCell 0-0").region.rect.center));
			Assert.Equal(HUDManager.MenuState.Microgame, HUDManager.Instance.GetCurrentMenu());
			Assert.Same(acorn, TaskActionItem.ActiveTaskActionItem);

			GameHost.TypeLine("click Exit Button");
			Assert.True(RunUntil(() => TaskActionItem.ActiveTaskActionItem == null, 300));
			Assert.NotEqual(HUDManager.MenuState.Microgame, HUDManager.Instance.GetCurrentMenu());
		}
		finally
		{
			RemoveMicrogameItem(acorn);
		}
	}

	// Job 46: a won microgame celebrates in the job frame's boundary, ends, and its win fires the
	// task item's trigger (in a task, LDSimpleTriggerForTask's addCollectableItem then collects the
	// item: TaskActionItem.Action).
	[Fact]
	public void AWonMicrogameCelebratesInTheJobFrameAndItsWinFiresTheItemsTrigger()
	{
		LogInToYard();
		LDSimpleTriggerForTask trigger;
		TaskActionItem item = MicrogameItem("Bell", 1235, "SequenceSimon", out trigger);
		GameObject bell = item.gameObject;
		try
		{
			GameHost.TypeLine("click-object Bell");
			SequenceSimonGame game = null;
			Assert.True(RunUntil(() => (game = UnityEngine.Object.FindObjectOfType<SequenceSimonGame>()) != null && UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout") != null, 100));
			Assert.Equal("Microgame UI Boundary", UIManager.Instance.root.FindWidget("root uiwidget GoodJob_Layout").parent.name);

			// The last hit's celebration; at its end the game reports its win.
			game.StartGoodJobSequence();
			Assert.True(RunUntil(() => TaskActionItem.ActiveTaskActionItem == null, 300));
			Assert.NotEqual(HUDManager.MenuState.Microgame, HUDManager.Instance.GetCurrentMenu());
			// The win set the trigger active and forced it, which spent its one shot.
			Assert.False(trigger.triggerActive);
		}
		finally
		{
			RemoveMicrogameItem(bell);
		}
	}

	// Job 49: the matching game through its shipped layout, in a task whose quest gives the icons:
	// the stop button on an icon other than the target counts a miss, on the target a hit; enough
	// hits win (GoodJob, the item's trigger).
	[Fact]
	public void TheMatchingGameCountsAMissOnAnotherIconAndWinsOnTheTarget()
	{
		LogInToYard();
		LDSimpleTriggerForTask trigger;
		GameObject basket = MatchingItem("num_hits_to_win = 1\nnum_errors_allowed = 2\n", out trigger);
		try
		{
			StartMatching();
			UIWidget tries = UIManager.Instance.root.FindWidget("Tries10");
			StopOn("Pear.png");
			Assert.True(RunUntil(() => tries.FindWidget("Try 10-6").FindWidget("X Mark").visible, 20));
			Assert.NotNull(UIManager.Instance.root.FindWidget("root uiwidget MicroMatching_Layout"));

			// After the second's pause the strip moves again; a stop on the target is the hit that wins.
			RunUntil(() => false, 35);
			StopOn("Apple.png");
			Assert.True(RunUntil(() => tries.FindWidget("Try 10-5").FindWidget("Check Mark").visible, 20));
			Assert.True(RunUntil(() => TaskActionItem.ActiveTaskActionItem == null, 400));
			Assert.Equal("won", mEnd);
		}
		finally
		{
			RemoveMicrogameItem(basket);
			TaskController.Instance.SetCurrentTask(null);
			NotificationService<string>.RemoveListener("WinMatchGame", OnWin);
			NotificationService<string>.RemoveListener("LoseMatchGame", OnLose);
		}
	}

	// Job 49: a miss that reaches the errors allowed loses: the game closes at once, without GoodJob.
	[Fact]
	public void TheMatchingGameIsLostWhenTheMissesReachTheErrorsAllowed()
	{
		LogInToYard();
		LDSimpleTriggerForTask trigger;
		GameObject basket = MatchingItem("num_hits_to_win = 2\nnum_errors_allowed = 1\n", out trigger);
		try
		{
			StartMatching();
			StopOn("Pear.png");
			Assert.True(RunUntil(() => TaskActionItem.ActiveTaskActionItem == null, 100));
			Assert.Equal("lost", mEnd);
			Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MicroMatching_Layout_Grid_Frame"));
		}
		finally
		{
			RemoveMicrogameItem(basket);
			TaskController.Instance.SetCurrentTask(null);
			NotificationService<string>.RemoveListener("WinMatchGame", OnWin);
			NotificationService<string>.RemoveListener("LoseMatchGame", OnLose);
		}
	}

	/// <summary>
	/// The matching game's task item, its target the apple, in a task whose quest gives an apple
	/// and a pear as the icons.
	/// </summary>
	private static GameObject MatchingItem(string configuration, out LDSimpleTriggerForTask trigger)
	{
		GSFQuest quest = new GSFQuest();
		quest.assetMap = new Dictionary<string, List<GSFAsset>> { { "Icon", new List<GSFAsset>() } };
		foreach (string icon in new string[] { "Apple.png", "Pear.png" })
		{
			GSFAsset asset = new GSFAsset();
			asset.cdnId = icon;
			asset.resName = icon;
			quest.assetMap["Icon"].Add(asset);
		}
		TaskController.Instance.SetCurrentTask(new Task(quest));
		return MicrogameItem("Basket", 1236, "Matcher", out trigger, configuration + "target_icon = Apple.png\nmoving_speed = 60\n").gameObject;
	}

	/// <summary>
	/// A click on the basket starts its game, whose end (won or lost) is kept; runs until the
	/// strip shows the icons.
	/// </summary>
	private void StartMatching()
	{
		NotificationService<string>.AddListener("WinMatchGame", OnWin);
		NotificationService<string>.AddListener("LoseMatchGame", OnLose);
		GameHost.TypeLine("click-object Basket");
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("icon Holder") is UIPicture icon && icon.texture != null, 200));
	}

	/// <summary>
	/// Waits for the icon to slide to the middle of the strip (2 px a frame: it stays there for
	/// the frames the click takes), then presses the stop button.
	/// </summary>
	private void StopOn(string icon)
	{
		UIMGGrid grid = (UIMGGrid)UIManager.Instance.root.FindWidget("mg grid");
		Assert.True(RunUntil(() => MiddleIcon(grid) == icon, 200));
		GameHost.TypeLine("click Red Button");
		Assert.True(RunUntil(() => !GameHost.Typing, 50));
	}

	private string mEnd;

	private void OnWin(string message)
	{
		mEnd = "won";
	}

	private void OnLose(string message)
	{
		mEnd = "lost";
	}

	/// <summary>The name of the icon whose item is centred in the strip, within 10 px.</summary>
	private static string MiddleIcon(UIMGGrid grid)
	{
		UIWidget item = grid.GetMiddleItem();
		UIPicture icon = item.FindWidget("icon Holder") as UIPicture;
		float off = item.region.rect.center.x - grid.region.rect.center.x;
		return icon.texture != null && Math.Abs(off) < 10f ? icon.texture.name : null;
	}

	/// <summary>
	/// A task item in front of the player, clickable, with the microgame that its parsed
	/// configuration names (TaskItemsParser, TaskActionItem.CreateMicrogame) and a trigger of type T.
	/// </summary>
	private static TaskActionItem MicrogameItem<T>(string name, int gsfoid, string microgame, out T trigger, string configuration = "") where T : LDSimpleTrigger
	{
		TreeNode items = TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("Items\n{\nItem\n{\nid = " + name.ToLower() + "\ngsfoid = " + gsfoid + "\nassetbundle = " + name + ".unity3d\ncollectamount = 1\nmicrogame = " + microgame + "\nmicrogame_configuration\n{\ntrigger_type = OnClickObject\ndisable_player = true\n" + configuration + "}\n}\n}\n"));
		TaskObjectInfo info = new TaskItemsParser(items).Items[0];
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = new Vector3(1.5f, 0.5f, 1f);
		gameObject.AddComponent<BoxCollider>().isTrigger = true;
		trigger = gameObject.AddComponent<T>();
		TaskActionItem item = gameObject.AddComponent<TaskActionItem>();
		item.microgame = TaskActionItem.CreateMicrogame(info.MicroGameType, info.MicroGameConfiguration);
		return item;
	}

	/// <summary>The item goes, and the pause its microgame put on the player and the game.</summary>
	private void RemoveMicrogameItem(GameObject item)
	{
		UnityEngine.Object.Destroy(item);
		TaskActionItem.ResetGameStarted();
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.UnpauseGame();
		RunUntil(() => false, 5);
	}

	private static bool InWorld()
	{
		return PlayerController.Instance != null && GameObject.Find("LoadingScreen") == null && GameObject.Find("LoadingNewFullScreen") == null && !PlayerController.ignoreInput;
	}

	private static LoadMazeScene FindDoor(LoadMazeScene.SceneName scene)
	{
		foreach (LoadMazeScene door in UnityEngine.Object.FindObjectsOfType<LoadMazeScene>())
		{
			if (door.scene == scene && door.transform.root.name == "_Yard_Parent") return door;
		}
		return null;
	}

	/// <summary>The player walks up to the door and clicks it.</summary>
	private void ClickDoor(LoadMazeScene door)
	{
		GameHost.TypeLine("stick left 0 1 0.5");
		Assert.True(RunUntil(() => !GameHost.Typing, 200));
		Transform house = door.transform.parent;
		GameHost.TypeLine("click-object " + (house != null && house.name != "_Yard_Parent" ? house.name + "/" : string.Empty) + door.name);
	}

	private const string Bench = "OID=4-24-0-4";
	private const string Planter = "OID=4-24-0-6";
	private const string Armchair = "OID=4-24-0-7";

	private static UIWidget Panel()
	{
		return UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout");
	}

	/// <summary>Decorate in the yard, with the dock's yard items.</summary>
	private void Decorate()
	{
		GameHost.TypeLine("click DecorateFilterYard");
		Assert.True(RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate && GameHost.ScreenText().Contains("[GreenDoneBTN]"), 100));
		GameHost.TypeLine("click YardFilterBtn");
		Assert.True(RunUntil(() => UIManager.Instance.root.FindWidget("Grid Item0").GetScript<USInventoryItem>().item is YardItems, 100));
	}

	/// <summary>The dock's first item (the one named) dragged to the middle of the yard, once it stands there.</summary>
	private GameObject Place(string name)
	{
		GameHost.TypeLine("drag Grid Item0 to Yard Area");
		GameObject placed = null;
		Assert.True(RunUntil(() => !GameHost.Typing && (placed = GameObject.Find(name)) != null && placed.GetComponent<BuilderMovableObject>() == null, 100));
		return placed;
	}

	/// <summary>
	/// To Spring Bay and home again with the HUD's buttons; the egg hunt's timer shows before the
	/// way back (leaving before it has loaded throws, USWorldEventRoot.cs:159).
	/// </summary>
	private void TripAwayAndBack()
	{
		GameHost.TypeLine("click ZoneBtn");
		Assert.True(RunUntil(() => ZoneManager.Instance.isInZone && InWorld() && UIManager.Instance.root.FindWidget("WorldEventTimer") != null, 2000));
		GameHost.TypeLine("click HomeBtn");
		Assert.True(RunUntil(() => TransitionManager.Instance.QueueActive("HomeTransitionQueue"), 100));
		Assert.True(RunUntil(() => !TransitionManager.Instance.QueueActive("HomeTransitionQueue") && InWorld(), 2000));
	}

	/// <summary>The placed copy of a yard item's script (the prefab's own stays outside the yard).</summary>
	private static T FindPlaced<T>() where T : Component
	{
		foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
		{
			if (found.transform.parent != null && found.transform.parent.name == "_Yard_Parent") return found;
		}
		return null;
	}

	private void LogInToYard()
	{
		mBoot = new WorldBoot();
	}

	private void BootToLogin()
	{
		mBoot = new WorldBoot(false);
	}

	private bool RunUntil(Func<bool> done, int frames)
	{
		return mBoot.RunUntil(done, frames);
	}
}

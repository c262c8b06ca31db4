using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The mini-games as a user reaches them in Spring Bay from the host, through the shipped layouts
/// and data: each is loaded into its scene and left back to the zone.
/// </summary>
public class MiniGamesTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		// A mini-game keeps the player across its scene (MiniGameManager.PostSceneLoad).
		PlayerController.DontDestroy = false;
		mBoot.Dispose();
	}

	// The mini-games' framework and Angry Nix: from the arcade's trigger its start window, Start,
	// its scene, seen through the game's own camera, and its screen in the mini-game menu; the job
	// frame's close leaves it back to the zone, and the server hears its end.
	[Fact]
	public void AngryNixStartsFromTheArcadeAndTheJobFramesCloseLeavesItBackToTheZone()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		WorldBoot.Type("click-object MiniGame Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Knock the towers down with the cannon."), 200));
		Assert.Contains("Angry Nix", GameHost.ScreenText());
		WorldBoot.Type("click Start");
		Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState is AngryNixGameMiniGame && MiniGameServiceManager.Instance.currentGameId != null && GameObject.Find("loadingScreen") == null, 1500));
		// The game of the arcade's trigger, started on the server.
		Assert.Equal(new GSFOID(4, 30, 0, 5), MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.True(WorldBoot.RunUntil(() => CameraManager.Instance.activeCamera != null && CameraManager.Instance.activeCamera.name == "_MiniGameCamera", 300));
		Assert.Same(CameraManager.Instance.activeCamera, Camera.main);
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout") != null && MiniGameManager.Instance.mLoadingMiniGameDone, 300));
		Assert.False(PlayerController.Instance.enabled);
		Assert.Contains("[CloseBTN]", GameHost.ScreenText());

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && USHUDInterface.IsVisible, 300));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(MiniGameManager.Instance.miniGameState);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget microAngryNix_layout"));
		Assert.True(PlayerController.Instance.enabled);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
		Assert.False(UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout").visible);

		// The trigger opens its window again; Decline closes it and starts nothing.
		WorldBoot.Type("click-object MiniGame Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Decline]"), 200));
		WorldBoot.Type("click Decline");
		WorldBoot.RunUntil(() => false, 60);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget MiniGameStart_Layout"));
		Assert.Null(GameObject.Find("_MiniGame"));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(GameObject.Find("loadingScreen"));
		Assert.True(USHUDInterface.IsVisible);
	}

	// The mini-games' framework and Skye's games (egg drop, the jump game, the treasure hunter,
	// throwing, marbles): she offers a task for each of her games; its mini-game type names the game
	// class the manager enters in the game's scene (MiniGameManager.ClassFactory), and the job
	// frame's close quits the task, which leaves the game back to the zone and ends it on the
	// server, and she offers her next task.
	[Fact]
	public void SkyesTasksEachEnterTheirGameAndAQuitTaskLeavesItForHerNextTask()
	{
		NPCController skye = null;
		WorldBoot.ToSpringBay(() => (skye = WorldBoot.Npc("Skye")) != null);
		// She stands to the pet's right: the pet turns to her.
		WorldBoot.Type("stick right 1 0 1");
		Type[] games = { typeof(EggdropGameMiniGame), typeof(JumpGameMiniGame), typeof(TreasureHunterMinigame), typeof(ThrowingGameMiniGame), typeof(MarblesGameMiniGame) };
		for (int i = 0; i < games.Length; i++)
		{
			GSFOID quest = new GSFOID(4, 15, 0, 41 + i);
			Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == quest && !PlayerController.ignoreInput, 600));
			WorldBoot.Type("click-object NPC_Skye");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Accept]"), 300), GameHost.ScreenText());
			WorldBoot.Type("click Accept");
			Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState != null && GameObject.Find("loadingScreen") == null && MiniGameServiceManager.Instance.currentGameId != null, 1500));
			Assert.IsType(games[i], MiniGameManager.Instance.miniGameState);
			// Each game but marbles (its game lives in its scene) reaches its start, the egg drop too
			// with its player still missing.
			Assert.True(games[i] == typeof(MarblesGameMiniGame) || WorldBoot.RunUntil(() => MiniGameManager.Instance.mLoadingMiniGameDone, 60));
			Assert.Equal(Task.StatusType.Active, TaskController.Instance.currentTask.Status);

			WorldBoot.Type("click CloseBTN");
			Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && TaskController.Instance.currentTask == null, 300), GameHost.ScreenText());
			Assert.Null(MiniGameManager.Instance.miniGameState);
			Assert.Null(MiniGameServiceManager.Instance.currentGameId);
			Assert.True(PlayerController.Instance.enabled);
			// The talk left the pet in front of her, hiding her: it turns a little to the left, and she
			// shows beside it.
			WorldBoot.Type("stick right -1 0 0.3");
		}
		// Each quit once, she offers her first again.
		Assert.True(WorldBoot.RunUntil(() => skye.quest != null && skye.quest.questAssets.oid == new GSFOID(4, 15, 0, 41), 600));
	}

	// A logout while Skye's task is accepted but its game's menu has not come yet declines the task,
	// which never reached its game. The stand-in server answers the task's start in the same frame,
	// so the user logs out as the acceptance comes.
	[Fact]
	public void SkyesTaskLoggedOutOfBeforeItsGamesMenuIsDeclined()
	{
		NPCController skye = null;
		WorldBoot.ToSpringBay(() => (skye = WorldBoot.Npc("Skye")) != null);
		WorldBoot.Type("stick right 1 0 1");
		Assert.True(WorldBoot.RunUntil(() => skye.quest != null && !PlayerController.ignoreInput, 600));
		WorldBoot.Type("click-object NPC_Skye");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Accept]"), 300), GameHost.ScreenText());
		Task task = null;
		bool pending = false;
		Task.StatusType loggedOut = Task.StatusType.Waiting;
		CallbackDelegate<Task> logOut = accepted =>
		{
			if (task != null) return;
			task = accepted;
			pending = MiniGameManager.Instance.updateListener && MiniGameManager.Instance.associatedTask == task;
			ClientManager.Instance.Logout(false);
			loggedOut = task.Status;
		};
		NotificationService<Task>.AddListener("TaskAccepted", logOut);
		try
		{
			WorldBoot.Type("click Accept");
			Assert.True(WorldBoot.RunUntil(() => task != null, 300));
		}
		finally
		{
			NotificationService<Task>.RemoveListener("TaskAccepted", logOut);
		}
		Assert.True(pending);
		Assert.Equal(Task.StatusType.Declined, loggedOut);
		Assert.Null(MiniGameManager.Instance.associatedTask);
	}

	// Car driving: the car game from its trigger beside the arcade's: its game enters with the
	// plays left today, and the close sends its score as its end.
	[Fact]
	public void TheCarGameStartsFromItsTriggerWithThePlaysLeftAndItsCloseSendsItsEnd()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		WorldBoot.Type("click-object Car Game Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Drive the track before the time runs out."), 200));
		WorldBoot.Type("click Start");
		Assert.True(WorldBoot.RunUntil(() => MiniGameManager.Instance.miniGameState is CarGameMiniGame && MiniGameServiceManager.Instance.currentGameId != null && GameObject.Find("loadingScreen") == null, 1500));
		CarGameMiniGame car = (CarGameMiniGame)MiniGameManager.Instance.miniGameState;
		Assert.True(car.isStandAloneMode);
		Assert.NotNull(UIManager.Instance.root.FindWidget("root uiwidget Driving_Layout"));
		Assert.NotNull(MiniGameServiceManager.Instance.currentGameId);

		WorldBoot.Type("click CloseBTN");
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find("_MiniGame") == null && USHUDInterface.IsVisible, 300));
		Assert.Null(MiniGameServiceManager.Instance.currentGameId);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget Driving_Layout"));
	}

	// The prize wheel: its stand in Spring Bay opens the wheel with the player's free spins (the
	// most held, then those left) and the spin's price from the world shop's store item; a free spin
	// stops on the slot the wheel reports, whose prize the window shows, and Collect spends the spin
	// (the count one less, the timer to the next running); with none left only a bought spin is
	// offered, and the purchase is refused; Close gives the controls back.
	[Fact]
	public void ThePrizeWheelsFreeSpinWinsItsPrizeAndCloseGivesTheControlsBack()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		WorldBoot.RunUntil(() => false, 200);
		WorldBoot.Type("click-object Wheel Trigger");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Spin]"), 300));
		Assert.Contains("2\n2\n10\n[Spin]\n[Close]", GameHost.ScreenText());
		Assert.True(PlayerController.isPaused);

		int slot = 0;
		CallbackDelegate<int> onStopped = s => slot = s;
		NotificationService<int>.AddListener("WheelStopped", onStopped);
		for (int left = 1; left >= 0; left--)
		{
			WorldBoot.Type("click Spin");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Collect]"), 1500));
			// The wheel stops on the slot it reports: three turns less the slot's tenth of a turn, plus half a turn.
			Assert.InRange(Mathf.DeltaAngle(UnityEngine.Object.FindObjectOfType<WheelSpinner>().transform.rotation.eulerAngles.z, 1260f - (slot - 1) * 36f), -1f, 1f);
			Assert.Matches("\\[Spin\\]\\n(Speed Snack|Jump Snack|Straw Hat|Garden Bench)\\n\\[Collect\\]", GameHost.ScreenText());
			WorldBoot.Type("click Collect");
			Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("2\n" + left + "\n10\n59:") && GameHost.ScreenText().Contains("[Close]"), 3000), GameHost.ScreenText());
		}
		NotificationService<int>.RemoveListener("WheelStopped", onStopped);
		Assert.Contains("[Buy Spin]", GameHost.ScreenText());
		Assert.DoesNotContain("[Spin]", GameHost.ScreenText());
		WorldBoot.Type("click Buy Spin");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Spin cannot be bought at this time"), 300));

		WorldBoot.Type("click Close");
		Assert.True(WorldBoot.RunUntil(() => !PlayerController.isPaused && USHUDInterface.IsVisible, 300));
		Assert.DoesNotContain("[Buy Spin]", GameHost.ScreenText());
	}

	// Fishing: the fishing rod from the dock, put on the player, turns the fishing mode on.
	[Fact]
	public void TheFishingRodPutOnThePlayerTurnsFishingOn()
	{
		WorldBoot.ToSpringBay(TriggersStand);
		Assert.False(FishingGameState.IsFishingGOEnabled());
		// Spring Bay folds the dock away (InventoryHiding.cs:7-15): the user unfolds it.
		WorldBoot.Type("click BtnMinDock");
		Assert.True(WorldBoot.RunUntil(() => !WindowManager.Instance.DockHidden && UIManager.Instance.root.FindWidget("Dock").GetScript<USTween>().tweener == null, 300));
		WorldBoot.Type("drag Grid Item2 to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => FishingGameState.IsFishingGOEnabled() && FishingGameState.FishingLoadingCountLeft() == 0, 300));
	}

	/// <summary>Spring Bay's mini-game triggers stand in the zone.</summary>
	private static bool TriggersStand()
	{
		return UnityEngine.Object.FindObjectOfType<StartMiniGameTrigger>() != null;
	}
}

/// <summary>
/// The rules the mini-games rest on, each through its own game's classes on the engine stand-in:
/// the reward script's case of the last game, marbles, fishing, Angry Nix's tower, egg drop,
/// the treasure hunter, the glider, throwing and ice cream, with the avatar's clone, look and
/// portrait camera pieces. Each test starts and ends on an empty world.
/// </summary>
public class MiniGamesRulesTests : IDisposable
{
	public MiniGamesRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Reward sequences: the reward script sets the case of the last game, or else the empty case.
	[Fact]
	public void RewardScriptSetsTheCaseOfTheLastGameOrElseTheEmptyCase()
	{
		RewardSequenceManager rewards = RewardSequenceManager.Instance;
		string lastGame = rewards.lastMiniGameType;
		string script = "Script = MiniGamesReward\n{\nSetVariable = pick\n{\nCase = BarMatchGame\n{\nResult = win\n}\nCase = \n{\nResult = other\n}\n}\n}\n";
		try
		{
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = "BarMatchGame";
			new RewardQueueableBase(TreeNode.FromBytes(Encoding.UTF8.GetBytes(script)));
			Assert.Equal("win", rewards.rewardVariables["Result"]);

			// The empty case is the fallback, used only when no case names the game.
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = "MemoGame";
			new RewardQueueableBase(TreeNode.FromBytes(Encoding.UTF8.GetBytes(script)));
			Assert.Equal("other", rewards.rewardVariables["Result"]);
		}
		finally
		{
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = lastGame;
		}
	}

	// Marbles: the computer shoots on its turn, then hands the round back with a new spark marble.
	[Fact]
	public void MarblesComputerShootsOnItsTurnThenHandsTheRoundBackWithANewSparkMarble()
	{
		new GameObject("MiniGameCamera");
		new GameObject("_WalkAroundCameraTarget");
		new GameObject("_GameSetting").AddComponent<MarblesGameSettingScript>();
		GameObject player = new GameObject("Player1", typeof(Rigidbody), typeof(MarblesPlayerScript));
		GameObject computer = new GameObject("Player2", typeof(Rigidbody), typeof(MarblesAIScript));
		computer.transform.position = new Vector3(10f, 6f, 0f);
		GameObject near = new GameObject("M0", typeof(Rigidbody), typeof(MarbleScript));
		near.transform.position = new Vector3(8f, 6f, 0f);
		GameObject far = new GameObject("M1", typeof(Rigidbody), typeof(MarbleScript));
		far.transform.position = new Vector3(-12f, 6f, 0f);
		new GameObject("Marbles").AddComponent<MarblesMainMonoBehavior>();
		PlayerLoop.Frame();
		MarblesGameManager game = MarblesSingleton<MarblesGameManager>.Instance;
		MarbleManager marbles = MarblesSingleton<MarbleManager>.Instance;
		try
		{
			marbles.marbleNames.AddRange(new[] { "M0", "M1" });
			MarblesSingleton<MarblesPlayerManager>.Instance.SwitchPlayer();
			game.gameStatus = MarblesGameManager.GameStatus.Player2Turn;

			Assert.Same(near, computer.GetComponent<MarblesAIScript>().GetNearestMarble());
			PlayerLoop.Frame();
			PlayerLoop.Frame();
			Assert.Equal(MarblesGameManager.GameStatus.Player2Shooting, game.gameStatus);
			// Nothing rolls, so after the shot's 0.3 seconds the round goes back to player 1.
			Assert.True(GameTestSupport.RunUntil(() => game.gameStatus == MarblesGameManager.GameStatus.Player1Turn, 12));
			Assert.NotNull(player.GetComponent<MarblesArrowScript>());
			Assert.NotNull(far.GetComponent<MarbleSparkScript>());
		}
		finally
		{
			marbles.marbleNames.Clear();
			game.gameStatus = MarblesGameManager.GameStatus.Initial;
		}
	}

	// Fishing: a fish jumps up, flips and comes back down through its tween's callbacks.
	[Fact]
	public void FishJumpsUpFlipsAndComesBackDownThroughItsTweenCallbacks()
	{
		float frame = PlayerLoop.FrameDelta;
		PlayerLoop.FrameDelta = 0.05f;
		Fish fish = new GameObject("fish").AddComponent<Fish>();
		fish.jumpHeightRange = new Vector2(4f, 4f);
		fish.jumpLength = 0.5f;

		List<float> heights = new List<float>();
		bool upsideDownAtTop = false;
		for (int i = 0; i < 50; i++)
		{
			PlayerLoop.Frame();
			heights.Add(fish.transform.position.y);
			upsideDownAtTop |= fish.transform.position.y == 4f && (fish.transform.rotation * Vector3.up).y < -0.99f;
		}
		PlayerLoop.FrameDelta = frame;

		// Waits its second, rises over the tween's frames to the top, flips there (JumpUpComplete), then
		// comes back down (SpinComplete) to where it started.
		int top = heights.IndexOf(4f);
		Assert.InRange(top, 20, 35);
		Assert.InRange(heights[top - 5], 0.5f, 3.9f);
		Assert.True(upsideDownAtTop);
		Assert.True(heights.IndexOf(0f, top) > top);
	}

	// Angry Nix: the tower is built from bricks on its base, with the computer's cannon aimed at the player.
	[Fact]
	public void AngryNixTowerIsBuiltFromBricksOnItsBaseWithTheAICannonAimedAtThePlayer()
	{
		GameObject brick = new GameObject("brick");
		brick.AddComponent<Rigidbody>().mass = 2f;
		GameObject cannon = new GameObject("cannon");
		cannon.AddComponent<AICannonController>().enabled = false;
		GameObject player = new GameObject("player cannon");
		GameObject bricks = new GameObject("bricks");
		GameObject baseObject = new GameObject("tower base");
		baseObject.AddComponent<BoxCollider>().size = new Vector3(6f, 2f, 6f);
		Tower tower = baseObject.AddComponent<Tower>();
		tower.sampleBrick = brick;
		tower.Cannon = cannon;
		tower.FlagPrefab = new GameObject("flag");
		tower.PlayerCannonToTarget = player;
		tower.parentObject = bricks.transform;

		PlayerLoop.Frame();

		// 15 high in 0.5 bricks: 28 wall courses of 4 walls x 5 bricks, 4 platform slabs and the
		// 20 teeth of an 11 x 11 ring.
		Rigidbody[] built = bricks.GetComponentsInChildren<Rigidbody>();
		Assert.Equal(28 * 4 * 5 + 4 + 20, built.Length);
		Assert.All(built, rb => Assert.True(rb.isKinematic));
		Assert.Equal(20, built.Count(rb => rb.mass == 1f));
		AICannonController ai = UnityEngine.Object.FindObjectsOfType<AICannonController>().First(c => c.gameObject != cannon);
		Assert.Same(player, ai.Player);
	}

	// Egg drop takes the task level's settings, its out of range values replaced.
	[Fact]
	public void EggDropTakesTheTaskLevelsSettingsWithOutOfRangeValuesReplaced()
	{
		GameObject miniGame = new GameObject(MiniGameManager.MINIGAME_GAMEOBJECT);
		EggDropGameSettingsScript settings = miniGame.AddComponent<EggDropGameSettingsScript>();
		settings.Levels = new[]
		{
			new EggDropGameSettingsScript.Level { objectDropRate = 2f, decoyDropRatio = 0.9f, objectFallSpeed = 0.8f, windTimer = 3f, catchesRequired = 20, errorsAllowed = 4 },
			new EggDropGameSettingsScript.Level { objectDropRate = 3f, decoyDropRatio = 0.3f, objectFallSpeed = 1f, windTimer = 2f, catchesRequired = 30, errorsAllowed = 3 },
		};
		PlayerLoop.Frame();

		EggdropGameMiniGame game = new EggdropGameMiniGame();
		game.EnterGame();
		// No task: difficulty 1, the first level; its decoy ratio past 0.4 became the easiest 0.1.
		Assert.Equal(0.8f, EggDropGameDifficultySettings.Instance.objectFallSpeed);
		Assert.Equal(20, EggDropGameDifficultySettings.Instance.catchesRequired);
		Assert.Equal(0.1f, EggDropGameDifficultySettings.Instance.decoyDropRatio);
		game.ExitGame();
	}

	// The jump game and the treasure hunter: the treasure hunt's win stops the runner and swings
	// the camera to the win view.
	[Fact]
	public void TreasureHuntWinStopsTheRunnerAndSwingsTheCameraToTheWinView()
	{
		GameObject player = new GameObject("Player");
		player.AddComponent<PlayerMovement>();
		JumpGameCamera cam = new GameObject("Camera").AddComponent<JumpGameCamera>();
		cam.target = player.transform;
		cam.startCameraInPosition = true;
		JumpGameController controller = new GameObject("Level").AddComponent<JumpGameController>();
		PlayerLoop.Frame();
		Assert.Equal(-3.5f, cam.transform.position.z, 3);

		Input.SetAxis("Horizontal", 1f);
		Assert.True(GameTestSupport.RunUntil(() => player.transform.position.x > 0f, 3));
		float runX = player.transform.position.x;

		// The treasure hunt reuses the jump game: its win goes through JumpGameController.
		new TreasureHunterMinigame().WinGame();
		Assert.Equal(controller.winCameraOffset, cam.offset);
		Assert.True(GameTestSupport.RunUntil(() => cam.transform.position.z >= -0.6f && cam.transform.position.z <= -0.4f, 60));
		Assert.Equal(runX, player.transform.position.x);
		Input.SetAxis("Horizontal", null);
	}

	// The glider: an upgrade's purchase pays in stars, is saved, and raises the speed and the fuel
	// on launch.
	[Fact]
	public void GliderUpgradePurchasePaysInStarsIsSavedAndRaisesSpeedAndFuelOnLaunch()
	{
		UpgradeManager upgrades = new GameObject("Upgrade").AddComponent<UpgradeManager>();
		GameObject game = new GameObject("GAME");
		game.SetActive(false);
		GameLogic logic = game.AddComponent<GameLogic>();
		logic.glider = new GameObject("Glider").AddComponent<GliderController>();
		logic.endScene = new GameObject("End");
		logic.upgradeManager = upgrades;
		logic.achievementManager = game.AddComponent<AchievementManager>();
		logic.data = game.AddComponent<PersistentData>();
		game.SetActive(true);
		logic.data.Load(new List<string>());

		PowerUpgrade power1 = new PowerUpgrade(2f, "Power 1", 10, 0);
		PowerUpgrade power2 = new PowerUpgrade(3f, "Power 2", 100, 1);
		FuelUpgrade fuel1 = new FuelUpgrade(15f, "Fuel 1", 10, 0);
		upgrades.availableUpgrades.AddRange(new GHUpgrade[] { power1, power2, fuel1 });
		Assert.Same(power1, upgrades.GetNextUpgrade("Power"));

		logic.starsCollected = 120;
		power1.Purchase();
		power2.Purchase();
		fuel1.Purchase();
		Assert.Equal(0, logic.starsCollected);
		Assert.Equal("1", PlayerPrefs.GetString(Configuration.gameNamePrefix + "Power 2"));
		Assert.Null(upgrades.GetNextUpgrade("Power"));

		// A later purchase replaces the earlier one in its slot: only Power 2 applies.
		logic.upgradedGliderSpeed = 5f;
		logic.fuel = 10f;
		upgrades.ApplyUpgrades();
		Assert.Equal(8f, logic.glider.maxSpeed);
		Assert.Equal(25f, logic.fuel);
		foreach (string key in new[] { "Power 1", "Power 2", "Fuel 1", "stars", "awCoins", "distance", "totalDistance", "numGlides", "awCoinsSent", "totalStars", "gameWins", "perfectLaunches", "GameData" })
		{
			PlayerPrefs.DeleteKey(Configuration.gameNamePrefix + key);
		}
	}

	// Throwing: the game's entry puts the camera at the intro, hides the projectile template and
	// wins once.
	[Fact]
	public void ThrowingGameEntryPutsTheCameraAtTheIntroHidesTheProjectileTemplateAndWinsOnce()
	{
		GameObject miniGame = new GameObject(MiniGameManager.MINIGAME_GAMEOBJECT);
		Camera camera = new GameObject(MiniGameManager.MINIGAME_CAMERA).AddComponent<Camera>();
		camera.transform.parent = miniGame.transform;
		GameObject thrower = new GameObject("Thrower");
		thrower.transform.parent = miniGame.transform;
		thrower.SetActive(false);
		ThrowingGameScript script = thrower.AddComponent<ThrowingGameScript>();
		script.charactersHand = new GameObject("Hand");
		GameObject intro = new GameObject("CameraInitPosition");
		intro.transform.parent = thrower.transform;
		intro.transform.position = new Vector3(4f, 2f, -6f);
		thrower.SetActive(true);
		GameObject ball = new GameObject("Ball");
		ball.AddComponent<ProjectileScript>();
		ball.transform.parent = miniGame.transform;

		ThrowingGameMiniGame game = new ThrowingGameMiniGame();
		game.EnterGame();
		Assert.Equal(new Vector3(4f, 2f, -6f), camera.transform.position);
		Assert.Equal(ThrowingGameScript.States.LoadPrefabs, script.state);

		// The first start finds the projectile template among the thrower's siblings and parks it.
		PlayerLoop.Frame();
		Assert.False(ball.activeSelf);
		Assert.Equal(new Vector3(0f, 100f, 0f), ball.transform.position);

		game.WinGame();
		Assert.Equal(ThrowingGameScript.States.Won, script.state);
		script.state = ThrowingGameScript.States.Done;
		game.WinGame();
		Assert.Equal(ThrowingGameScript.States.Done, script.state);
		game.ExitGame();
	}

	// The egg drop's player: with no placeholder under it, the player's animated avatar is cloned
	// under it all the same, on its layer, with the player's animation names on its parent.
	[Fact]
	public void TheEggDropsPlayerClonesTheAvatarWithItsAnimationsWithoutAPlaceholder()
	{
		GameObject avatar = new GameObject("Player_Base(Clone)", typeof(Rigidbody));
		avatar.AddComponent<CharacterAnimations>().RunName = "sprint";
		new GameObject("playerAnimation", typeof(Animation)).transform.parent = avatar.transform;
		avatar.AddComponent<PlayerController>();
		GameObject stage = new GameObject("Stage");
		GameObject player = new GameObject("Player");
		player.layer = 9;
		player.transform.parent = stage.transform;

		CloneAvatarForMiniGame clone = player.AddComponent<CloneAvatarForMiniGame>();
		Assert.NotNull(clone.playerAnimation);
		Assert.Same(player.transform, clone.playerAnimation.transform.parent);
		Assert.Equal(9, clone.playerAnimation.gameObject.layer);
		Assert.Equal("sprint", stage.GetComponent<CharacterAnimations>().RunName);
	}

	// The look-to-velocity arrow, left at its defaults (no smoothing), faces along the body's
	// velocity at once.
	[Fact]
	public void TheLookToVelocityArrowFacesAlongTheBodysVelocityAtOnce()
	{
		Rigidbody body = new GameObject("Ball").AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(2f, 0f, 0f);
		LookToVelocity arrow = new GameObject("Arrow").AddComponent<LookToVelocity>();
		arrow.observedRigidbody = body;
		arrow.lookX = true;

		PlayerLoop.Frame();
		Assert.True(Vector3.Distance(Vector3.right, arrow.transform.forward) < 0.001f);
	}

	// The player's avatar takes the portrait camera under its animated body, with its pose, and
	// keeps it.
	[Fact]
	public void ThePlayersAvatarTakesThePortraitCameraUnderItsAnimatedBody()
	{
		GameObject camera = new GameObject("Portrait Camera", typeof(Camera));
		camera.transform.localPosition = new Vector3(0f, 1f, 2f);
		GameObject avatar = new GameObject("Player_Base(Clone)");
		GameObject body = new GameObject("playerAnimation", typeof(Animation));
		body.transform.parent = avatar.transform;
		avatar.AddComponent<AvatarPortrait>();

		PlayerLoop.Frame();
		PlayerLoop.Frame();
		Assert.Same(camera, GameObject.Find("Portrait Camera"));
		Assert.Same(body.transform, camera.transform.parent);
		Assert.Equal(new Vector3(0f, 1f, 2f), camera.transform.localPosition);
		Assert.Null(avatar.GetComponent<AvatarPortrait>());
	}

	// Ice cream (a placeholder game) shows its point total and an exit button through the
	// mini-game's behaviour.
	[Fact]
	public void IceCreamShowsItsPointTotalAndAnExitButtonThroughTheMiniGameBehaviour()
	{
		IceCreamMiniGame game = new IceCreamMiniGame();
		new GameObject(MiniGameManager.MINIGAME_GAMEOBJECT).AddComponent<MiniGameBehaviour>().baseMiniGame = game;
		game.GetPoint(5);
		game.GetPoint(3);

		PlayerLoop.Frame();
		List<GUI.Drawn> drawn = GUI.drawn;
		Assert.Contains(drawn, d => d.kind == "Button" && d.text == "EXIT GAME");
		Assert.Contains(drawn, d => d.kind == "Label" && d.text == "8");
	}

	// The car game's camera: a wall between the car and the camera puts the camera just in front
	// of the wall, on the car's side.
	[Fact]
	public void CarCameraBehindAWallComesToJustInFrontOfItOnTheCarsSide()
	{
		Terrain.activeTerrain = new GameObject("Terrain").AddComponent<Terrain>();
		GameObject car = new GameObject("Car");
		CarCamera camera = new GameObject("Camera").AddComponent<CarCamera>();
		camera.target = car.transform;
		camera.Smooth = false;
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
		wall.transform.position = new Vector3(0f, 0f, -5f);
		try
		{
			// The camera wants to be 10 behind the car; the wall's near face is 4.5 behind it.
			PlayerLoop.Frame();
			Assert.Equal(-4.4f, camera.transform.position.z, 2);
		}
		finally
		{
			Terrain.activeTerrain = null;
		}
	}
}

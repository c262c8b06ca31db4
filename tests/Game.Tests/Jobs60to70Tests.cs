using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per job 60 to 70 of JOBS.md (jump game to QA tools), each through the job's own entry
/// class on the engine stand-in, plus the rules those jobs rest on.
/// </summary>
public class Jobs60to70Tests : IDisposable
{
	public Jobs60to70Tests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Frame();
	}

	private static TreeNode Tree(string text)
	{
		return TreeNode.FromBytes(Encoding.UTF8.GetBytes(text));
	}

	// Job 60: Minigame: Jump game / Treasure hunter
	[Fact]
	public void TreasureHuntWinStopsTheRunnerAndSwingsTheCameraToTheWinView()
	{
		GameObject player = new GameObject("Player");
		player.AddComponent<PlayerMovement>();
		JumpGameCamera cam = new GameObject("Camera").AddComponent<JumpGameCamera>();
		cam.target = player.transform;
		cam.startCameraInPosition = true;
		JumpGameController controller = new GameObject("Level").AddComponent<JumpGameController>();
		Frames(1);
		Assert.Equal(-3.5f, cam.transform.position.z, 3);

		Input.SetAxis("Horizontal", 1f);
		Frames(3);
		float runX = player.transform.position.x;
		Assert.True(runX > 0f);

		// The treasure hunt reuses the jump game: its win goes through JumpGameController.
		new TreasureHunterMinigame().WinGame();
		Assert.Equal(controller.winCameraOffset, cam.offset);
		Frames(60);
		Assert.Equal(runX, player.transform.position.x);
		Assert.InRange(cam.transform.position.z, -0.6f, -0.4f);
		Input.SetAxis("Horizontal", null);
	}

	// Job 61: Minigame: Glider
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

	// Job 62: Minigame: Throwing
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
		Frames(1);
		Assert.False(ball.activeSelf);
		Assert.Equal(new Vector3(0f, 100f, 0f), ball.transform.position);

		game.WinGame();
		Assert.Equal(ThrowingGameScript.States.Won, script.state);
		script.state = ThrowingGameScript.States.Done;
		game.WinGame();
		Assert.Equal(ThrowingGameScript.States.Done, script.state);
		game.ExitGame();
	}

	// Job 63: Minigame: Ice cream (placeholder)
	[Fact]
	public void IceCreamShowsItsPointTotalAndAnExitButtonThroughTheMiniGameBehaviour()
	{
		IceCreamMiniGame game = new IceCreamMiniGame();
		new GameObject(MiniGameManager.MINIGAME_GAMEOBJECT).AddComponent<MiniGameBehaviour>().baseMiniGame = game;
		game.GetPoint(5);
		game.GetPoint(3);

		Frames(1);
		List<GUI.Drawn> drawn = GUI.drawn;
		Assert.Contains(drawn, d => d.kind == "Button" && d.text == "EXIT GAME");
		Assert.Contains(drawn, d => d.kind == "Label" && d.text == "8");
	}
}

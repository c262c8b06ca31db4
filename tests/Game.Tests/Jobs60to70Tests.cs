using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the mini-games, the level-design scripts, emotes, audio, the web page, effects and
/// the QA tools, each through the job's own entry class on the engine stand-in.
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

	// Job 63: Minigame: Ice cream (placeholder)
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

	// Job 64: Level-design scripts (LD*)
	[Fact]
	public void LeverTriggerOpensTheDoorThenItsTimedScriptChainsOnToTheNextAndFiresOnce()
	{
		GameObject door = new GameObject("Door");
		door.SetActive(false);
		GameObject lamp = new GameObject("Lamp");
		GameObject lever = new GameObject("Lever");
		LDSimpleTrigger trigger = lever.AddComponent<LDSimpleTrigger>();
		trigger.triggerActive = true;
		trigger.triggerEvent = "Jobs64.LeverPulled";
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

		NotificationService<bool>.Notify("Jobs64.LeverPulled", true);
		Assert.True(door.activeSelf);
		Assert.True(lamp.activeSelf);
		Assert.Same(trigger, open.triggerParent);
		Assert.False(bench.activeSelf);
		Assert.False(trigger.triggerActive);

		// Once Open's duration has run out, EndScript goes on to the next script, "Close".
		Assert.True(GameTestSupport.RunUntil(() => !lamp.activeSelf, 200));

		door.SetActive(false);
		NotificationService<bool>.Notify("Jobs64.LeverPulled", true);
		Assert.False(door.activeSelf);
	}

	// Job 66: Audio & music
	[Fact]
	public void LoadedOptionsSetEachAudioSourceByItsChannelAndMuteSilencesThem()
	{
		AudioSource music = NewSource("Theme", "BGM_town");
		AudioSource dialog = NewSource("Guide", "DIAG_hello");
		AudioSource sound = NewSource("Door", "SFX_creak");
		music.spatialBlend = 1f;
		SoundManager sm = SoundManager.Instance;
		float[] saved = { sm.soundVolume, sm.musicVolume, sm.dialogsVolume, sm.volumeFactor };
		OptionsLoader.Options savedOptions = OptionsLoader.Instance.options;
		try
		{
			OptionsLoader.Instance.options = new OptionsLoader.Options();
			OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;
			game.sfx = 40;
			game.music = 80;
			game.dialogue = -1;
			sm.volumeFactor = 0.5f;

			sm.onOptionsLoaded();
			Assert.Equal(0.4f, sound.volume, 3);
			Assert.Equal(0.4f, music.volume, 3);
			Assert.Equal(0f, music.spatialBlend);
			Assert.Equal(0f, dialog.volume);
			Assert.Equal(0.4f, sm.GetVolumeFromTheClipName("BGM_forest"), 3);

			SoundManager.IsMuted = true;
			sm.ApplyAudioSettings(false);
			Assert.Equal(0f, sound.volume);
			Assert.Equal(0f, music.volume);
		}
		finally
		{
			SoundManager.IsMuted = false;
			sm.soundVolume = saved[0];
			sm.musicVolume = saved[1];
			sm.dialogsVolume = saved[2];
			sm.volumeFactor = saved[3];
			OptionsLoader.Instance.options = savedOptions;
		}
	}

	private static AudioSource NewSource(string name, string clip)
	{
		AudioSource source = new GameObject(name).AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.clip.name = clip;
		source.volume = 0.9f;
		return source;
	}

	// Job 68: Web page / browser integration & ads
	[Fact]
	public void PageBlurReachesFocusListenersAndAnalyticsCodesGoOutOnceUntilCleared()
	{
		// The page tells the game of focus changes through _Config (its Start takes the focus).
		Config config = new GameObject("_Config").AddComponent<Config>();
		List<string> seen = new List<string>();
		object id = BrowserWindow.Instance.AddOnFocus((focus, param, handle) => seen.Add(param + ":" + focus), "map");
		Input.SetMousePosition(new Vector3(300f, 200f, 0f));
		PlayerLoop.Frame();
		config.SendMessage("OnBlur");
		Assert.False(BrowserWindow.Instance.hasFocus);
		Assert.True(BrowserWindow.Instance.RemoveOnFocus(id));
		config.SendMessage("OnFocus");
		Assert.Equal(new[] { "map:True", "map:False" }, seen);
		Assert.False(BrowserWindow.Instance.RemoveOnFocus(id));

		Analytics.Tracker saved = Analytics.gua;
		Analytics.gua = new Analytics.Tracker();
		try
		{
			BIManager.Instance.Clear();
			BIManager.Instance.SendGoogleAnalyticsIfNeeded("/aw_map_open");
			BIManager.Instance.SendGoogleAnalyticsIfNeeded("/aw_map_open");
			BIManager.Instance.Clear();
			BIManager.Instance.SendGoogleAnalyticsIfNeeded("/aw_map_open");
			Assert.Equal(new[] { "screen /aw_map_open", "screen /aw_map_open" }, Analytics.gua.hits);

			// An exception hit names the context, the message and the last file of the trace.
			try { throw new InvalidOperationException("boom"); }
			catch (Exception e) { BIManager.Instance.SendExceptionGoogleAnalytics("Map", e, true); }
			Assert.Matches("^exception Map/boom/Jobs60to70Tests.cs:line [0-9]+ True$", Analytics.gua.hits[2]);
		}
		finally
		{
			Analytics.gua = saved;
			BIManager.Instance.Clear();
		}
	}

	// Job 69: Graphics & environment effects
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

	// Job 64 rules: "*object:script" reaches a script on any object through the registry, and an
	// external trigger there passes the call on only while it is armed.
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
}

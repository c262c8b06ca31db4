using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, as a user runs it: the host boots the game from its first scene against the
/// stand-in server, the user logs in on the login screen, and the game walks into the world.
/// </summary>
public class HostBootTests : IDisposable
{
	// The game boots with the game's config on free ports, to the login screen.
	private readonly WorldBoot mBoot = new WorldBoot(false);

	public void Dispose()
	{
		// The intro's manager outlives the scenes until the intro ends (IntroManager.cs:35).
		if (!IntroManager.destroyed) IntroManager.Instance.DestroyIntroObjects();
		BuilderOptions.Instance.CleanUp();
		mBoot.Dispose();
	}

	[Fact]
	public void BootsPastTheServerChecksRefusesAWrongPasswordAndLogsIn()
	{
		// The tier an earlier login of this process set is not this one's.
		GameSettings.isFreePlayMode = false;
		Assert.False(GameSettings.isServerDown);
		Assert.Contains("[Play Now]", GameHost.ScreenText());
		// The configuration file (the shipped ServerConfig.xml, on this boot's ports) set the server
		// and the options.
		Assert.Equal("127.0.0.1", GameSettings.serverIP);
		Assert.Equal(mBoot.Server.Port, GameSettings.GetServerPortFromURL());
		Assert.Equal(1, GameSettings.clientLocalVersion);
		Assert.Equal(4, GameSettings.maxDownloads);
		Assert.Equal(4, GameSettings.maxCallbacks);

		// Enter on empty fields: the login screen asks for a name and sends nothing.
		GameHost.TypeLine(string.Empty);
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 100));
		Assert.Contains("user name", MessageDialogManager.Instance.GetCurrentMessage().GetMessage());
		GameHost.Click("OK");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() == null, 100));

		// The name with trailing spaces, as a hand types it.
		GameHost.Click("Username Text");
		GameHost.TypeLine("player  \twrong");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() != null, 300));
		Assert.Contains("incorrect password", GameHost.ScreenText());
		Assert.False(GameSettings.isLoggedIn);

		// The user closes the message, clears the password and types the right one.
		GameHost.Click("OK");
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() == null, 100));
		((UIInput)UIManager.Instance.root.FindWidget("Password Text")).text = string.Empty;
		GameHost.Click("Password Text");
		GameHost.TypeLine("player");
		Assert.True(WorldBoot.RunUntil(() => GameSettings.isLoggedIn, 300));
		// The name is trimmed, the world name is the player's, and the tiers' answer, the last step
		// of the login's start, puts the account on the free tier.
		Assert.Equal("player", GameSettings.username);
		Assert.Equal(new GSFOID(4, 1, 1, 1), ClientManager.Instance.player.oid);
		Assert.Equal("Player", ClientManager.Instance.player.playerName);
		Assert.True(WorldBoot.RunUntil(() => GameSettings.isFreePlayMode, 300));
		Assert.Equal(new GSFOID(4, 38, 0, 1), ClientManager.Instance.tier.oid);

		// The avatar is assembled (from blank models) and the trip home starts: the loading
		// screen, the outdoor maze loader's queue, and the location's answer naming the sync
		// server, where the sync session logs in and hands the server's notifies on.
		bool synced = false;
		NotificationService<bool>.AddListener("SyncReadyToContinue", ok => synced = ok);
		GSFClientNotify handed = null;
		NotificationService<GSFClientNotify>.AddListener("GSFChatNotify", n => handed = n);
		Assert.True(WorldBoot.RunUntil(() => synced, 1500));
		Assert.NotNull(GameObject.Find("LoadingScreen"));
		mBoot.Server.Notify(new GSFChatNotify("hello", new GSFOID(4, 70, 0, 1), null, new GSFOID(4, 1, 1, 2), new System.Collections.Generic.List<string>(), 0));
		Assert.True(WorldBoot.RunUntil(() => handed != null, 300));
		Assert.Equal("hello", ((GSFChatNotify.GSFRequest)((GSFChatNotify)handed).Body).msg);

		// The player's home (a player's id asks for it), its yard scene, ENTER_BUILDING, and the
		// player spawned there, with the loading screen gone and, after the landing, the controls
		// given back.
		Assert.True(WorldBoot.RunUntil(WorldBoot.InWorld, 1500));
		Assert.Equal(ClientManager.Instance.player.oid, ZoneManager.Instance.yardPlayerId);
		Assert.Equal(new GSFOID(4, 7, 0, 1), MazeManager.Instance.mazeId);
		Assert.True(ZoneManager.Instance.isInBuilding);
		Assert.Same(AvatarManager.Instance.activeAvatarObject, PlayerController.Instance.gameObject);
		Assert.True(AvatarManager.Instance.activeAvatarObject.activeInHierarchy);
		Assert.NotNull(GameObject.Find("RightJoystick"));
	}

	[Fact]
	public void ImNewLoadsTheIntrosLoadingSceneFromItsMissingBundle()
	{
		GameHost.TypeLine("click I'm New");
		// The bundle (IntroManager.cs:124, 158) is not here and loads blank, and its scene starts, the
		// builder in the intro's home mode.
		Assert.True(WorldBoot.RunUntil(() => !IntroManager.destroyed && IntroManager.Instance.currentScene == "loadingscreen", 600));
		Assert.Equal(BuilderOptions.HomeSceneMode.Intro, BuilderOptions.Instance.homeSceneMode);
		Assert.True(GameSettings.isIntro);
		Assert.Equal(0u, UIManager.Instance.root.FindWidget("I'm New").eventHandling);
	}

	[Fact]
	public void ASubmitWhileTheNamesCheckIsWaitingGoesOnWhenItsAnswerComes()
	{
		// A sign-up form, filled in, over the login screen.
		Layout("UIFrame = Sign Up\n{\nLeft = 0, 0\nRight = 0, 300\nTop = 0, 0\nBottom = 0, 300\nReceives Events = Children Only\n"
			+ Field("UIEditableArea = Name Input", "newkid1") + Field("UIInterchangablePasswordInput = Password Input", "secret1")
			+ Field("UIInterchangablePasswordInput = Confirm Password Input", "secret1") + Field("UIEditableArea = Email Input", "kid@example.com")
			+ Field("UIEditableArea = Confirm Email Input", "kid@example.com") + "UIButton = Register\n{\nReceives Events = All\nScript = USRegisterPlayer\n}\n}\n");
		bool approval = false;
		EventDelegate shown = new EventDelegate { eventName = "ShowApproval", callback = p => approval |= (bool)p };
		EventReceiver.RegisterEvent(shown);
		try
		{
			// The user leaves each field in turn, the name's for the server to check it, and clicks
			// Register before its answer comes.
			foreach (string field in new[] { "Name", "Password", "ConfirmPassword", "Email", "ConfirmEmail" })
			{
				EventReceiver.TriggerEvent(field + "Entered: NoFocus");
			}
			UIManager.Instance.root.FindWidget("Register").OnMouseClick(KeyCode.Mouse0, Vector2.zero);
			Assert.True(WorldBoot.RunUntil(() => approval, 300));
		}
		finally
		{
			EventReceiver.UnregisterEvent(shown);
		}
	}

	[Fact]
	public void ARegistrationCheckboxSetsItsValueToWhetherItIsChecked()
	{
		// A sign-up form's checkbox for the free account, over the login screen: a click checks it.
		Layout("UICheckbox = Free Box\n{\nLeft = 0, 10\nRight = 0, 60\nTop = 0, 10\nBottom = 0, 40\nReceives Events = All\nScript = USSetRegistrationData\n{\nProperty = free\n}\n}\n");
		Assert.True(GameHost.Click("Free Box"));
		Assert.True(WorldBoot.RunUntil(() => RegistrationManager.Instance.currentData.free, 100));
		// A moment later, as a hand clicks, it is unchecked again.
		WorldBoot.RunUntil(() => false, 40);
		Assert.True(GameHost.Click("Free Box"));
		Assert.True(WorldBoot.RunUntil(() => !RegistrationManager.Instance.currentData.free, 100));
		Assert.False(((UICheckbox)UIManager.Instance.root.FindWidget("Free Box")).isChecked);
	}

	// A layout's widgets, added to the screen's and laid out over the next frames.
	private static void Layout(string widgets)
	{
		UIManager.Instance.SerializeFrom(TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes("UI\n{\nLayout\n{\n" + widgets + "}\n}\n")));
		WorldBoot.RunUntil(() => false, 5);
	}

	// A form's field with its text typed in (black: GetInput reads black text only).
	private static string Field(string widget, string text)
	{
		return widget + "\n{\nText = " + text + "\nText Color = 0, 0, 0\n}\n";
	}

	[Fact]
	public void ADisconnectsMessageOKLogsOut()
	{
		GameHost.Click("Username Text");
		GameHost.TypeLine("player\tplayer");
		Assert.True(WorldBoot.RunUntil(WorldBoot.InWorld, 20000));

		mBoot.Server.Stop();
		Assert.True(WorldBoot.RunUntil(() => MessageDialogManager.Instance.GetCurrentMessage() is WarningMessage, 600));
		Assert.Contains("lost connection", GameHost.ScreenText());

		// OK runs the message's callback (ClientManager.cs:265), which logs out to the login screen.
		GameHost.Click("OK");
		Assert.True(WorldBoot.RunUntil(() => !GameSettings.isLoggedIn && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 600));
		Assert.Null(MessageDialogManager.Instance.GetCurrentMessage());
		// The login screen found the stopped server down (AkamaiServerCheck.cs:66-69): later boots have theirs up.
		WorldBoot.RunUntil(() => GameSettings.isServerDown, 300);
		GameSettings.isServerDown = false;
	}
}

/// <summary>
/// The start against a server whose client version is newer and forced (data.json's
/// clientVersionInfo "2.true"): the login screen's update message, whose OK asks to leave the game,
/// and Stay.
/// </summary>
public class HostUpdateTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot(false, "2.true");

	public void Dispose()
	{
		mBoot.Dispose();
		GameSettings.serverVersion = 0;
		GameSettings.needsUpdate = UpdateType.None;
		GameSettings.initialCheckDone = false;
	}

	[Fact]
	public void ANewerVersionMarkedTrueForcesTheUpdateWhoseOKAsksToLeave()
	{
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Your version of Amazing World is out of date. Please exit the game") && GameHost.ScreenText().Contains("[OK]"), 300), GameHost.ScreenText());
		Assert.Equal(2, GameSettings.serverVersion);
		Assert.Equal(UpdateType.ForceUpdate, GameSettings.needsUpdate);
		WorldBoot.Type("click OK");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Leave the game?"), 300));
		// Stay closes the question (and takes the HUD's menu state back for the boots after this one).
		WorldBoot.Type("click Stay");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.ScreenText().Contains("Leave the game?"), 300));
	}
}

/// <summary>
/// The player's controls in the yard, as the host's hands give them: the right stick, the mouse
/// wheel and the decorate panel's zoom buttons; the journal's forms.
/// </summary>
public class HostWorldTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void TheRightStickTurnsTheAvatarADegreeForEachPixelTheThumbMoves()
	{
		Transform player = PlayerController.Instance.transform;
		float start = player.eulerAngles.y;

		// The thumb moves half the pad's width, its pixels on the screen.
		WorldBoot.Type("stick right 1 0 1");

		float half = GameObject.Find("RightJoystick").GetComponent<GUITexture>().pixelInset.width * 0.5f;
		Assert.Equal(Mathf.Floor(half), Mathf.DeltaAngle(start, player.eulerAngles.y), 0);
	}

	[Fact]
	public void TheMouseWheelZoomsThePlayersCameraWithinItsRange()
	{
		PlayerControllerCamera camera = (PlayerControllerCamera)CameraController.Instance.activeCamera;
		Transform player = PlayerController.Instance.transform;

		WorldBoot.Type("scroll -1");
		Assert.Equal(camera.dollyMaxRange, camera.IdleDollyDistance);
		float far = Vector3.Distance(Camera.main.transform.position, player.position);
		WorldBoot.Type("scroll 1");
		Assert.True(Vector3.Distance(Camera.main.transform.position, player.position) < far - 1f);
		WorldBoot.Type("scroll 1");
		Assert.Equal(camera.dollyMinRange, camera.IdleDollyDistance);
		WorldBoot.Type("scroll 1");
	}

	[Fact]
	public void TheDecoratePanelsZoomButtonsMoveItsCameraInAndOut()
	{
		WorldBoot.Type("click DecorateFilterYard");
		Assert.True(WorldBoot.RunUntil(() => CameraController.Instance.activeCamera is DecorationCamera, 300));
		DecorationCamera camera = (DecorationCamera)CameraController.Instance.activeCamera;
		WorldBoot.RunUntil(() => false, 10);
		float start = camera.dolly;

		WorldBoot.Type("click Zoom In");
		WorldBoot.RunUntil(() => false, 10);
		Assert.Equal(start - 0.5f, camera.dolly, 3);
		WorldBoot.Type("click Zoom Out");
		WorldBoot.RunUntil(() => false, 10);
		Assert.Equal(start, camera.dolly, 3);

		WorldBoot.Type("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => CameraController.Instance.activeCamera is PlayerControllerCamera, 300));
	}

	[Fact]
	public void TheJournalsAccountLinkingSignsInOnTheLinkedSiteAndLinksTheAccount()
	{
		HudClicks.Click("Journal", () => HudClicks.Shows("[LinkedBtn]"));
		HudClicks.Click("LinkedBtn", () => HudClicks.Shows("[LinkAccounts]"));
		WorldBoot.Type("click UsernameTextField");
		WorldBoot.Type("player\twrong");
		HudClicks.Click("LinkAccounts", () => HudClicks.Shows("LOC_Linking_Authentication_Error"));

		WorldBoot.Type("click PasswordTextField");
		WorldBoot.Type("\b\b\b\b\bplayer");
		HudClicks.Click("LinkAccounts", () => HudClicks.Shows("Your accounts are linked.") && !HudClicks.Shows("[LinkAccounts]"));
		HudClicks.Click("Exit", () => !HudClicks.Shows("[LinkedBtn]"));
	}

	[Fact]
	public void TheJournalsRegisterTabChecksTheCaptchaAndTheServerRefusesTheCode()
	{
		HudClicks.Click("Journal", () => HudClicks.Shows("[RegisterBtn]"));
		HudClicks.Click("RegisterBtn", () => HudClicks.Shows("[ButtonGreenRF]"));
		WorldBoot.Type("click YourSecretCode");
		WorldBoot.Type("ABC123");
		WorldBoot.Type("click CaptchCodeText");
		WorldBoot.Type("NOPE");
		HudClicks.Click("SubmitBtn/ButtonGreenRF", () => HudClicks.Shows("LOC_CaptchaFailed"));
		HudClicks.Click("OK", () => !HudClicks.Shows("LOC_CaptchaFailed"));

		// The captcha's text (the stand-in's picture of it is blank) passes; the code is refused.
		WorldBoot.Type("click CaptchCodeText");
		WorldBoot.Type("\b\b\b\bZINGS");
		HudClicks.Click("SubmitBtn/ButtonGreenRF", () => HudClicks.Shows("LOC_InvalidCode"));
		// The code sends a refused call again three times and shows each refusal (ServiceCallObject.cs:48-66).
		for (int i = 0; i < 4; i++)
		{
			WorldBoot.RunUntil(() => false, 20);
			HudClicks.Click("OK", () => true);
		}
		Assert.True(WorldBoot.RunUntil(() => !HudClicks.Shows("LOC_InvalidCode")));
		HudClicks.Click("Exit", () => !HudClicks.Shows("[RegisterBtn]"));
	}
}

/// <summary>
/// The settings window: its volumes, full screen and the window's size, and the settings saved
/// on the server coming back with the next login.
/// </summary>
public class HostSettingsTests : IDisposable
{
	private readonly string mPrefs = Directory.CreateTempSubdirectory("settings").FullName;
	private readonly WorldBoot mBoot;

	public HostSettingsTests()
	{
		// The options kept on this machine (PlayerPrefs), which every later boot reads, are this test's own.
		PlayerPrefs.FilePath = Path.Combine(mPrefs, "PlayerPrefs.txt");
		mBoot = new WorldBoot();
	}

	public void Dispose()
	{
		mBoot.Dispose();
		PlayerPrefs.FilePath = null;
		Directory.Delete(mPrefs, true);
		ResolutionManager.Instance.isFullScreen = false;
		ResolutionManager.Instance.playerNames = true;
		Screen.SetResolution(1024, 768, false);
		OptionsLoader.Instance.options = new OptionsLoader.Options();
	}

	[Fact]
	public void FullScreenKeepsTheSavedSizeAndTheSizeListSetsIt()
	{
		List<string> errors = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => errors.Add(text));
		HudClicks.Click("Settings", () => HudClicks.Shows("[Music Mute]"));
		Application.RegisterLogCallback(null);
		// The sliders take the volumes the game starts with, each within its range.
		Assert.DoesNotContain(errors, e => e.StartsWith("Volume value out of range"));

		// No size saved yet: full screen keeps the window's, and the next click still reaches its box.
		HudClicks.Click("UnCheck FullScreen", () => Screen.fullScreen && HudClicks.Shows("[Check FullScreen]"));
		Assert.Equal(new Vector2(1024, 768), new Vector2(Screen.width, Screen.height));
		HudClicks.Click("Check FullScreen", () => !Screen.fullScreen && HudClicks.Shows("[UnCheck FullScreen]"));

		HudClicks.Click("ResolutionClosed", () => HudClicks.Shows("800x600\n1024x768"));
		HudClicks.Click("800x600", () => Screen.width == 800 && !UIManager.Instance.root.FindWidget("ResolutionOpen").visible);
		// The UI lays itself out for the new size over the next frames (UIManager.cs:1734-1782, ResolutionManager.Stop).
		WorldBoot.RunUntil(() => false, 10);
		Assert.Equal("800x600", ((UILabel)UIManager.Instance.root.FindWidget("Resolution")).text);
		Assert.Equal(600, OptionsLoader.Instance.options.AllGameOptions.resHeight);
		HudClicks.Click("UnCheck FullScreen", () => Screen.fullScreen);
		Assert.Equal(new Vector2(800, 600), new Vector2(Screen.width, Screen.height));
		HudClicks.Click("Check FullScreen", () => !Screen.fullScreen);
	}

	[Fact]
	public void TheSettingsSavedComeBackWithTheNextLogin()
	{
		HudClicks.Click("Settings", () => HudClicks.Shows("[Music Mute]"));
		HudClicks.Click("Music Mute", () => SoundManager.Instance.musicVolume == 0f);
		// A checkbox is a checked and an unchecked button: a click swaps them and the setting.
		HudClicks.Click("Check PlayerNames", () => !ResolutionManager.Instance.playerNames && HudClicks.Shows("[UnCheck PlayerNames]"));
		Assert.False(EntityName.ShowAll);
		HudClicks.Click("UnCheck PlayerNames", () => ResolutionManager.Instance.playerNames && HudClicks.Shows("[Check PlayerNames]"));
		Assert.True(EntityName.ShowAll);
		// A moment later, as a person's hand (a button takes one click in half a second), the names off.
		WorldBoot.RunUntil(() => false, 20);
		HudClicks.Click("Check PlayerNames", () => !ResolutionManager.Instance.playerNames);
		HudClicks.Click("Green Button", () => OptionsLoader.Instance.options.AllGameOptions.music == 0);
		HudClicks.Click("Close Settings", () => !HudClicks.Shows("[Music Mute]"));

		// On another machine: none kept there; the login's answer brings them.
		WorldBoot.LogOutAndIn(() =>
		{
			PlayerPrefs.DeleteKey("Options.player.music");
			PlayerPrefs.DeleteKey("Options.player.playerNames");
		});
		Assert.Equal(0, OptionsLoader.Instance.options.AllGameOptions.music);
		Assert.False(ResolutionManager.Instance.playerNames);
	}

	[Fact]
	public void TheLoginKeepsThePasswordForTheSessionAndSavesOnlyTheName()
	{
		// The session logs in again with it (ClientManager.cs:314-316); the machine keeps the name.
		Assert.Equal("player", GameSettings.password);
		string saved = File.ReadAllText(PlayerPrefs.FilePath);
		Assert.Contains("UserName\tplayer", saved);
		Assert.DoesNotContain("Password", saved);
		Assert.False(PlayerPrefs.HasKey("Password"));
	}
}

/// <summary>
/// The rules the start rests on, each through its own class on the engine stand-in: the cameras'
/// registry, the sound's channels, and the web page's focus and analytics. Each test starts and
/// ends on an empty world.
/// </summary>
public class HostBootRulesTests : IDisposable
{
	public HostBootRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// The cameras: the registry keeps one camera, and its scene's light, on.
	[Fact]
	public void CameraRegistryKeepsOneCameraAndItsSceneLightOn()
	{
		CameraManager cameras = CameraManager.Instance;
		cameras.CleanUp();
		Camera zone = Scene("Zone", out Light zoneLight);
		Camera map = Scene("Map", out Light mapLight);
		try
		{
			Assert.True(cameras.RegisterCamera("zone", zone));
			Assert.True(cameras.RegisterCamera("map", map));
			Assert.False(cameras.RegisterCamera("map", zone));
			Assert.True(zone.enabled);
			Assert.False(map.enabled);
			Assert.False(mapLight.enabled);

			cameras.ActivateCamera("zone");
			Assert.True(zoneLight.enabled);
			cameras.ActivateCamera("map");
			Assert.False(zone.enabled);
			Assert.False(zoneLight.enabled);
			Assert.True(map.enabled);
			Assert.True(mapLight.enabled);
			Assert.Same(map, cameras.activeCamera);
			Assert.Same(map, Mouse.Instance.projectionCam);

			cameras.UnregisterCamera("map");
			Assert.Null(Mouse.Instance.projectionCam);
			Assert.False(cameras.cameraDict.ContainsKey("map"));
		}
		finally
		{
			cameras.CleanUp();
		}
	}

	private static Camera Scene(string name, out Light light)
	{
		GameObject root = new GameObject(name);
		light = new GameObject(name + " Light").AddComponent<Light>();
		light.transform.parent = root.transform;
		GameObject cam = new GameObject(name + " Camera");
		cam.transform.parent = root.transform;
		return cam.AddComponent<Camera>();
	}

	// Audio and music: the loaded options set each audio source by its channel, and mute silences them.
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

	// The web page: its blur reaches the focus listeners, and an analytics code goes out once until
	// the codes are cleared.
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
			Assert.Matches("^exception Map/boom/HostBootTests.cs:line [0-9]+ True$", Analytics.gua.hits[2]);
		}
		finally
		{
			Analytics.gua = saved;
			BIManager.Instance.Clear();
		}
	}
}

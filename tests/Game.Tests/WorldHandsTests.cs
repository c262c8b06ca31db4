using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The host booted as a user runs it, against a stand-in server of its own (free ports), with the
/// user logged in and the player standing in the yard, the controls given back. Logs out and
/// leaves the engine as it found it.
/// </summary>
public sealed class WorldBoot : IDisposable
{
	public readonly GameServer Server;
	private readonly string mWorkingDirectory = Directory.GetCurrentDirectory();
	private readonly string mConfigDirectory = Directory.CreateTempSubdirectory("world-boot").FullName;

	public WorldBoot() : this(true)
	{
	}

	/// <summary>
	/// The boot; with logIn false it stops at the login screen (or its message, where the server's
	/// client version, data.json's clientVersionInfo, is given another).
	/// </summary>
	internal WorldBoot(bool logIn, string clientVersionInfo = null)
	{
		Server = new GameServer(GameTestSupport.Data("GET_CLIENT_VERSION_INFO", clientVersionInfo == null ? null : "{ \"clientVersionInfo\": \"" + clientVersionInfo + "\" }"));
		Server.Start(0);
		PlayerLoop.Reset();
		// A login screen that an earlier boot left (its widgets outlive the scene) keeps its key
		// (USLoginScreen.cs:10), and a second one could not take it.
		Keyboard.Instance.RemoveOnKey(100001);
		// The booted game runs the downloads' callbacks (AWSUpdater.cs:92): not those earlier tests queued.
		GameTestSupport.DropQueuedLoads();
		// A session an earlier test left open would take the version check to its server
		// (ClientManager.CreateSession keeps an open one).
		ClientManager.Instance.CloseSession();
		string root = FindProjectRoot();
		GameHost.Boot(root);
		// The client reads ServerConfig.xml from the working directory: the shipped one, with this
		// server's game and status ports.
		string config = File.ReadAllText(Path.Combine(root, "Assets", "Resources", "ServerConfig.xml"));
		config = Regex.Replace(config, "ServerPort=\"\\d+\"", "ServerPort=\"" + Server.Port + "\"");
		config = Regex.Replace(config, "127\\.0\\.0\\.1:\\d+", "127.0.0.1:" + Server.StatusPort);
		File.WriteAllText(Path.Combine(mConfigDirectory, "ServerConfig.xml"), config);
		Directory.SetCurrentDirectory(mConfigDirectory);
		ForgetLinks();

		if (!RunUntil(() => (GameSettings.initialCheckDone || MessageDialogManager.Instance?.GetCurrentMessage() != null) && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 6000)) throw new TimeoutException("no login screen");
		if (!logIn) return;
		GameHost.Click("Username Text");
		GameHost.TypeLine("player\tplayer");
		if (!RunUntil(InWorld, 20000)) throw new TimeoutException("no player in the yard");
		// The announcements show after the landing: the user reads them and closes them.
		if (!RunUntil(() => USLoginAnnouncementInterface.Instance != null && USLoginAnnouncementInterface.Instance.owner.visible, 600)) throw new TimeoutException("no announcements");
		Announcements = GameHost.ScreenText();
		GameHost.Click("Red Button");
		if (!RunUntil(() => USHUDInterface.IsVisible, 600)) throw new TimeoutException("no HUD");
	}

	/// <summary>The screen with the announcements after the landing.</summary>
	public readonly string Announcements;

	public void Dispose()
	{
		if (ClientManager.Instance != null && GameSettings.isLoggedIn)
		{
			ClientManager.Instance.Logout(false);
			for (int i = 0; i < 5; i++) GameHost.Step();
		}
		// The widgets (the login screen the logout opened) go with their scripts' listeners.
		if (UIManager.Instance != null) UIManager.Instance.root.DestroyAllWidgets();
		for (int i = 0; i < 2; i++) GameHost.Step();
		Mouse.Instance.clickingEnabled = true;
		PlayerLoop.Reset();
		Server.Stop();
		Directory.SetCurrentDirectory(mWorkingDirectory);
		Directory.Delete(mConfigDirectory, true);
		// StandaloneCache.cs:8 keeps its cache in the working directory's name with \Cache\ added.
		if (Directory.Exists(mConfigDirectory + "\\Cache\\")) Directory.Delete(mConfigDirectory + "\\Cache\\", true);
		ForgetLinks();
	}

	// GameSettings keeps the first links (the status page's) that a config file gave in the
	// process: each boot reads its own.
	private static void ForgetLinks()
	{
		((System.Collections.IDictionary)typeof(GameSettings).GetField("linkURLs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	/// <summary>Runs the host's frames (with its queued input) until done holds.</summary>
	public static bool RunUntil(Func<bool> done, int frames = 1500)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			GameHost.Step();
			System.Threading.Thread.Sleep(2);
		}
		return done();
	}

	/// <summary>Types a host console line and runs the frames its steps take.</summary>
	public static void Type(string line)
	{
		GameHost.TypeLine(line);
		RunUntil(() => !GameHost.Typing, 600);
		GameHost.Step();
	}

	/// <summary>
	/// Logout from the HUD, and the login again as the user does it (after atTheLogin, if given), the
	/// announcements read and closed.
	/// </summary>
	public static void LogOutAndIn(Action atTheLogin = null)
	{
		HudClicks.Click("Logout", () => HudClicks.Shows("Log out?"));
		HudClicks.Click("Logout Yes", () => !GameSettings.isLoggedIn && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 900);
		atTheLogin?.Invoke();
		GameHost.Click("Username Text");
		GameHost.TypeLine("player\tplayer");
		Assert.True(RunUntil(() => GameSettings.isLoggedIn && InWorld(), 3000));
		Assert.True(RunUntil(() => USLoginAnnouncementInterface.Instance != null && USLoginAnnouncementInterface.Instance.owner.visible, 600));
		HudClicks.Click("Red Button", () => USHUDInterface.IsVisible);
	}

	/// <summary>The player stands in the world: no loading screen over it, the controls given back.</summary>
	public static bool InWorld()
	{
		return PlayerController.Instance != null && GameObject.Find("LoadingScreen") == null && GameObject.Find("LoadingNewFullScreen") == null && !PlayerController.ignoreInput;
	}

	/// <summary>
	/// The HUD's zone button, and frames until the player has landed in Spring Bay and ready (if
	/// given) holds too.
	/// </summary>
	public static void ToSpringBay(Func<bool> ready = null)
	{
		Type("click ZoneBtn");
		Assert.True(RunUntil(() => ZoneManager.Instance.currentZone != null && InWorld() && (ready == null || ready()), 3000), "not landed in Spring Bay:\n" + GameHost.ScreenText());
	}

	/// <summary>The zone's NPC of that name, or null.</summary>
	public static NPCController Npc(string name)
	{
		foreach (NPCController npc in UnityEngine.Object.FindObjectsOfType<NPCController>())
		{
			if (npc.npcEntityName == name) return npc;
		}
		return null;
	}

	private static string FindProjectRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) return dir.FullName;
		}
		throw new DirectoryNotFoundException("Assets/Resources");
	}
}

/// <summary>
/// The player's hands in the world: the touch stick walks the avatar (PlayerController through
/// JoystickAndJoystickMobileController) and SyncMoveNotifier sends the move; a click on the
/// avatar goes through Mouse and RadialMenuManager to the player's radial menu; the exit
/// question's Stay.
/// </summary>
public class WorldHandsTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void TheLeftStickWalksThePlayerAndTheMoveIsSent()
	{
		Transform player = PlayerController.Instance.transform;
		Vector3 start = player.position;
		Vector3 forward = player.forward;

		WorldBoot.Type("stick left 0 1 2");

		Vector3 walked = player.position - start;
		Assert.True(Vector3.Dot(walked, forward) > 1f, "walked " + walked);
		// SyncMoveNotifier keeps the last position it sent to the sync server.
		Assert.True(SyncManager.Instance.loggedIn);
		FieldInfo sent = typeof(SyncMoveNotifier).GetField("mPreviousPosition", BindingFlags.Instance | BindingFlags.NonPublic);
		Vector3 last = (Vector3)sent.GetValue(player.GetComponent<SyncMoveNotifier>());
		Assert.True((last - start).magnitude > 1f, "last sent " + last);
		WorldBoot.RunUntil(() => player.GetComponent<Rigidbody>().velocity.magnitude < 0.1f, 300);
	}

	[Fact]
	public void AClickOnThePlayersAvatarOpensItsRadialMenuAndItsButtonsAct()
	{
		WorldBoot.Type("click-object Player_Base");
		WorldBoot.RunUntil(() => RadialMenuManager.Instance.activeMenu != null, 100);

		Assert.IsType<PlayerRadialMenu>(RadialMenuManager.Instance.activeMenu);
		Assert.Same(PlayerController.Instance.gameObject, RadialMenuManager.Instance.selectedObj);
		string screen = GameHost.ScreenText();
		foreach (string button in new[] { "[OpenProfile]", "[DressCharacter]", "[SwitchCharacter]", "[OpenEmotes]", "[DoNotDisturb]" }) Assert.Contains(button, screen);
		// Only the status to switch to shows.
		Assert.Equal(0f, ((UIButton)UIManager.Instance.root.FindWidget("Player_Radial").FindWidget("Online")).alpha);

		// Walking closes an open menu.
		WorldBoot.Type("stick left 0 1 1");
		Assert.Null(RadialMenuManager.Instance.activeMenu);
		WorldBoot.RunUntil(() => PlayerController.Instance.GetComponent<Rigidbody>().velocity.magnitude < 0.1f, 300);

		WorldBoot.Type("click-object Player_Base");
		Assert.True(WorldBoot.RunUntil(() => RadialMenuManager.Instance.activeMenu != null, 100));
		WorldBoot.Type("click Player_Radial/DressCharacter");
		Assert.Null(RadialMenuManager.Instance.activeMenu);
		Assert.Null(UIManager.Instance.root.FindWidget("Player_Radial"));
		// The dressing room it opened, closed as the user closes it (its dock outlives the logout
		// otherwise: USDressingArea.cs:9).
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("ClosetDone") != null, 600));
		WorldBoot.Type("click ClosetDone");
		Assert.True(WorldBoot.RunUntil(() => USDressingArea.dressingDock == null, 600));
	}

	// The application's exit: the game asked to close asks first (AWSUpdater.CloseApplication);
	// Stay closes the question and gives the HUD back.
	[Fact]
	public void StayOnTheExitQuestionClosesIt()
	{
		AWSUpdater.CloseApplication();
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Leave the game?"), 300));
		WorldBoot.Type("click Stay");
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget ExitMessage_Layout"));
		Assert.DoesNotContain("Leave the game?", GameHost.ScreenText());
		Assert.Contains("[ZoneBtn]", GameHost.ScreenText());
	}
}

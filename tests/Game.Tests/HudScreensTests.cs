using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The player in the yard, booted by the host from the shipped layouts against the stand-in
/// server (as HostBootTests does), logged out again at the end.
/// </summary>
public class HudWorld : IDisposable
{
	public readonly GameServer Server;

	/// <summary>The screen with the first announcement, and after Next.</summary>
	public readonly string Announcements, NextAnnouncement;

	public HudWorld()
	{
		Server = new GameServer(ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json")));
		Server.Start(0);
		PlayerLoop.Reset();
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "Assets", "Resources"))) root = Path.GetDirectoryName(root);
		GameHost.Boot(root);
		// The game reads ServerConfig.xml from the working directory: one naming this server's free ports.
		string config = Directory.CreateTempSubdirectory("hud").FullName;
		File.WriteAllText(Path.Combine(config, "ServerConfig.xml"), File.ReadAllText(Path.Combine(root, "Assets", "Resources", "ServerConfig.xml"))
			.Replace("8182", Server.Port.ToString()).Replace("8180", Server.StatusPort.ToString()));
		Directory.SetCurrentDirectory(config);
		RunUntil(() => GameSettings.initialCheckDone && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Username Text") != null, 600);
		GameHost.Click("Username Text");
		GameHost.TypeLine("player\tplayer");
		RunUntil(() => PlayerController.Instance != null && GameObject.Find("LoadingScreen") == null && !PlayerController.ignoreInput, 3000);
		// The announcements show after the landing; the player reads them and closes them.
		RunUntil(() => USLoginAnnouncementInterface.Instance != null && USLoginAnnouncementInterface.Instance.owner.visible, 600);
		Announcements = GameHost.ScreenText();
		GameHost.Click("Next");
		RunUntil(() => GameHost.ScreenText().Contains("Page 2 of 2"));
		NextAnnouncement = GameHost.ScreenText();
		Click("Red Button", () => USHUDInterface.IsVisible);
	}

	public void Dispose()
	{
		if (ClientManager.Instance != null && GameSettings.isLoggedIn)
		{
			ClientManager.Instance.Logout(false);
			for (int i = 0; i < 5; i++) GameHost.Step();
		}
		Mouse.Instance.clickingEnabled = true;
		PlayerLoop.Reset();
		Server.Stop();
	}

	public static bool RunUntil(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			GameHost.Step();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>Clicks the widget of that name and runs frames until done holds.</summary>
	public static bool Click(string name, Func<bool> done, int frames = 300)
	{
		Assert.True(GameHost.Click(name), "no widget " + name);
		return RunUntil(done, frames);
	}
}

/// <summary>
/// The HUD's screens, each opened from its HUD button as the player does, filled from the
/// stand-in server's data.
/// </summary>
public class HudScreensTests : IClassFixture<HudWorld>
{
	private readonly HudWorld mWorld;

	public HudScreensTests(HudWorld world)
	{
		mWorld = world;
	}

	[Fact]
	public void AChatLineComesBackOnTheLogAndAnEmptyOneSendsNothing()
	{
		GameHost.Click("Chat Input");
		GameHost.TypeLine("hello there");
		// The server echoes the line to the channel: the log and the bubble over the player show it.
		Assert.True(HudWorld.RunUntil(() => GameHost.ScreenText().Contains("Player: hello there")));
		Assert.Equal("hello there", ((UILabel)UIManager.Instance.root.FindWidget("Chat Text")).text);
		int lines = ChatManager.Instance.publicChat.chatLog.Count;

		GameHost.Click("Chat Input");
		GameHost.TypeLine(string.Empty);
		HudWorld.RunUntil(() => false, 60);
		Assert.Equal(lines, ChatManager.Instance.publicChat.chatLog.Count);
	}

	[Fact]
	public void EmotesPlayAnEmoteByName()
	{
		UIWidget btn = UIManager.Instance.root.FindWidget("EmotesBtn");
		Vector2 c = btn.region.rect.center * UIManager.Instance.resolutionScale;
		Console.WriteLine("DBG btn rect " + btn.region.rect + " vis " + btn.visible + " under " + UIManager.Instance.root.FindWidget(btn.region.rect.center)?.name + " eh " + btn.eventHandling + " dock " + btn.parent.region.rect + " state " + ((UIButton)btn).state);
		for (UIWidget w = btn; w != null; w = w.parent) Console.WriteLine("DBG up " + w.name + " " + w.region.rect + " vis=" + w.visible + " eh=" + w.eventHandling + " contains=" + w.region.Contains(btn.region.rect.center));
		HudWorld.Click("EmotesBtn", () => UIManager.Instance.root.FindWidget("Wave") != null);
		HudWorld.Click("Wave", () => GameHost.ScreenText().Contains("Hello!"));
	}
}

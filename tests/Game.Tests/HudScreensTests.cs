using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's frames run until a condition holds, and clicks that wait for what they show.
/// </summary>
public static class HudWorld
{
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
	public static void Click(string name, Func<bool> done, int frames = 300)
	{
		Assert.True(GameHost.Click(name), "no widget " + name);
		Assert.True(RunUntil(done, frames), "after click " + name + ", the screen:\n" + GameHost.ScreenText());
	}
}

/// <summary>
/// The HUD's screens, each opened from its HUD button as the player does, filled from the
/// stand-in server's data; each test closes what it opened.
/// </summary>
public class HudScreensTests : IClassFixture<WorldBoot>
{
	private readonly WorldBoot mWorld;

	public HudScreensTests(WorldBoot world)
	{
		mWorld = world;
	}

	private static bool Shows(string text)
	{
		return GameHost.ScreenText().Contains(text);
	}

	[Fact]
	public void TheAnnouncementsShowTheirTextsAndPageWithNext()
	{
		// After the landing, the first of the server's announcements (ordinal 1).
		Assert.Contains("Welcome to the yard\nYour home is ready: decorate it and invite your friends.\nPage 1 of 2", mWorld.Announcements);

		// The window again, as the zone loaders load it: Next shows the second, Red Button closes.
		DownloadManager.LoadAsset("UI/Layouts/LoginAnnouncement_Layout.txt", (path, node, param) => UIManager.Instance.SerializeFrom((TreeNode)node), typeof(TreeNode));
		Assert.True(HudWorld.RunUntil(() => Shows("Page 1 of 2")));
		HudWorld.Click("Next", () => Shows("Spring Bay is open\nVisit Spring Bay and meet the neighbours.\nPage 2 of 2"));
		HudWorld.Click("Red Button", () => !Shows("Spring Bay is open"));
	}

	[Fact]
	public void TheJournalShowsTheProfileAndTheServersFriendsAchievementsAndCollections()
	{
		HudWorld.Click("Journal", () => Shows("Biscuit"));
		// The pet's name, the player's world name, level and joined date; the HUD is hidden.
		Assert.True(Shows("Biscuit\nPlayer\n3\nMarch 1, 2026"), GameHost.ScreenText());
		Assert.False(USHUDInterface.IsVisible);

		HudWorld.Click("MyFriendsBtn", () => Shows("Bud"));
		HudWorld.Click("AchievementsBtn", () => Shows("Made your first friend.") && Shows("Walked all around your yard."));
		// Collections are the missions of their own hierarchy: the tier and its two collections.
		HudWorld.Click("CollectionsBTN", () => Shows("Garden Gnomes"));
		Assert.Contains("Bronze", GameHost.ScreenText());
		Assert.Contains("Shiny Pebbles", GameHost.ScreenText());
		Assert.DoesNotContain("Made your first friend.", GameHost.ScreenText());

		HudWorld.Click("Exit", () => USHUDInterface.IsVisible && Shows("[Journal]"));
		Assert.DoesNotContain("Biscuit", GameHost.ScreenText());
	}

	[Fact]
	public void TheFriendListListsTheFriendsWithTheirStatus()
	{
		HudWorld.Click("FriendList", () => Shows("Pip"));
		// Online friends come first, each with its status.
		Assert.Contains("Bud\nonline\nPip\n", GameHost.ScreenText());
		// The panel slides in (1.5 s), then the same button slides it out and hides it.
		HudWorld.RunUntil(() => false, 60);
		HudWorld.Click("FriendList", () => !UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout").visible, 600);
	}

	[Fact]
	public void AChatLineComesBackOnTheLogAndAnEmptyOneSendsNothing()
	{
		GameHost.Click("Chat Input");
		GameHost.TypeLine("hello there");
		// The server echoes the line to the channel: the log and the bubble over the player show it.
		Assert.True(HudWorld.RunUntil(() => Shows("Player: hello there")));
		Assert.Equal("hello there", ((UILabel)UIManager.Instance.root.FindWidget("Chat Text")).text);
		int lines = ChatManager.Instance.publicChat.chatLog.Count;

		GameHost.Click("Chat Input");
		GameHost.TypeLine(string.Empty);
		HudWorld.RunUntil(() => false, 60);
		Assert.Equal(lines, ChatManager.Instance.publicChat.chatLog.Count);
	}

	[Fact]
	public void TheMessageCentreListsTheCompletedAchievementAndCountsTheNotifications()
	{
		// The achievement the server gives as completed shows its toast, then a message centre entry.
		UITextArea count = (UITextArea)UIManager.Instance.root.FindWidget("NotificationNumber");
		Assert.True(HudWorld.RunUntil(() => count.text == "1", 900));
		UIWidget centre = UIManager.Instance.root.FindWidget("root uiwidget MessageCenter_Layout");
		HudWorld.Click("NotificationBtn", () => centre.visible);
		Assert.True(Shows("Achievement Unlocked!\nGood Friend\n[Red Button]"), GameHost.ScreenText());
		Assert.Equal("0", count.text);
		HudWorld.Click("Red Button", () => !centre.visible);
	}

	[Fact]
	public void EmotesPlayAnEmoteByName()
	{
		HudWorld.Click("EmotesBtn", () => UIManager.Instance.root.FindWidget("Wave") != null);
		HudWorld.Click("Wave", () => Shows("Hello!"));
		HudWorld.Click("Close Emotes", () => UIManager.Instance.root.FindWidget("Wave") == null);
	}

	[Fact]
	public void TheSettingsMuteTheMusicAndSaveIt()
	{
		OptionsLoader.Options.GameOptions before = OptionsLoader.Instance.options.AllGameOptions;
		HudWorld.Click("Settings", () => Shows("[Music Mute]"));
		HudWorld.Click("Music Mute", () => SoundManager.Instance.musicVolume == 0f);
		HudWorld.Click("Green Button", () => OptionsLoader.Instance.options.AllGameOptions.music == 0);
		HudWorld.Click("Close Settings", () => !Shows("[Music Mute]"));
		OptionsLoader.Instance.options.AllGameOptions = before;
		OptionsLoader.Instance.Save();
	}

	[Fact]
	public void TheOptionsAskAFreePlayerToJoinAndTheHelpGuidePages()
	{
		HudWorld.Click("Options", () => Shows("Become a member"));
		HudWorld.Click("Close Menu", () => !Shows("Become a member"));

		HudWorld.Click("Help", () => Shows("1/3"));
		HudWorld.Click("Next", () => Shows("2/3"));
		HudWorld.Click("Exit Button", () => !Shows("2/3"));
	}

	[Fact]
	public void AConfirmationAsksAndAnswersAndATimedWarningShowsForAWhile()
	{
		bool confirmed = false;
		ConfirmMessage question = (ConfirmMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Friends", "Remove Bud?");
		question.ConfigureConfirmButton(() => confirmed = true, "Yes");
		Assert.True(HudWorld.RunUntil(() => Shows("Friends\nRemove Bud?\n[Confirm]\nYes")), GameHost.ScreenText());
		HudWorld.Click("Confirm", () => confirmed && !Shows("Remove Bud?"));

		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, null, "Saved");
		Assert.True(HudWorld.RunUntil(() => Shows("Saved")));
		Assert.True(HudWorld.RunUntil(() => !Shows("Saved"), 300));
	}
}

/// <summary>
/// Logging out from the HUD ends at the login screen.
/// </summary>
public class HudLogoutTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void LogoutEndsAtTheLoginScreen()
	{
		// The player reads the achievement the login brought (its toast goes) and logs out.
		Assert.True(HudWorld.RunUntil(() => ((UILabel)UIManager.Instance.root.FindWidget("NotificationNumber")).text == "1" && UIManager.Instance.root.FindWidget("root uiwidget Achievement_Layout") == null, 900));
		HudWorld.Click("Logout", () => !GameSettings.isLoggedIn && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 900);
		Assert.Contains("[Play Now]", GameHost.ScreenText());
	}
}

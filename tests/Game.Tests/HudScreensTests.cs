using System;
using UnityEngine;
using Xunit;
using static HudClicks;

/// <summary>
/// The host's frames run until a condition holds, and clicks that wait for what they show.
/// </summary>
public static class HudClicks
{
	public static bool RunUntil(Func<bool> done, int frames = 1500)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			GameHost.Step();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>Whether the screen's text holds the text.</summary>
	public static bool Shows(string text)
	{
		return GameHost.ScreenText().Contains(text);
	}

	/// <summary>Clicks the widget of that name and runs frames until done holds.</summary>
	public static void Click(string name, Func<bool> done, int frames = 1500)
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


	[Fact]
	public void TheAnnouncementsShowTheirTextsAndPageWithNext()
	{
		// After the landing, the first of the server's announcements (ordinal 1).
		Assert.Contains("Welcome to the yard\nYour home is ready: decorate it and invite your friends.\nPage 1 of 2", mWorld.Announcements);

		// The window again, as the zone loaders load it: Next shows the second, Red Button closes.
		DownloadManager.LoadAsset("UI/Layouts/LoginAnnouncement_Layout.txt", (path, node, param) => UIManager.Instance.SerializeFrom((TreeNode)node), typeof(TreeNode));
		Assert.True(HudClicks.RunUntil(() => Shows("Page 1 of 2")));
		HudClicks.Click("Next", () => Shows("Spring Bay is open\nVisit Spring Bay and meet the neighbours.\nPage 2 of 2"));
		HudClicks.Click("Red Button", () => !Shows("Spring Bay is open"));
	}

	[Fact]
	public void TheJournalShowsTheProfileAndTheServersFriendsAchievementsAndCollections()
	{
		HudClicks.Click("Journal", () => Shows("Biscuit"));
		// The pet's name, the player's world name, level and joined date; the HUD is hidden.
		Assert.True(Shows("Biscuit\nPlayer\n3\nMarch 1, 2026"), GameHost.ScreenText());
		Assert.False(USHUDInterface.IsVisible);

		HudClicks.Click("MyFriendsBtn", () => Shows("Bud"));
		HudClicks.Click("AchievementsBtn", () => Shows("Made your first friend.") && Shows("Walked all around your yard."));
		// Collections are the missions of their own hierarchy: the tier and its two collections.
		HudClicks.Click("CollectionsBTN", () => Shows("Garden Gnomes"));
		Assert.Contains("Bronze", GameHost.ScreenText());
		Assert.Contains("Shiny Pebbles", GameHost.ScreenText());
		Assert.DoesNotContain("Made your first friend.", GameHost.ScreenText());

		HudClicks.Click("Exit", () => USHUDInterface.IsVisible && Shows("[Journal]"));
		Assert.DoesNotContain("Biscuit", GameHost.ScreenText());
	}

	[Fact]
	public void TheFriendListListsTheFriendsWithTheirStatus()
	{
		HudClicks.Click("FriendList", () => Shows("Pip"));
		// Online friends come first, each with its status.
		Assert.Contains("Bud\nonline\nPip\n", GameHost.ScreenText());
		// The panel slides in (1.5 s), then the same button slides it out and hides it.
		HudClicks.RunUntil(() => false, 60);
		HudClicks.Click("FriendList", () => !UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout").visible, 600);
	}

	[Fact]
	public void AChatLineComesBackOnTheLogAndAnEmptyOneSendsNothing()
	{
		GameHost.Click("Chat Input");
		GameHost.TypeLine("hello there");
		// The server echoes the line to the channel: the log and the bubble over the player show it.
		Assert.True(HudClicks.RunUntil(() => Shows("Player: hello there")));
		Assert.Equal("hello there", ((UILabel)UIManager.Instance.root.FindWidget("Chat Text")).text);
		int lines = ChatManager.Instance.publicChat.chatLog.Count;

		GameHost.Click("Chat Input");
		GameHost.TypeLine(string.Empty);
		HudClicks.RunUntil(() => false, 60);
		Assert.Equal(lines, ChatManager.Instance.publicChat.chatLog.Count);
	}

	[Fact]
	public void TheMessageCentreListsTheCompletedAchievementAndCountsTheNotifications()
	{
		// The achievement the server gives as completed shows its toast, then a message centre entry.
		UITextArea count = (UITextArea)UIManager.Instance.root.FindWidget("NotificationNumber");
		Assert.True(HudClicks.RunUntil(() => count.text == "1", 900));
		UIWidget centre = UIManager.Instance.root.FindWidget("root uiwidget MessageCenter_Layout");
		HudClicks.Click("NotificationBtn", () => centre.visible);
		Assert.True(Shows("Achievement Unlocked!\nGood Friend\n[Red Button]"), GameHost.ScreenText());
		Assert.Equal("0", count.text);
		HudClicks.Click("Red Button", () => !centre.visible);
	}

	[Fact]
	public void EmotesPlayAnEmoteByName()
	{
		HudClicks.Click("EmotesBtn", () => UIManager.Instance.root.FindWidget("Wave") != null);
		HudClicks.Click("Wave", () => Shows("Hello!"));
		HudClicks.Click("Close Emotes", () => UIManager.Instance.root.FindWidget("Wave") == null);
	}

	[Fact]
	public void TheSettingsMuteTheMusicSaveItAndSwitchThePlayerNames()
	{
		OptionsLoader.Options.GameOptions before = OptionsLoader.Instance.options.AllGameOptions;
		HudClicks.Click("Settings", () => Shows("[Music Mute]"));
		HudClicks.Click("Music Mute", () => SoundManager.Instance.musicVolume == 0f);
		HudClicks.Click("Green Button", () => OptionsLoader.Instance.options.AllGameOptions.music == 0);
		// A checkbox is a checked and an unchecked button: a click swaps them and the setting.
		HudClicks.Click("Check PlayerNames", () => !ResolutionManager.Instance.playerNames && Shows("[UnCheck PlayerNames]"));
		HudClicks.Click("UnCheck PlayerNames", () => ResolutionManager.Instance.playerNames && Shows("[Check PlayerNames]"));
		HudClicks.Click("Close Settings", () => !Shows("[Music Mute]"));
		OptionsLoader.Instance.options.AllGameOptions = before;
		OptionsLoader.Instance.Save();
	}

	[Fact]
	public void TheOptionsAskAFreePlayerToJoinAndTheHelpGuidePages()
	{
		HudClicks.Click("Options", () => Shows("Become a member"));
		HudClicks.Click("Close Menu", () => !Shows("Become a member"));

		HudClicks.Click("Help", () => Shows("1/3"));
		HudClicks.Click("Next", () => Shows("2/3"));
		HudClicks.Click("Exit Button", () => !Shows("2/3"));
	}

	[Fact]
	public void AConfirmationAsksAndAnswersAndATimedWarningShowsForAWhile()
	{
		bool confirmed = false;
		ConfirmMessage question = (ConfirmMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Friends", "Remove Bud?");
		question.ConfigureConfirmButton(() => confirmed = true, "Yes");
		Assert.True(HudClicks.RunUntil(() => Shows("Friends\nRemove Bud?\n[Confirm]\nYes")), GameHost.ScreenText());
		HudClicks.Click("Confirm", () => confirmed && !Shows("Remove Bud?"));

		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, null, "Saved");
		Assert.True(HudClicks.RunUntil(() => Shows("Saved")));
		Assert.True(HudClicks.RunUntil(() => !Shows("Saved"), 300));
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
		Assert.True(HudClicks.RunUntil(() => ((UILabel)UIManager.Instance.root.FindWidget("NotificationNumber")).text == "1" && UIManager.Instance.root.FindWidget("root uiwidget Achievement_Layout") == null, 900));
		// The logout asks first; staying closes the question.
		HudClicks.Click("Logout", () => Shows("Log out?"));
		HudClicks.Click("Logout No", () => !Shows("Log out?") && Shows("[Journal]"));
		// A moment later, as a person's hand, the logout again.
		HudClicks.RunUntil(() => false, 30);
		HudClicks.Click("Logout", () => Shows("Log out?"));
		HudClicks.Click("Logout Yes", () => !GameSettings.isLoggedIn && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 900);
		Assert.Contains("[Play Now]", GameHost.ScreenText());
	}
}

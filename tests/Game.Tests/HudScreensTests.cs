using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static HudClicks;

/// <summary>
/// Clicks that wait for what they show.
/// </summary>
public static class HudClicks
{
	/// <summary>Whether the screen's text holds the text.</summary>
	public static bool Shows(string text)
	{
		return GameHost.ScreenText().Contains(text);
	}

	/// <summary>Clicks the widget of that name and runs frames until done holds, and a few more, so that a next click is one of its own.</summary>
	public static void Click(string name, Func<bool> done, int frames = 1500)
	{
		Assert.True(GameHost.Click(name), "no widget " + name);
		Assert.True(WorldBoot.RunUntil(done, frames), "after click " + name + ", the screen:\n" + GameHost.ScreenText());
		WorldBoot.RunUntil(() => false, 5);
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
		Assert.True(WorldBoot.RunUntil(() => Shows("Page 1 of 2")));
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

		// The friends' cards, and the NPCs' with their relationship levels.
		HudClicks.Click("MyFriendsBtn", () => Shows("Bud") && Shows("Sandy\n2") && Shows("Mo\n1"));
		HudClicks.Click("AchievementsBtn", () => Shows("Made your first friend.") && Shows("Walked all around your yard."));
		// The score (bitmap-font glyphs, not in the print): the points earned of those the missions
		// award, both earned here (AchievementsNotificationManager, internal to the game, reached as
		// its tab reaches it).
		object achievements = typeof(ClientManager).Assembly.GetType("AchievementsNotificationManager").GetField("Instance").GetValue(null);
		object[] score = new object[2];
		achievements.GetType().GetMethod("GetCompletedAchievementsScore").Invoke(achievements, score);
		Assert.Equal(new object[] { 30, 30 }, score);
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
		// The friend manager names the server's friends, and no one else.
		GSFOID bud = new GSFOID(4, 1, 1, 2);
		Assert.Equal("Bud", FriendManager.Instance.GetFriendName(bud));
		Assert.True(FriendManager.Instance.IsOnLine(bud));
		Assert.Null(FriendManager.Instance.GetFriendName(new GSFOID(4, 1, 1, 9)));
		// The panel slides in (1.5 s), then the same button slides it out and hides it.
		WorldBoot.RunUntil(() => false, 60);
		HudClicks.Click("FriendList", () => !UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout").visible, 600);
	}

	[Fact]
	public void AChatLineComesBackOnTheLogAndAnEmptyOneSendsNothing()
	{
		UIWidget log = UIManager.Instance.root.FindWidget("ChatWindow");
		HudClicks.Click("ChatExpandBtn", () => log.visible);
		GameHost.Click("Chat Input");
		GameHost.TypeLine("hello there");
		// The server echoes the line to the channel: the log and the bubble over the player show it.
		Assert.True(WorldBoot.RunUntil(() => Shows("Player: hello there")));
		Assert.Equal("hello there", ((UILabel)UIManager.Instance.root.FindWidget("Chat Text")).text);
		int lines = ChatManager.Instance.publicChat.chatLog.Count;

		GameHost.Click("Chat Input");
		GameHost.TypeLine(string.Empty);
		WorldBoot.RunUntil(() => false, 60);
		Assert.Equal(lines, ChatManager.Instance.publicChat.chatLog.Count);
		HudClicks.Click("ChatExpandBtn", () => !log.visible && !Shows("Player: hello there"));
	}

	[Fact]
	public void TheMessageCentreListsTheCompletedAchievementAndCountsTheNotifications()
	{
		// The achievement the server gives as completed shows its toast, then a message centre entry.
		UITextArea count = (UITextArea)UIManager.Instance.root.FindWidget("NotificationNumber");
		Assert.True(WorldBoot.RunUntil(() => count.text == "1", 900));
		UIWidget centre = UIManager.Instance.root.FindWidget("root uiwidget MessageCenter_Layout");
		HudClicks.Click("NotificationBtn", () => centre.visible);
		Assert.True(Shows("Achievement Unlocked!\nGood Friend\n[Red Button]"), GameHost.ScreenText());
		Assert.Equal("0", count.text);
		HudClicks.Click("Red Button", () => !centre.visible);
	}

	[Fact]
	public void TheDockFoldsAwayAndBack()
	{
		UIWidget dock = UIManager.Instance.root.FindWidget("Dock");
		Rect home = dock.region.rect;
		HudClicks.Click("BtnMinDock", () => !dock.visible && !Shows("[PetFilterBtn]"));
		Assert.True(WindowManager.Instance.DockHidden);
		// It slides back to where it was.
		HudClicks.Click("BtnMinDock", () => dock.visible && dock.region.rect == home);
		Assert.Contains("[PetFilterBtn]", GameHost.ScreenText());
	}

	[Fact]
	public void ClosingAMissionsDetailsStartsItsTutorialWhoseArrowShows()
	{
		// Clean the Bay's tutorial points at the travel button, Mo's Garden's (in the yard) at the
		// decorate button.
		UIWidget details = UIManager.Instance.root.FindWidget("Mission Details");
		foreach (string[] mission in new[] { new[] { "Grid Item 1", "Pick up shells", "ZoneBtnDummy" }, new[] { "Grid Item 2", "Plant seeds", "DecorateFilterDummy" } })
		{
			HudClicks.Click("MissionsBtn", () => UIManager.Instance.root.FindWidget("Missions").visible);
			HudClicks.Click(mission[0], () => Shows(mission[1]) && details.GetScript<USFadeIn>() == null);
			Assert.False(USHUDInterface.IsVisible);
			HudClicks.Click("Red Button", () => USHUDInterface.IsVisible && !Shows(mission[1]));
			Assert.True(TutorialBase.arrow != null && TutorialBase.arrow.visible, mission[0]);
			Assert.Equal(mission[2], TutorialBase.arrow.parent.name);
			TutorialBase.CleanUp();
		}
	}

	[Fact]
	public void EmotesPlayAnEmoteByName()
	{
		HudClicks.Click("EmotesBtn", () => UIManager.Instance.root.FindWidget("Wave") != null);
		HudClicks.Click("Wave", () => Shows("Hello!"));
		HudClicks.Click("Close Emotes", () => UIManager.Instance.root.FindWidget("Wave") == null);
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
		Assert.True(WorldBoot.RunUntil(() => Shows("Friends\nRemove Bud?\n[Confirm]\nYes")), GameHost.ScreenText());
		HudClicks.Click("Confirm", () => confirmed && !Shows("Remove Bud?"));

		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, null, "Saved");
		Assert.True(WorldBoot.RunUntil(() => Shows("Saved")));
		Assert.True(WorldBoot.RunUntil(() => !Shows("Saved"), 300));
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
		Assert.True(WorldBoot.RunUntil(() => ((UILabel)UIManager.Instance.root.FindWidget("NotificationNumber")).text == "1" && UIManager.Instance.root.FindWidget("root uiwidget Achievement_Layout") == null, 900));
		// The logout asks first; staying closes the question.
		HudClicks.Click("Logout", () => Shows("Log out?"));
		HudClicks.Click("Logout No", () => !Shows("Log out?") && Shows("[Journal]"));
		// A moment later, as a person's hand, the logout again.
		WorldBoot.RunUntil(() => false, 30);
		HudClicks.Click("Logout", () => Shows("Log out?"));
		HudClicks.Click("Logout Yes", () => !GameSettings.isLoggedIn && UIManager.Instance != null && UIManager.Instance.root.FindWidget("Play Now") != null, 900);
		Assert.Contains("[Play Now]", GameHost.ScreenText());
	}
}

/// <summary>
/// The toast of the achievement the login completes opens the journal's achievements, where a
/// category opens its list.
/// </summary>
public class HudAchievementToastTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void TheToastOpensTheAchievementsWhereACategoryOpensItsList()
	{
		// It slides in, then stays for a while.
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("ToastPan") != null && UIManager.Instance.root.FindWidget("root uiwidget Achievement_Layout").GetScript<USTween>().tweener == null, 300));
		HudClicks.Click("ToastPan", () => Shows("[BtnCat]") && Shows("Made your first friend."));
		Assert.False(USHUDInterface.IsVisible);

		// The category rows lie one under another (the grid's size counts the rows just added).
		UIWidget grid = UIManager.Instance.root.FindWidget("AchievementCategoryGrid");
		Assert.True(grid.children.Count >= 2);
		for (int i = 0; i < grid.children.Count; i++)
		{
			Assert.Equal(i * grid.children[0].relativeRect.height, grid.children[i].relativeRect.y);
		}
		Assert.Equal(0f, ((UIGridDynamicLength)grid).rowOffsetPosition);

		// A category shows its achievements only.
		HudClicks.Click("BtnCat", () => Shows("Made your first friend.") != Shows("Walked all around your yard."));
		HudClicks.Click("Exit", () => USHUDInterface.IsVisible);
	}
}

/// <summary>
/// The friend finder: a search by world name, and Add Friend on the player found.
/// </summary>
public class HudFriendFinderTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void TheFriendFinderFindsKitByNameAndAddFriendSendsTheRequest()
	{
		// The list slides in (1.5 s).
		HudClicks.Click("FriendList", () => Shows("[Friend Finder Tab]"));
		WorldBoot.RunUntil(() => false, 60);
		HudClicks.Click("Friend Finder Tab", () => !Shows("Pip"));
		UIWidget found = UIManager.Instance.root.FindWidget("Status Panel");

		// An empty search sends nothing; a name no one has shows the code's not found.
		// A button takes one click in half a second: each search a moment later, as a person's hand.
		HudClicks.Click("Friend Finder/Send Chat", () => true);
		WorldBoot.RunUntil(() => false, 30);
		Assert.True(UIManager.Instance.root.FindWidget("FindYourFriendGraphic").visible);
		UIMultilineInput search = (UIMultilineInput)UIManager.Instance.root.FindWidget("Search Text").FindWidget("Text");
		GameHost.Click("Search Text/Text");
		WorldBoot.Type("Nobody");
		Assert.True(search.text == "Nobody");
		HudClicks.Click("Friend Finder/Send Chat", () => UIManager.Instance.root.FindWidget("NoPet Graphic").visible);
		Assert.False(found.visible);

		WorldBoot.RunUntil(() => false, 30);
		GameHost.Click("Search Text/Text");
		WorldBoot.Type("Kit");
		Assert.True(search.text == "Kit");
		HudClicks.Click("Friend Finder/Send Chat", () => found.visible && Shows("Kit\n3\n[Green Button]\nAdd Friend"));

		// The server's answer to the request brings the code's own entry in the message centre.
		UITextArea count = (UITextArea)UIManager.Instance.root.FindWidget("NotificationNumber");
		string before = count.text;
		HudClicks.Click("Green Button", () => count.text != before);
		Assert.DoesNotContain("[Green Button]", GameHost.ScreenText());
	}
}

/// <summary>
/// The journal's pet renamed, and a collection redeemed.
/// </summary>
public class HudJournalChangesTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void TheJournalRenamesThePetButNotToAnEmptyName()
	{
		HudClicks.Click("Journal", () => Shows("Biscuit"));
		HudClicks.Click("RenameAvatarBtn", () => Shows("[NameButton]"));
		UILabel name = (UILabel)UIManager.Instance.root.FindWidget("NameInput");
		GameHost.Click("NameInput");
		WorldBoot.Type("\b\b\b\b\b\b\b");
		Assert.True(name.text == string.Empty);
		HudClicks.Click("NameButton", () => Shows("LOC_WorldShop_InvalidZingName"));

		// A moment later, as a person's hand (a button takes one click in half a second).
		WorldBoot.RunUntil(() => false, 30);
		GameHost.Click("NameInput");
		WorldBoot.Type("Rex");
		Assert.True(name.text == "Rex");
		HudClicks.Click("NameButton", () => !Shows("[NameButton]") && Shows("Rex\nPlayer"));
		HudClicks.Click("Exit", () => USHUDInterface.IsVisible);

		// The server keeps the name: the next login's journal has it.
		WorldBoot.LogOutAndIn();
		HudClicks.Click("Journal", () => Shows("Rex\nPlayer"));
		HudClicks.Click("Exit", () => USHUDInterface.IsVisible);
	}

	[Fact]
	public void ACollectionShowsItsTwoItemsAndRedeemsTheCompleteOne()
	{
		// The names come with the collections' texts, which load after the login
		// (CollectionsManager.OnCollectionJsonLoaded); the tab lists what it holds when it opens.
		Assert.True(WorldBoot.RunUntil(() => CollectionsManager.Instance.FindCollectionByName("Garden Gnomes") != null && CollectionsManager.Instance.FindCollectionByName("Shiny Pebbles") != null));
		HudClicks.Click("Journal", () => Shows("Player"));
		HudClicks.Click("CollectionsBTN", () => Shows("Garden Gnomes\n2/2\n[RedeemButton1]"));
		// Garden Gnomes is complete; Shiny Pebbles was redeemed before.
		Assert.Contains("Shiny Pebbles\n2/2\n", GameHost.ScreenText());
		Assert.DoesNotContain("[RedeemButton2]", GameHost.ScreenText());

		HudClicks.Click("CollectionPanel1", () => Shows("Complete this collection to win a Gnome Statue!"));
		Assert.Contains("Garden Gnomes\ncollected\ncollected\n", GameHost.ScreenText());
		HudClicks.Click("CollectionItem2", () => Shows("Behind the garden shed."));

		// The server completes it with its gift: redeemed, and no second redeem. The gift, the Gnome
		// Statue, is in the dock, which shows the yard's items then: the bench, the planter and it.
		HudClicks.Click("RedeemBtn", () => Shows("Redeemed") && !Shows("[RedeemBtn]"));
		Assert.True(CollectionsManager.Instance.collections[new GSFOID(4, 15, 0, 311)].redeemed);
		Func<bool> statue = () => UIManager.Instance.root.FindWidget("Grid Item2")?.GetScript<USInventoryItem>().item.name == "Gnome Statue";
		Assert.True(WorldBoot.RunUntil(statue));
		HudClicks.Click("BackBtn", () => Shows("Shiny Pebbles") && !Shows("[RedeemButton1]"));
		HudClicks.Click("Exit", () => USHUDInterface.IsVisible);

		// The server keeps it redeemed: after the next login it offers no redeem.
		WorldBoot.LogOutAndIn();
		Assert.True(WorldBoot.RunUntil(() => CollectionsManager.Instance.FindCollectionByName("Garden Gnomes") != null));
		HudClicks.Click("Journal", () => Shows("Player"));
		HudClicks.Click("CollectionsBTN", () => Shows("Garden Gnomes\n2/2\n"));
		Assert.DoesNotContain("[RedeemButton", GameHost.ScreenText());
		HudClicks.Click("CollectionPanel1", () => Shows("Garden Gnomes\ncollected\ncollected\n") && Shows("Redeemed"));
		Assert.DoesNotContain("[RedeemBtn]", GameHost.ScreenText());
		HudClicks.Click("Exit", () => USHUDInterface.IsVisible);
		// And the statue: the dock's yard items still hold it.
		HudClicks.Click("YardFilterBtn", statue);
	}

	[Fact]
	public void ACollectionIsRedeemedOneAtATimeAndOnlyACompleteOneThePlayerHas()
	{
		GSFOID pebbles = new GSFOID(4, 15, 0, 312);
		Assert.True(WorldBoot.RunUntil(() => CollectionsManager.Instance.collections.ContainsKey(pebbles)));
		bool answered = false, refused = false;
		GSFQuestAwardElement gift = null;
		CollectionsManager.Instance.CompleteCollection(pebbles, award => { gift = award; answered = true; });
		// A second redeem while the first waits for the server gets nothing, at once.
		CollectionsManager.Instance.CompleteCollection(pebbles, award => refused = award == null);
		Assert.True(refused);
		// Shiny Pebbles was redeemed before: the server gives nothing again.
		Assert.True(WorldBoot.RunUntil(() => answered, 300));
		Assert.Null(gift);
		Assert.True(CollectionsManager.Instance.collections[pebbles].redeemed);

		// So does a collection the player does not have.
		refused = false;
		CollectionsManager.Instance.CompleteCollection(new GSFOID(4, 15, 0, 399), award => refused = award == null);
		Assert.True(refused);
	}
}

/// <summary>
/// The rules the HUD's screens rest on, each through its own manager on the engine stand-in, with
/// the stand-in server answering: the chat's channels, a silence from the moderation's actions
/// and the journal's play time. Each test starts and ends on an empty
/// world.
/// </summary>
public class HudServicesTests : IDisposable
{
	public HudServicesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// Chat: the channel types come from the server once and start the chat's listener.
	[Fact]
	public void ChatChannelTypesComeFromTheServerOnceAndStartTheChatListener()
	{
		GameTestSupport.Connect();
		List<GSFChatChannelType> types = GameTestSupport.Await<List<GSFChatChannelType>>("ChatChannelEvent", () => ChatManager.Instance.GetChatChannelTypes());
		Assert.Contains(types, t => t.v == GSFChatChannelType.GSFValue.LOCAL && t.oid == new GSFOID(4, 40, 0, 1));
		Assert.Contains(types, t => t.v == GSFChatChannelType.GSFValue.PRIVATE);

		// Asked again, the cached list is handed out at once, with no call to the server
		List<GSFChatChannelType> again = null;
		CallbackDelegate<List<GSFChatChannelType>> listener = value => again = value;
		NotificationService<List<GSFChatChannelType>>.AddListener("ChatChannelEvent", listener);
		ChatManager.Instance.GetChatChannelTypes();
		NotificationService<List<GSFChatChannelType>>.RemoveListener("ChatChannelEvent", listener);
		Assert.Same(types, again);
	}

	// Moderation: a silence from the server's action list mutes the chat until it expires.
	[Fact]
	public void SilenceFromTheServersActionListMutesChatUntilItExpires()
	{
		GameTestSupport.Connect();
		new GameObject("_Config").AddComponent<MessageDialogManager>();
		GSFOID silence = new GSFOID(4, 91, 0, 3);
		CrispManager.Instance.GetCrispActions();
		Assert.True(GameTestSupport.RunUntil(() => CrispManager.Instance.GetActionById(silence) != null));
		Assert.Equal(3, CrispManager.Instance.GetActionById(silence).code);

		DateTime now = DateTime.UtcNow;
		GSFCrispDataTO data = new GSFCrispDataTO();
		data.crispActionID = silence;
		data.crispExpiryDate = now.AddHours(1);
		try
		{
			CrispManager.Instance.HandleCrispAction(data, now);
			Assert.False(ChatManager.Instance.enabled);
			data.crispConfirmed = true;
			CrispManager.Instance.HandleCrispAction(data, now.AddHours(2));
			Assert.True(ChatManager.Instance.enabled);
		}
		finally
		{
			ChatManager.Instance.enabled = true;
		}
	}

	// The journal: its profile goes to the one who asks for it, again at the same level, with the
	// level's range the server gave.
	[Fact]
	public void TheJournalsProfileGoesToEachOneWhoAsksAtTheSameLevelToo()
	{
		GameTestSupport.Connect();
		GSFPlayer before = ClientManager.Instance.player;
		GSFPlayer player = new GSFPlayer();
		player.playerName = "Player";
		player.activePlayerAvatar = new GSFPlayerAvatar();
		player.activePlayerAvatar.oid = new GSFOID(4, 11, 0, 1);
		player.activePlayerAvatar.name = "Biscuit";
		ClientManager.Instance.player = player;
		// JournalProfileServices and its answer's type are internal to the game, reached as the
		// profile tab reaches them.
		System.Reflection.Assembly game = typeof(ClientManager).Assembly;
		object services = game.GetType("JournalProfileServices").GetField("Instance").GetValue(null);
		Type answer = game.GetType("IJournalServices+JournalProfileSvcResponse");
		List<object> first = new List<object>(), second = new List<object>();
		System.Reflection.MethodInfo add = typeof(List<object>).GetMethod("Add");
		Func<object, int> nextLevelPts = profile => (int)profile.GetType().GetField("nextLevelPts").GetValue(profile);
		try
		{
			services.GetType().GetMethod("Initialize").Invoke(services, null);
			services.GetType().GetMethod("GetProfileInfo").Invoke(services, new object[] { Delegate.CreateDelegate(answer, first, add) });
			Assert.True(GameTestSupport.RunUntil(() => first.Exists(profile => nextLevelPts(profile) == 400)));
			int told = first.Count;

			// Asked again at the same level: the new caller gets the profile, the first one nothing.
			services.GetType().GetMethod("GetProfileInfo").Invoke(services, new object[] { Delegate.CreateDelegate(answer, second, add) });
			object profile = Assert.Single(second);
			Assert.Equal("Biscuit", profile.GetType().GetField("zingName").GetValue(profile));
			Assert.Equal(400, nextLevelPts(profile));
			Assert.Equal(told, first.Count);
		}
		finally
		{
			ClientManager.Instance.player = before;
		}
	}

	// The message centre: a notification's widget shows the notification's text when it shows.
	[Fact]
	public void AMessageCentreNotificationsWidgetShowsItsTextWhenItShows()
	{
		Notification request = new Notification(new GSFOID(4, 1, 1, 2));
		request.notificationType = NotificationTypes.FriendRequestPending;
		request.notificationText = "Bud wants to be your friend.";
		LinkedListNode<MessageCenterNotification> entry = MessageCenterManager.Instance.notifications.AddLast(new MessageCenterNotification(request));
		try
		{
			UIWidget widget = new UIWidget();
			UITextArea name = widget.AddWidget<UITextArea>("notif_name");
			widget.AddScript<USMessageCenterNotification>();
			widget.visible = false;
			widget.visible = true;
			Assert.Equal("Bud wants to be your friend.", name.text);
		}
		finally
		{
			MessageCenterManager.Instance.notifications.Remove(entry);
		}
	}

	// The journal: its play time counts each heartbeat after the first for the active avatar.
	[Fact]
	public void JournalPlayTimeCountsEachHeartbeatAfterTheFirstForTheActiveAvatar()
	{
		GameTestSupport.Connect();
		GSFPlayer before = ClientManager.Instance.player;
		float frame = PlayerLoop.FrameDelta;
		bool beating = HeartBeat.Instance.active;
		GSFPlayer player = new GSFPlayer();
		player.activePlayerAvatar = new GSFPlayerAvatar();
		player.activePlayerAvatar.oid = new GSFOID(4, 11, 0, 1);
		ClientManager.Instance.player = player;
		JournalCurrentSessionTimeManager playTime = new JournalCurrentSessionTimeManager();
		int beats = 0;
		CallbackDelegate<GSFHeartbeatSvc.GSFResponse> count = response => beats++;
		HeartBeat.Instance.Subscribe(count);
		PlayerLoop.FrameDelta = GameConfig.Instance.heartbeatFrequency / 4f;	// a beat every few frames
		HeartBeat.Instance.active = true;
		try
		{
			// The heartbeat goes out as AWSUpdater sends it each frame; the server answers it
			Assert.True(GameTestSupport.RunUntil(() => { HeartBeat.Instance.Update(); return beats >= 3; }));
			Assert.Equal(TimeSpan.FromSeconds((beats - 1) * (int)GameConfig.Instance.heartbeatFrequency), playTime.GetAvatarSessionPlayingTime(player.activePlayerAvatar.oid));
			Assert.Equal(TimeSpan.Zero, playTime.GetAvatarSessionPlayingTime(new GSFOID(4, 11, 0, 2)));
		}
		finally
		{
			HeartBeat.Instance.active = beating;
			HeartBeat.Instance.UnSubscribe(count);
			playTime.CleanUp();
			PlayerLoop.FrameDelta = frame;
			ClientManager.Instance.player = before;
		}
	}

	// The top-left buttons: a click moves the journal, friend list and relationship buttons the
	// same way, all to their first spots (the first click after they sprang out on hover).
	[Fact]
	public void TopLeftButtonsClickMovesTheJournalFriendAndRelationshipButtonsTheSameWay()
	{
		UIWidget bar = new UIWidget();
		UIWidget journal = bar.AddWidget<UIWidget>("Journal");
		UIWidget friends = bar.AddWidget<UIWidget>("FriendList");
		UIWidget relations = bar.AddWidget<UIWidget>("NPC Relationships");
		UIScript buttons = bar.AddWidget<UIWidget>("Toggle").AddScript("USTopLeftButtons");
		for (int i = 0; i < 40; i++) PlayerLoop.Frame();

		buttons.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
		for (int i = 0; i < 40; i++) PlayerLoop.Frame();
		Assert.Equal(new Vector2(20f, 20f), journal.position);
		Assert.Equal(new Vector2(0f, 20f), friends.position);
		Assert.Equal(new Vector2(40f, 20f), relations.position);
	}
}

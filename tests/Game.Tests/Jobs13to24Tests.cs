using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each of jobs 13 to 24 of JOBS.md, through the game's own entry classes on the
/// engine stand-in, with the stand-in server answering where a job calls a service.
/// </summary>
public class Jobs13to24Tests : IDisposable
{
	public Jobs13to24Tests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	/// <summary>A scene's UI: the _Config object whose Config feeds mouse and keys to UIManager, with the given layout.</summary>
	private static UIManager LoadUI(string layout)
	{
		GameObject config = new GameObject("_Config");
		config.AddComponent<Config>();
		UIManager ui = config.AddComponent<UIManager>();
		ui.SerializeFrom(TreeNode.FromBytes(Encoding.UTF8.GetBytes("UI\n{\n" + layout + "}\n")));
		Frames(2);
		return ui;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Frame();
	}

	private const string FormLayout =
		"Layout\n{\n" +
		"\tUIWidget = root\n\t{\n" +
		"\t\tLeft = 0, 0\n\t\tRight = 1, 0\n\t\tTop = 0, 0\n\t\tBottom = 1, 0\n\t\tReceives Events = Children Only\n" +
		"\t\tUIInput = Name\n\t\t{\n\t\t\tLeft = 0, 10\n\t\t\tRight = 0, 200\n\t\t\tTop = 0, 10\n\t\t\tBottom = 0, 40\n\t\t\tReceives Events = All\n\t\t\tCharacter Limit = 5\n" +
		"\t\t\tScript = USTabBehaviour\n\t\t\t{\n\t\t\t\tNextWidget = Town\n\t\t\t}\n\t\t}\n" +
		"\t\tUIInput = Town\n\t\t{\n\t\t\tLeft = 0, 10\n\t\t\tRight = 0, 200\n\t\t\tTop = 0, 50\n\t\t\tBottom = 0, 80\n\t\t\tReceives Events = All\n\t\t}\n" +
		"\t\tUIButton = Go\n\t\t{\n\t\t\tLeft = 0, 10\n\t\t\tRight = 0, 100\n\t\t\tTop = 0, 90\n\t\t\tBottom = 0, 120\n\t\t\tReceives Events = All\n\t\t}\n" +
		"\t}\n}\n";

	// Job 14: UI framework (XML layouts & widgets)
	[Fact]
	public void LayoutTextBuildsWidgetsWhoseInputTakesKeysAndWhoseButtonReachesItsListener()
	{
		UIManager ui = LoadUI(FormLayout);
		UIInput name = (UIInput)ui.root.FindWidget("Name");
		UIInput town = (UIInput)ui.root.FindWidget("Town");
		Assert.NotNull(name.GetScript<USTabBehaviour>());

		ui.GiveFocusTo(name);
		// Each typed key takes its frames (a key repeated in a word waits a frame), as a person's would
		Input.FeedText("Blossom");
		Frames(10);
		Input.PressKey(KeyCode.Tab);
		Frames(3);
		Input.FeedText("Glen");
		Frames(10);
		Assert.Equal("Bloss", name.text);
		Assert.Equal("Glen", town.text);

		UIWidget clicked = null;
		ui.SetOnMouseClick("Go", (w, key, pos) => clicked = w);
		Assert.True(GameHost.Click("Go"));
		Frames(2);
		Assert.Same(ui.root.FindWidget("Go"), clicked);
	}

	/// <summary>Runs frames until the named notification comes, then stops listening; returns what it carried.</summary>
	private static T Await<T>(string name, Action call)
	{
		T got = default(T);
		bool came = false;
		CallbackDelegate<T> listener = value => { got = value; came = true; };
		NotificationService<T>.AddListener(name, listener);
		try
		{
			call();
			Assert.True(GameTestSupport.RunUntil(() => came), name + " never came");
		}
		finally
		{
			NotificationService<T>.RemoveListener(name, listener);
		}
		return got;
	}

	private const string HudLayout =
		"Layout\n{\n" +
		"\tUIWidget = root uiwidget HUD_Layout\n\t{\n" +
		"\t\tUIWidget = TopLeftButtons\n\t\t{\n\t\t\tUIWidget = Money\n\t\t\t{\n\t\t\t\tLeft = 0, 20\n\t\t\t\tTop = 0, 5\n\t\t\t}\n\t\t}\n" +
		"\t}\n" +
		"\tUIWidget = root uiwidget JobFrame_Layout\n\t{\n" +
		"\t\tVisible = false\n" +
		"\t\tUITextArea = TaskTitleText\n\t\t{\n\t\t\tText = \"Old task\"\n\t\t}\n" +
		"\t}\n}\n";

	// Job 13: HUD
	[Fact]
	public void TaskStateShowsTheJobFrameAndShiftsTheTopLeftButtonsUntilMainReturns()
	{
		UIManager ui = LoadUI(HudLayout);
		UIWidget money = ui.root.FindWidget("Money");
		UIWidget jobFrame = ui.root.FindWidget("root uiwidget JobFrame_Layout");
		Vector2 start = money.position;
		List<GUIStateManager.State> changes = new List<GUIStateManager.State>();
		GUIStateManager.OnStatusChange watch = (from, to) => changes.Add(to);
		GUIStateManager.Instance.StatusChanged += watch;
		try
		{
			GUIStateManager.Instance.currentState = GUIStateManager.State.Task;
			Assert.True(jobFrame.visible);
			Assert.Equal(start + new Vector2(75, 0), money.position);
			Assert.Equal(string.Empty, ((UITextArea)ui.root.FindWidget("TaskTitleText")).text);

			GUIStateManager.Instance.currentState = GUIStateManager.State.TaskBubble;	// not a state it knows: stays
			Assert.Equal(GUIStateManager.State.Task, GUIStateManager.Instance.currentState);
		}
		finally
		{
			GUIStateManager.Instance.currentState = GUIStateManager.State.Main;
			GUIStateManager.Instance.StatusChanged -= watch;
		}
		Assert.False(jobFrame.visible);
		Assert.Equal(start, money.position);
		Assert.Equal(new[] { GUIStateManager.State.Task, GUIStateManager.State.Main }, changes);
	}

	// Job 16: Chat
	[Fact]
	public void ChatChannelTypesComeFromTheServerOnceAndStartTheChatListener()
	{
		GameTestSupport.Connect();
		List<GSFChatChannelType> types = Await<List<GSFChatChannelType>>("ChatChannelEvent", () => ChatManager.Instance.GetChatChannelTypes());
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

	// Job 17: Moderation & abuse reports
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

	// Job 18: Friends & friend finder
	[Fact]
	public void FriendListFromTheServerNamesTheFriendUntilHeIsTakenOff()
	{
		GameTestSupport.Connect();
		GSFOID bud = new GSFOID(4, 1, 1, 2);
		List<GSFPlayerFriend> friends = Await<List<GSFPlayerFriend>>("FriendListUpdateEvent", () => FriendManager.Instance.GetActiveFriendList(true));
		Assert.Equal(2, friends.Count);
		Assert.Equal("Bud", FriendManager.Instance.GetFriendName(bud));
		Assert.True(FriendManager.Instance.IsOnLine(bud));

		FriendManager.Instance.UpdatePlayerList(bud);
		Assert.Null(FriendManager.Instance.GetFriendName(bud));
		Assert.Null(FriendManager.Instance.GetFriendName(new GSFOID(4, 1, 1, 9)));
		// The list it keeps goes, as a logout's does (ClientManager.cs:986).
		FriendManager.Instance.CleanUp();
	}

	// Job 24: Dress-up, avatar & outfits
	[Fact]
	public void OutfitsComeFromTheServerAndEquippingTellsEachItemAtOnce()
	{
		GameTestSupport.Connect();
		GSFOID avatar = new GSFOID(4, 11, 0, 1);
		List<GSFPlayerAvatarOutfit> outfits = Await<List<GSFPlayerAvatarOutfit>>("OutfitsEvent", () => OutfitsManager.Instance.GetOutfits(avatar, new GSFOID(4, 1, 1, 1), true));
		GSFPlayerAvatarOutfit outfit = Assert.Single(outfits);
		Assert.Equal(avatar, outfit.playerAvatarId);
		Assert.Equal((short)1, outfit.outfitNo);

		GSFOID hat = new GSFOID(4, 7, 0, 5), scarf = new GSFOID(4, 7, 0, 6);
		List<string> equipped = new List<string>();
		CallbackDelegate<bool> onHat = on => equipped.Add("hat " + on), onScarf = on => equipped.Add("scarf " + on);
		NotificationService<bool>.AddListener("Equip" + hat, onHat);
		NotificationService<bool>.AddListener("Equip" + scarf, onScarf);
		try
		{
			Await<GSFAddOutfitItemsSvc.GSFResponse>("AddOutfitItemsEvent", () => OutfitsManager.Instance.AddOutfitItems(outfit.oid, new List<GSFOID> { hat, scarf }, new List<GSFOID> { new GSFOID(4, 30, 0, 1), new GSFOID(4, 30, 0, 2) }));
			Await<GSFRemoveOutfitItemsSvc.GSFResponse>("RemoveOutfitItemsEvent", () => OutfitsManager.Instance.RemoveOutfitItems(outfit.oid, new List<GSFOID> { scarf }));
		}
		finally
		{
			NotificationService<bool>.RemoveListener("Equip" + hat, onHat);
			NotificationService<bool>.RemoveListener("Equip" + scarf, onScarf);
		}
		Assert.Equal(new[] { "hat True", "scarf True", "scarf False" }, equipped);
	}

	/// <summary>Runs call on a session to a stand-in server of its own that gives these extra answers (message type name, JSON).</summary>
	private static void WithServerAnswering(Dictionary<string, string> answers, Action call)
	{
		ServerData data = ServerData.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "data.json"));
		foreach (KeyValuePair<string, string> answer in answers) data.responses[answer.Key] = System.Text.Json.JsonDocument.Parse(answer.Value).RootElement;
		GameServer server = new GameServer(data);
		data.syncPort = 0;
		data.statusPort = 0;
		server.Start(0);
		ClientManager.Instance.CloseSession();
		ClientManager.Instance.CreateSession("127.0.0.1", server.Port, true);
		try
		{
			call();
		}
		finally
		{
			ClientManager.Instance.CloseSession();
			server.Stop();
		}
	}

	private static string Item(string playerItem, int ordinal, string item, string category)
	{
		return "{ \"oid\": \"" + playerItem + "\", \"ordinal\": " + ordinal + ", \"item\": { \"oid\": \"" + item + "\", \"itemCategories\": [ { \"oid\": \"" + category + "\" } ], " +
			"\"assetMap\": { \"Images\": [ { \"groupName\": \"Inventory Icon\", \"resName\": \"" + item + ".png\" } ] } } }";
	}

	// Job 22: Inventory & items
	[Fact]
	public void InventoryFromTheServerStacksLikeItemsAndFiltersByCategory()
	{
		Dictionary<string, string> answers = new Dictionary<string, string>();
		answers["GET_CMS_ITEMCATEGORIES"] = "{ \"itemCategories\": [ { \"oid\": \"4,20,0,1\", \"name\": \"Decoration\" }, { \"oid\": \"4,20,0,2\", \"name\": \"Clothing\" } ] }";
		answers["GET_INVENTORY_OBJECTS"] = "{ \"playerItems\": [ " + Item("4,50,0,1", 1, "4,7,0,10", "4,20,0,1") + ", " + Item("4,50,0,2", 2, "4,7,0,10", "4,20,0,1") + ", " +
			Item("4,50,0,3", 3, "4,7,0,11", "4,20,0,1") + ", " + Item("4,50,0,4", 4, "4,7,0,12", "4,20,0,2") + " ] }";
		WithServerAnswering(answers, () =>
		{
			Await<List<GSFItemCategory>>("ItemCategoryEvent", () => InventoryManager.Instance.GetItemCategories(true));
			List<List<ItemBase>> shown = null;
			Assert.True(InventoryManager.Instance.GetInventory(stacks => shown = stacks, ItemFilterType.Decoration, true));
			Assert.True(GameTestSupport.RunUntil(() => shown != null));

			Assert.Equal(2, shown.Count);
			List<ItemBase> lamps = shown.Find(stack => stack[0].playerItem.item.oid == new GSFOID(4, 7, 0, 10));
			Assert.Equal(2, lamps.Count);
			Assert.True(InventoryManager.Instance.IsInventoryLoaded());
			Assert.NotNull(InventoryManager.Instance.GetItemById(new GSFOID(4, 50, 0, 4)));	// the shirt is owned, only not shown here
			Assert.Equal(ItemCategory.Clothing, InventoryManager.GetItemType(new GSFOID(4, 20, 0, 2)));
		});
		// What a logout clears (ClientManager.cs:978): a later login loads its own categories and items.
		InventoryManager.Instance.CleanUp();
	}

	/// <summary>A new temporary folder holding one text file (path under it, text); Directory.Delete it when done.</summary>
	private static string TempFiles(string path, string text)
	{
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jobs13to24-" + Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(dir, path)));
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, path), text);
		return dir;
	}

	/// <summary>Runs frames, with the downloads' agents, until done holds; files load in the
	/// background, so each frame waits a little.</summary>
	private static bool FramesUntil(Func<bool> done, int frames = 200)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(1);
		}
		return done();
	}

	// Job 23: Consumables & abilities
	[Fact]
	public void AbilitySnackReadsItsPropertiesAndSpeedsUpThePlayer()
	{
		string dir = TempFiles("rocket.txt", "Property = \"RunSpeed:2.5\"\nProperty = \"JumpConstant:1\"\nProperty = \"Colour:red\"\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		try
		{
			GameObject player = new GameObject("Player");
			player.AddComponent<Rigidbody>();
			PlayerController controller = player.AddComponent<PlayerController>();
			float runSpeed = controller.runSpeed, jump = controller.jumpForceConstant;

			GSFAsset text = new GSFAsset();
			text.cdnId = "rocket.txt";
			GSFPlayerItem snack = new GSFPlayerItem();
			snack.item = new GSFItem();
			snack.item.assetMap = new Dictionary<string, List<GSFAsset>> { { "Text", new List<GSFAsset> { text } } };
			ConsumableItemsManager.Instance.ApplyAbilityToPlayer(snack);

			Assert.True(FramesUntil(() => ConsumableItemsManager.Instance.activePlayerState != null));
			Assert.Equal(2.5f, ConsumableItemsManager.Instance.activePlayerState.runSpeed);
			Assert.Null(ConsumableItemsManager.Instance.activePlayerState.playerMass);
			Assert.Equal(runSpeed + 2.5f, controller.runSpeed);
			Assert.Equal(jump + 1f, controller.jumpForceConstant);
		}
		finally
		{
			GameSettings.assetDeliveryURL = deliveryURL;
			ConsumableItemsManager.Instance.CleanUp();
			System.IO.Directory.Delete(dir, true);
		}
	}

	// Job 21: Collections
	[Fact]
	public void CollectionsFromThePlayersMissionsTakeTheirTitleAndRedeemOnce()
	{
		string dir = TempFiles("shells.txt", "Mission_Title = \"Sea Shells\"\nmission_description = \"Find them all\"\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		Dictionary<string, string> answers = new Dictionary<string, string>();
		answers["GET_PLAYER_MISSIONS"] = "{ \"playerMissions\": [ " +
			"{ \"oid\": \"4,71,0,1\", \"questStateName\": \"COMPLETED\", \"quest\": { \"oid\": \"4,70,0,1\", \"assetMap\": { \"Treenode\": [ { \"cdnId\": \"shells.txt\" } ] } } }, " +
			"{ \"oid\": \"4,71,0,2\", \"questStateName\": \"CLOSED\", \"quest\": { \"oid\": \"4,70,0,2\", \"assetMap\": {} } } ] }";
		GSFOID shells = new GSFOID(4, 70, 0, 1);
		try
		{
			WithServerAnswering(answers, () =>
			{
				CollectionsManager.Instance.Start();
				Assert.True(GameTestSupport.RunUntil(() => CollectionsManager.Instance.collections.ContainsKey(shells) && CollectionsManager.Instance.collections[shells].jsonLoaded));
				CollectionsManager.Collection collection = CollectionsManager.Instance.collections[shells];
				Assert.Equal("Find them all", collection.description);
				Assert.Equal(shells, CollectionsManager.Instance.FindCollectionByName("Sea Shells"));
				Assert.True(collection.completed);
				Assert.True(CollectionsManager.Instance.collections[new GSFOID(4, 70, 0, 2)].redeemed);

				bool redeemed = false, unknown = false;
				CollectionsManager.Instance.CompleteCollection(shells, award => redeemed = true);
				CollectionsManager.Instance.CompleteCollection(shells, award => unknown = award == null);	// one redemption at a time
				Assert.True(unknown);
				Assert.True(GameTestSupport.RunUntil(() => redeemed));
				Assert.True(collection.redeemed);
				Assert.False(collection.completed);
			});
		}
		finally
		{
			CollectionsManager.Instance.Stop();
			GameSettings.assetDeliveryURL = deliveryURL;
			System.IO.Directory.Delete(dir, true);
		}
	}

	private static string Mission(string playerQuest, string state, string quest, string subcategory, int points, string json)
	{
		string award = "{ \"properties\": { \"GameEventableTemplates\": \"APoints\", \"Count\": \"" + points + "\" } }";
		string rule = "{ \"components\": [ \"Activity\", \"Achievement\", \"Explorer\", \"" + subcategory + "\" ], \"childrenGroup\": { \"Maps\": [ { \"childrenGroup\": { \"AwardSets\": [ { \"childrenGroup\": { \"Awards\": [ " + award + " ] } } ] } } ] } }";
		string assets = json == null ? "{}" : "{ \"Treenode\": [ { \"cdnId\": \"" + json + "\" } ] }";
		return "{ \"oid\": \"" + playerQuest + "\", \"questStateName\": \"" + state + "\", \"completedDate\": \"2026-01-02T00:00:00Z\", \"quest\": { \"oid\": \"" + quest + "\", \"assetMap\": " + assets + ", \"ruleProperty\": " + rule + " } }";
	}

	private static object Achievements()
	{
		return typeof(ClientManager).Assembly.GetType("AchievementsNotificationManager").GetField("Instance").GetValue(null);
	}

	private static object Call(object target, string method, object[] args = null)
	{
		return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(target, args);
	}

	private static object Member(object target, string name)
	{
		System.Reflection.PropertyInfo property = target.GetType().GetProperty(name);
		return property != null ? property.GetValue(target) : target.GetType().GetField(name).GetValue(target);
	}

	// Job 20: Achievements
	[Fact]
	public void AchievementsFromThePlayersMissionsCountTheEarnedPointsOfTheClosedOnes()
	{
		string dir = TempFiles("explorer.txt", "mission_title = \"Explorer\"\nAward_Text = \"Well\\\\ndone\"\n");
		string deliveryURL = GameSettings.assetDeliveryURL;
		GameSettings.assetDeliveryURL = "file://" + dir + "/";
		Dictionary<string, string> answers = new Dictionary<string, string>();
		answers["GET_PLAYER_MISSIONS"] = "{ \"playerMissions\": [ " + Mission("4,71,0,5", "CLOSED", "4,70,0,5", "Zones", 10, "explorer.txt") + ", " +
			Mission("4,71,0,6", "STARTED", "4,70,0,6", "Shops", 20, null) + " ] }";
		GSFOID explorer = new GSFOID(4, 70, 0, 5);
		try
		{
			WithServerAnswering(answers, () =>
			{
				// The manager is internal to the game: reached through reflection, as its journal tab reaches it
				Call(Achievements(), "Start");
				System.Collections.IDictionary achievements = (System.Collections.IDictionary)Member(Achievements(), "achievements");
				Assert.True(GameTestSupport.RunUntil(() => achievements.Contains(explorer) && (string)Member(achievements[explorer], "titleText") == "Explorer"));
				object earned = achievements[explorer];
				Assert.True((bool)Member(earned, "completed"));
				Assert.Equal("Explorer", Member(earned, "categoryName"));
				Assert.Equal("Well\ndone", Member(earned, "awardText"));
				Assert.Equal(new DateTime(2026, 1, 2), ((DateTime)Member(earned, "mDateEarned")).ToUniversalTime().Date);
				Assert.False((bool)Member(achievements[new GSFOID(4, 70, 0, 6)], "completed"));

				object[] score = new object[2];
				Call(Achievements(), "GetCompletedAchievementsScore", score);
				Assert.Equal(10, score[0]);
				Assert.Equal(30, score[1]);
			});
		}
		finally
		{
			Call(Achievements(), "Stop");
			GameSettings.assetDeliveryURL = deliveryURL;
			System.IO.Directory.Delete(dir, true);
		}
	}

	// Job 19: Journal (profile, pets, friends, NPC cards)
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

	// Job 15: Radial menus & click interaction
	[Fact]
	public void ClickOnAClickableObjectOpensItsRadialMenuFromTheObjectLayout()
	{
		string dir = TempFiles("UI/Layouts/RadialMenu_Object_Layout.txt", "UI\n{\nLayout\n{\n\tUIWidget = Object_Radial\n\t{\n\t\tScript = WorldObjectRadialMenu\n\t\tUIButton = AddToInventory\n\t}\n}\n}\n");
		string testPath = DownloadManager.testPath;
		DownloadManager.testPath = dir;
		try
		{
			UIManager ui = LoadUI("Layout\n{\n\tUIWidget = root\n}\n");
			new GameObject("RadialMenuManager").AddComponent<RadialMenuManager>();
			GameObject lamp = new GameObject("Lamp OID=4,7,0,10");
			Properties properties = lamp.AddComponent<Properties>();
			properties.clickable = true;
			properties.RadialType = RadialMenuManager.RadialType.WorldObject;
			properties.gsfOid = new GSFOID(4, 7, 0, 10);

			RadialMenuManager.Instance.selectedObj = lamp;
			RadialMenuManager.Instance.TriggerMouseClick(true);
			Frames(1);
			RadialMenuManager.Instance.TriggerMouseClick(false);
			Assert.True(FramesUntil(() => RadialMenuManager.Instance.activeMenu != null));

			RadialMenu menu = RadialMenuManager.Instance.activeMenu;
			Assert.IsType<WorldObjectRadialMenu>(menu);
			Assert.Equal("Object_Radial", menu.owner.name);
			Assert.Equal(new GSFOID(4, 7, 0, 10), menu.playerId);
			Assert.Same(lamp, RadialMenuManager.Instance.selectedObj);

			menu.Close();
			Frames(2);
			Assert.Null(RadialMenuManager.Instance.selectedObj);
			Assert.Null(ui.root.FindWidget("Object_Radial"));
		}
		finally
		{
			DownloadManager.testPath = testPath;
			System.IO.Directory.Delete(dir, true);
		}
	}
}

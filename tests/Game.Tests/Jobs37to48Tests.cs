using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

public class Jobs37to48Tests
{
	public Jobs37to48Tests()
	{
		PlayerLoop.Reset();
	}

	// Job 37: Maze editor & maze play
	[Fact]
	public void SavingAMazeInTheLoadQueueEndsWithTheSavedPieces()
	{
		GameTestSupport.Connect();
		GSFPlayerMaze maze = new GSFPlayerMaze();
		maze.oid = new GSFOID(4, 40, 0, 3);
		maze.name = "maze.interior.home";
		maze.mazePieces = new List<GSFPlayerMazePiece>();
		for (int i = 0; i < 2; i++)
		{
			GSFPlayerMazePiece piece = new GSFPlayerMazePiece();
			piece.objectId = new GSFOID(4, 41, 0, 10 + i);
			piece.ordinal = (short)i;
			maze.mazePieces.Add(piece);
		}
		List<GSFPlayerMazePiece> saved = null;
		bool finished = false;
		CallbackDelegate<List<GSFPlayerMazePiece>> onSaved = delegate(List<GSFPlayerMazePiece> pieces) { saved = pieces; };
		NotificationService<List<GSFPlayerMazePiece>>.AddListener("SaveMazeItemEvent", onSaved);
		// The load queue steps on the updater's frame events.
		new GameObject("_Config").AddComponent<AWSUpdater>();
		LoadQueue queue = new LoadQueue("Jobs37to48.SaveMaze");
		queue.mCallback = delegate(LoadQueue q, bool cancelled, object param) { finished = !cancelled; };
		queue.AddLoadCommand(new SaveMazeCommand(maze, null, null), true);

		Assert.True(GameTestSupport.RunUntil(() => finished));
		NotificationService<List<GSFPlayerMazePiece>>.RemoveListener("SaveMazeItemEvent", onSaved);
		Assert.Equal(new GSFOID(4, 41, 0, 11), saved[1].objectId);
	}

	// Job 38: Buildings & building minigames
	[Fact]
	public void BuildingLoaderPutsTheStageModelInItsContainer()
	{
		BuildingManager.Instance.Reset();
		BuildingManager.Building building = new BuildingManager.Building();
		GSFAsset stage = new GSFAsset();
		stage.resName = "hut_stage1.unity3d";
		building.completionAssets[0] = stage;
		building.buildingContainer = new GameObject("Building_7");
		bool loaded = false;
		CallbackDelegate<bool> onLoaded = delegate(bool done) { loaded = done; };
		NotificationService<bool>.AddListener("BuildingsLoaded", onLoaded);
		GameObject model = new GameObject("HutModel");
		building.buildingContainer.AddComponent<BuildingLoader>().LoadBuilding(building, "hut_stage1.unity3d", model);

		Assert.True(GameTestSupport.RunUntil(() => loaded, 20));
		NotificationService<bool>.RemoveListener("BuildingsLoaded", onLoaded);
		// A copy of the model, renamed after its container, sits under it; the loader is gone.
		Assert.NotSame(model, building.buildingModel);
		Assert.Equal("Sub_Building_7", building.buildingModel.name);
		Assert.Same(building.buildingContainer.transform, building.buildingModel.transform.parent);
		Assert.Null(building.buildingContainer.GetComponent<BuildingLoader>());
	}

	// Job 39: Gifting & dynamic surprises
	[Fact]
	public void ReceivedGiftsSplitIntoSystemAndPlayerPiles()
	{
		GameTestSupport.Connect();
		List<GSFPlayerGift> playerGifts = null;
		CallbackDelegate<List<GSFPlayerGift>> onGifts = delegate(List<GSFPlayerGift> gifts) { playerGifts = gifts; };
		NotificationService<List<GSFPlayerGift>>.AddListener("GetPlayerReceivedGiftsEvent", onGifts);
		GiftingSvcManager.Instance.GetPlayerReceivedGifts(GSFPlayerGiftAction.UNOPENED, null);

		Assert.True(GameTestSupport.RunUntil(() => playerGifts != null));
		NotificationService<List<GSFPlayerGift>>.RemoveListener("GetPlayerReceivedGiftsEvent", onGifts);
		// The gift an NPC gave goes to the system pile; the one a player gave to the player pile.
		Assert.Equal(new GSFOID(4, 64, 0, 1), playerGifts[0].oid);
		Assert.Equal(1, GiftingSvcManager.Instance.numPlayerReceivedGifts);
		Assert.Equal(1, GiftingSvcManager.Instance.numSystemReceivedGifts);
	}

	// Job 40: Trading
	[Fact]
	public void TradingFetchesAndCachesThePartnersItemInTheTradeQuest()
	{
		GameTestSupport.Connect();
		ClientLFGManager lfg = new ClientLFGManager();
		GSFQuest quest = null;
		// The trading post's quest, then a player quest of it for the two traders.
		lfg.GetLFGContext(null, "Location.Trading.TradingPost", delegate(GSFQuest q, GSFOID id) { quest = q; });
		Assert.True(GameTestSupport.RunUntil(() => quest != null));
		Assert.Equal(new GSFOID(4, 53, 0, 9), lfg.playerQuestId);

		TradingServicesManager trading = new TradingServicesManager();
		trading.Initialize(lfg);
		GSFSynchronizableObject fetched = null;
		GSFOID item = new GSFOID(4, 55, 0, 300);
		trading.GetItem(item, delegate(GSFSynchronizableObject o, object data) { fetched = o; }, null);
		Assert.True(GameTestSupport.RunUntil(() => fetched != null));
		Assert.Equal(item, fetched.instanceID);
		Assert.Same(fetched, trading.GetCachedItem(item));
		Assert.Null(trading.GetCachedItem(new GSFOID(4, 55, 0, 301)));
	}

	// Job 41: Voting
	[Fact]
	public void VotingItemShowsTheTotalsAndClosesAfterAVote()
	{
		GameTestSupport.Connect();
		GSFPlayerMaze previous = MazeManager.Instance.playerMaze;
		GSFPlayerMaze maze = new GSFPlayerMaze();
		maze.oid = new GSFOID(4, 40, 0, 3);
		maze.homeTheme = new GSFHomeTheme();
		maze.homeTheme.oid = new GSFOID(4, 42, 0, 1);
		MazeManager.Instance.playerMaze = maze;
		try
		{
			GameObject yardItem = new GameObject("VotingYardItem");
			GameObject icon = new GameObject("votingIcon");
			icon.transform.parent = yardItem.transform;
			GameObject counterObject = new GameObject("Counter");
			counterObject.transform.parent = yardItem.transform;
			CounterUpdater counter = counterObject.AddComponent<CounterUpdater>();
			VotingItem voting = yardItem.AddComponent<VotingItem>();

			Assert.True(GameTestSupport.RunUntil(() => counter.publicCount == 7));
			Assert.True(icon.activeSelf);
			voting.StartScript();
			Assert.True(GameTestSupport.RunUntil(() => counter.publicCount == 8));
			Assert.False(icon.activeSelf);
			UnityEngine.Object.Destroy(yardItem);
			PlayerLoop.Frame();
		}
		finally
		{
			MazeManager.Instance.playerMaze = previous;
		}
	}

	// Job 42: Notifications & message center
	[Fact]
	public void GlobalAnnouncementsAreKeptInTheirOrder()
	{
		GameTestSupport.Connect();
		new GameObject("_Config").AddComponent<AWSUpdater>();
		bool finished = false;
		LoadQueue queue = new LoadQueue("Jobs37to48.Announcements");
		queue.mCallback = delegate(LoadQueue q, bool cancelled, object param) { finished = !cancelled; };
		queue.AddLoadCommand(new LoadGlobalAnnouncementsCommand(), true);

		Assert.True(GameTestSupport.RunUntil(() => finished));
		List<LoginAnnouncement> shown = LoginAnnouncementManager.Instance.globalAnnouncements;
		Assert.Equal(2, shown.Count);
		Assert.Equal(new GSFOID(4, 120, 0, 1), shown[0].oid);
		Assert.Equal(2, shown[1].ordinal);
	}

	// Job 43: Reward sequences & award pop-ups
	[Fact]
	public void RewardScriptPicksTheCaseOfTheLastGameAndRunsItsSteps()
	{
		RewardSequenceManager rewards = RewardSequenceManager.Instance;
		string lastGame = rewards.lastMiniGameType;
		rewards.lastMiniGameType = "BarMatchGame";
		rewards.rewardVariables = new Dictionary<string, string>();
		// The empty case is the fallback, used only when no case names the game.
		RewardQueueableBase script = new RewardQueueableBase(TreeNode.FromBytes(Encoding.UTF8.GetBytes(
			"Script = Jobs37to48Reward\n{\nSetVariable = pick\n{\nCase = BarMatchGame\n{\nResult = win\n}\nCase = \n{\nResult = other\n}\n}\n" +
			"SetVariable = done\n{\nLastInQueue = true\n}\n}\n")));
		Assert.Equal(2, script.mListObjects.Count);
		Assert.Equal("win", rewards.rewardVariables["Result"]);

		bool? finished = null;
		CallbackDelegate<bool> onFinished = delegate(bool done) { finished = done; };
		NotificationService<bool>.AddListener("Jobs37to48Reward", onFinished);
		new GameObject("_Config").AddComponent<AWSUpdater>();
		new LoadQueue("Jobs37to48.Reward").AddLoadCommand(script);
		Assert.True(GameTestSupport.RunUntil(() => finished != null, 20));
		NotificationService<bool>.RemoveListener("Jobs37to48Reward", onFinished);
		rewards.rewardVariables = new Dictionary<string, string>();
		rewards.lastMiniGameType = lastGame;
	}

	// Job 44: Nix creatures
	[Fact]
	public void NixSpawnsAtAFreePointWithTheConfiguredTimes()
	{
		NixManager nix = NixManager.Instance;
		nix.SetParameters(TreeNode.FromBytes(Encoding.UTF8.GetBytes(
			"MinTimeBetweenSpawns = 0\nMaxTimeBetweenSpawns = 0\nMinActiveTime = 4\nMaxActiveTime = 4\nMaxActiveNix = 1\n" +
			"GameNixProbability = 0.25\nGameSettings\n{\nJobs37to48Game\n{\nNixProbability = 0.5\n}\n}\n")));
		GameObject points = new GameObject("NixSpawnpoints");
		GameObject tree = new GameObject("tree");
		tree.transform.parent = points.transform;
		for (int i = 0; i < 2; i++)
		{
			new GameObject("point").transform.parent = tree.transform;
		}
		nix.SetSpawnPoints(points);
		nix.AddNix(new GameObject("NixPrefab"));
		nix.bSoundAdded = true;
		new GameObject("_Config").AddComponent<AWSUpdater>();
		nix.Start();
		try
		{
			Assert.True(GameTestSupport.RunUntil(() => UnityEngine.Object.FindObjectOfType<NixController>() != null, 10));
			NixController spawned = UnityEngine.Object.FindObjectOfType<NixController>();
			Assert.Equal("tree", spawned.type);
			Assert.Equal(4f, spawned.duration);
		}
		finally
		{
			nix.Stop();
		}
		// A game listed in the settings has its own chance; any other game the global one.
		float probability, delay, chance;
		nix.GetGameNixParameters("Jobs37to48Game", out probability, out delay, out chance);
		Assert.Equal(0.5f, probability);
		nix.GetGameNixParameters("PuzzleGame", out probability, out delay, out chance);
		Assert.Equal(0.25f, probability);
		nix.SetParameters(TreeNode.FromBytes(Encoding.UTF8.GetBytes("MinActiveTime = 0\nMaxActiveTime = 0\nMaxActiveNix = -1\nGameNixProbability = 1\n")));
	}

	// Job 45: Mini-game framework
	[Fact]
	public void MiniGameStartsOnTheServerAndEndsOnce()
	{
		GameTestSupport.Connect();
		MiniGameServiceManager games = MiniGameServiceManager.Instance;
		bool unknownRefused = false;
		games.StartGame("no such game", delegate(GSFGame g, GSFOID history) { unknownRefused = g == null && history == null; }, null);
		Assert.True(unknownRefused);

		GSFGame started = null;
		List<bool?> ends = new List<bool?>();
		games.StartGame(new GSFOID(4, 30, 0, 5), delegate(GSFGame g, GSFOID history) { started = g; }, ends.Add);
		Assert.True(GameTestSupport.RunUntil(() => started != null));
		Assert.Equal(new GSFOID(4, 30, 0, 5), games.currentGameId);

		games.EndGame(true, 10, new List<GSFGameStage>());
		Assert.True(GameTestSupport.RunUntil(() => ends.Count > 0));
		Assert.Null(games.currentGameId);
		// A game that has ended is not ended again.
		games.EndGame(true, 10, new List<GSFGameStage>());
		GameTestSupport.RunUntil(() => false, 10);
		Assert.Equal(new List<bool?> { true }, ends);
	}

	// Job 46: Microgame framework
	[Fact]
	public void MicroGameStarterReportsWinLoseAndAbortOnceEach()
	{
		List<IMicrogameResult> results = new List<IMicrogameResult>();
		MicroGameStarter<BarMatchGame> won = new MicroGameStarter<BarMatchGame>();
		won.Start(results.Add);
		Assert.NotNull(GameObject.Find("microGame").GetComponent<BarMatchGame>());
		NotificationService<string>.Notify("WinBarMatchGame", null, NotificationMode.DONT_REQUIRE_LISTENER);
		// The abort a closing game sends after its outcome is not reported a second time.
		NotificationService<string>.Notify("AbortMG", null, NotificationMode.DONT_REQUIRE_LISTENER);

		MicroGameStarter<BarMatchGame> lost = new MicroGameStarter<BarMatchGame>();
		lost.Start(results.Add);
		NotificationService<string>.Notify("LoseBarMatchGame", null, NotificationMode.DONT_REQUIRE_LISTENER);

		MicroGameStarter<BarMatchGame> aborted = new MicroGameStarter<BarMatchGame>();
		aborted.Start(results.Add);
		NotificationService<string>.Notify("AbortMG", null, NotificationMode.DONT_REQUIRE_LISTENER);

		Assert.Equal(3, results.Count);
		Assert.True(results[0].HasWon && !results[0].WasAborted);
		Assert.False(results[1].HasWon || results[1].WasAborted);
		Assert.True(results[2].WasAborted);
	}

	// Job 47: Microgame: Bar match (timing)
	[Fact]
	public void BarMatchMarksAHitInTheZoneAndLosesOnAMiss()
	{
		// A still marker centred at x 110 on a bar from 100 to 500.
		MicroGameStarter<BarMatchGame> hitGame = StartBarMatch(0f, null);
		Press();
		RunFrames(40);
		UIWidget point = UIManager.Instance.root.FindWidget("Try 10-5");
		Assert.True(point.FindWidget("Check Mark").visible);
		Assert.False(UIManager.Instance.root.FindWidget("Try 10-6").visible);
		UnityEngine.Object.Destroy(GameObject.Find("microGame"));
		hitGame.End();
		UIManager.Instance.root.FindWidget("root uiwidget MicroTiming_Layout").DestroySelf();
		RunFrames(1);

		// The zone at the far end: the press misses and, with no errors allowed, the game is lost.
		List<IMicrogameResult> results = new List<IMicrogameResult>();
		StartBarMatch(1f, results.Add);
		Press();
		Assert.True(GameTestSupport.RunUntil(() => results.Count > 0, 120));
		Assert.False(results[0].HasWon);
	}

	// Job 48: Microgame: Connect the dots
	[Fact]
	public void ConnectTheDotsRevealsSegmentsInOrderAndWinsOnTheFinishedPicture()
	{
		NeedUI();
		List<IMicrogameResult> results = new List<IMicrogameResult>();
		ConnectTheDotsGameConfiguration config = new ConnectTheDotsGameConfiguration();
		config.configImage = "star";
		config.imageClosed = false;
		MicroGameStarter<ConnectTheDotsGame> starter = new MicroGameStarter<ConnectTheDotsGame>();
		starter.Initialize(config);
		starter.Start(results.Add);
		ConnectTheDotsGame game = GameObject.Find("microGame").GetComponent<ConnectTheDotsGame>();
		string canvas = Widget("UISubPicture", "FinishedCanvas", 0, 50) + Widget("UITextArea", "NodeCaptionTemplate", 0, 5);
		for (int i = 0; i < 3; i++)
		{
			canvas += Widget("UISubPicture", "Dot" + i, 20 * i, 20 * i + 5) + Widget("UISubPicture", "Segment" + i, 0, 50);
		}
		game.ImageLayoutLoaded("CTD_star_Layout.txt", Layout("CTD_star_Layout", "UIWidget = DrawingCanvas\n{\n" + canvas + "}\n"), null);
		game.LayoutLoaded("MicroConnectTheDots_Layout.txt", Layout("ConnectTheDotsContainer", Widget("UISubPicture", "CTD_Container", 0, 100)), null);
		UIWidget container = UIManager.Instance.root.FindWidget("CTD_Container");
		foreach (UIWidget segment in container.children)
		{
			segment.visible = false;
		}

		Click(container, "Dot0");
		Click(container, "Dot2");
		Assert.True(container.FindWidget("Segment0").visible);
		Assert.False(container.FindWidget("Segment2").visible);
		// A wrong dot's number turns red.
		Color caption = ((UITextArea)container.FindWidget("Dot2_NodeCaption")).textColor;
		Assert.True(caption.r >= 1f && caption.g == 0f);
		Click(container, "Dot1");
		Click(container, "Dot2");
		Assert.True(container.FindWidget("Segment2").visible);
		Assert.True(container.FindWidget("FinishedCanvas").visible);
		Click(container, "FinishedCanvas");
		Assert.True(results.Count == 1 && results[0].HasWon);
	}

	private static void Click(UIWidget container, string name)
	{
		UIWidget widget = container.FindWidget(name);
		widget.GetScript<USEventListener>().onMouseButton(widget, KeyCode.Mouse0, Vector2.zero, false);
	}

	private static TreeNode Layout(string root, string children)
	{
		string text = "UI\n{\nLayout\n{\nUIWidget = root uiwidget " + root + "\n{\n" + children + "}\n}\n}\n";
		return TreeNode.FromBytes(Encoding.UTF8.GetBytes(text));
	}

	private static void NeedUI()
	{
		if (UIManager.Instance == null)
		{
			new GameObject("UI").AddComponent<UIManager>();
		}
	}

	private static MicroGameStarter<BarMatchGame> StartBarMatch(float position, CallbackDelegate<IMicrogameResult> finished)
	{
		NeedUI();
		BarMatchGameConfiguration config = new BarMatchGameConfiguration();
		config.velocity = 0f;
		config.positionPercentage = position;
		config.sizeDynamic = false;
		MicroGameStarter<BarMatchGame> starter = new MicroGameStarter<BarMatchGame>();
		starter.Initialize(config);
		starter.Start(finished ?? delegate(IMicrogameResult r) { });
		BarMatchGame game = GameObject.Find("microGame").GetComponent<BarMatchGame>();
		game.LayoutLoaded("MicroTiming001_Layout.txt", BarMatchLayout(), null);
		RunFrames(2);
		return starter;
	}

	private static void Press()
	{
		UIWidget button = UIManager.Instance.root.FindWidget("Red Button");
		button.GetScript<USEvent>().OnMouseDownEvent(button);
	}

	private static TreeNode BarMatchLayout()
	{
		StringBuilder text = new StringBuilder();
		text.Append("UI\n{\nLayout\n{\nUIWidget = root uiwidget MicroTiming_Layout\n{\n");
		text.Append(Widget("UISubPicture", "Bar", 100, 500));
		text.Append(Widget("UISubPicture", "Marker", 100, 120));
		text.Append(Widget("UISubPicture", "HotSpotLeft", 0, 10));
		text.Append(Widget("UISubPicture", "HotSpot", 10, 20));
		text.Append(Widget("UISubPicture", "HotSpotRight", 20, 30));
		text.Append(Widget("UIButton", "Red Button", 520, 560));
		text.Append("UIWidget = Tries10\n{\n");
		for (int i = 1; i <= 10; i++)
		{
			text.Append("UIWidget = Try 10-" + i + "\n{\n");
			foreach (string part in new string[] { "Check Mark", "X Mark", "Glowing", "Blank" })
			{
				text.Append(Widget("UISubPicture", part, 0, 10));
			}
			text.Append("}\n");
		}
		text.Append("}\n}\n}\n}\n");
		return TreeNode.FromBytes(Encoding.UTF8.GetBytes(text.ToString()));
	}

	private static string Widget(string type, string name, int left, int right)
	{
		return type + " = " + name + "\n{\nLeft = 0, " + left + "\nRight = 0, " + right + "\nTop = 0, 100\nBottom = 0, 130\n}\n";
	}

	private static void RunFrames(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.Frame();
		}
	}
}

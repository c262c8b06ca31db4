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

	// Job 43: Reward sequences & award pop-ups
	[Fact]
	public void RewardScriptSetsTheCaseOfTheLastGameOrElseTheEmptyCase()
	{
		RewardSequenceManager rewards = RewardSequenceManager.Instance;
		string lastGame = rewards.lastMiniGameType;
		string script = "Script = Jobs37to48Reward\n{\nSetVariable = pick\n{\nCase = BarMatchGame\n{\nResult = win\n}\nCase = \n{\nResult = other\n}\n}\n}\n";
		try
		{
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = "BarMatchGame";
			new RewardQueueableBase(TreeNode.FromBytes(Encoding.UTF8.GetBytes(script)));
			Assert.Equal("win", rewards.rewardVariables["Result"]);

			// The empty case is the fallback, used only when no case names the game.
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = "MemoGame";
			new RewardQueueableBase(TreeNode.FromBytes(Encoding.UTF8.GetBytes(script)));
			Assert.Equal("other", rewards.rewardVariables["Result"]);
		}
		finally
		{
			rewards.rewardVariables = new Dictionary<string, string>();
			rewards.lastMiniGameType = lastGame;
		}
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
}

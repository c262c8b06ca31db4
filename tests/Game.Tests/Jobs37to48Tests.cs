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
}

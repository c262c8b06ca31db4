/*
 * Acts as a singleton client for the mini-game server calls: it lists games, for all or for one
 * zone, starts one and ends it. Each list reply refills a name-keyed cache. Each entry is added
 * only after that game's text asset loads, and the "MiniGameDataComplete" notification announces
 * it. A started game's id is held until its end is sent, and other code reads it to see whether a
 * game is running. Each kind of call keeps only one stored callback, so a new call replaces the
 * one waiting on an earlier request.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameServiceManager : BaseCommunicationManager
{
	private static MiniGameServiceManager mInstance = new MiniGameServiceManager();
	public static MiniGameServiceManager Instance { get { return mInstance; } }

	/// <summary>
	/// Set by a successful start reply and cleared once an end is sent or answered; null means no
	/// game is running.
	/// </summary>
	private GSFOID mCurrentGameId;
	public GSFOID currentGameId { get { return mCurrentGameId; } }

	public class GameData
	{
		public GSFGame game;
		public string name;
		public string description;
		public string loadingText;
		public string taskLoadingText;
		public string taskStartText;
	}

	/// <summary>
	/// Keys are lower-cased names read from each game's text asset, so lookups by name ignore case.
	/// </summary>
	private Dictionary<string, GameData> mGamesList = new Dictionary<string, GameData>();
	public Dictionary<string, GameData> gamesList { get { return mGamesList; } }

	public delegate void GetGamesCallback(List<GSFGame> games);
	private GetGamesCallback mGetGamesCallback;
	private GetGamesCallback mGetZoneGamesCallback;

	public delegate void StartGameCallback(GSFGame game, GSFOID playerGameHistoryOID);
	private StartGameCallback mStartGameCallback;

	public delegate void EndGameCallback(bool? isCompleted);
	private EndGameCallback mEndGameCallback;

	// Public Commands
	public void GetGames(GetGamesCallback getGamesCallback)
	{
		mGetGamesCallback = getGamesCallback;

		UserServiceCall(GSFUserMessageTypes.GET_GAMES,
				new GSFGetGamesSvc.GSFRequest(),
				GetGamesResponseHandler,
				GetGamesErrorHandler);
	}

	public void GetZoneGames(GSFOID zoneId, GetGamesCallback getZoneGamesCallback)
	{
		// Zone lists ask for the daily limit unless the caller uses the other overload.
		GetZoneGames(zoneId, true, getZoneGamesCallback);
	}

	public void GetZoneGames(GSFOID zoneId, bool dailyLimit, GetGamesCallback getZoneGamesCallback)
	{
		mGetZoneGamesCallback = getZoneGamesCallback;

		UserServiceCall(GSFUserMessageTypes.GET_PLAYER_GAMES_BY_ZONE,
				new GSFGetZoneGamesSvc.GSFRequest(zoneId, dailyLimit),
				GetZoneGamesResponseHandler,
				GetZoneGamesErrorHandler);
	}

	public void StartGame(string name, StartGameCallback startGameCallback, EndGameCallback endGameCallback)
	{
		GameData data = null;

		mStartGameCallback = startGameCallback;
		mEndGameCallback = endGameCallback;

		// The name is lower-cased to match the cache keys. An unknown name sends no request and
		// calls the start callback at once with nulls, as a failed start does.
		if(mGamesList.TryGetValue(name.ToLower(), out data))
		{
			UserServiceCall(GSFUserMessageTypes.START_GAME,
					new GSFStartGameSvc.GSFRequest(data.game.oid),
					StartGameResponseHandler,
					StartGameErrorHandler);
		}
		else if(mStartGameCallback != null)
		{
			mStartGameCallback(null, null);
		}
	}

	public void StartGame(GSFOID gameId, StartGameCallback startGameCallback, EndGameCallback endGameCallback)
	{
		mStartGameCallback = startGameCallback;
		mEndGameCallback = endGameCallback;


		UserServiceCall(GSFUserMessageTypes.START_GAME,
				new GSFStartGameSvc.GSFRequest(gameId),
				StartGameResponseHandler,
				StartGameErrorHandler);
	}

	public void EndGame(bool isComplete, short score, List<GSFGameStage> gameStages)
	{
		// Does nothing unless a game was started; the id is cleared as the end is sent, so only
		// the first EndGame per start reaches the server.
		if(mCurrentGameId != null)
		{
			UserServiceCall(GSFUserMessageTypes.END_GAME,
				new GSFEndGameSvc.GSFRequest(mCurrentGameId, isComplete, score, gameStages),
				EndGameResponseHandler,
				EndGameErrorHandler);
			mCurrentGameId = null;
		}
	}

	public GameData GetGame(string name)
	{
		GameData game = null;

		if(name != null)
		{
			mGamesList.TryGetValue(name.ToLower(), out game);
		}

		return game;
	}

	// Response Handlers
	private void GetGamesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetGamesSvc.GSFResponse getGamesResponse = (GSFGetGamesSvc.GSFResponse)response.Body;

		// The cache is emptied before refilling, so it holds only games from the latest list, and
		// entries appear later, one by one, as text assets load. A reply with no games list clears
		// the cache and calls no callback.
		mGamesList.Clear();

		if(getGamesResponse.games != null)
		{
			foreach(GSFGame game in getGamesResponse.games)
			{
				SiteContentFactory.Instance.AddAsset("GameContent", game.assetMap);
				GetGameName(game);
			}

			if(mGetGamesCallback != null)
			{
				mGetGamesCallback(getGamesResponse.games);
			}
		}
	}

	private void GetGamesErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// On failure the callback still runs, with null in place of a list, so the caller is not
		// left waiting.
		ErrorHandler(session, response, request);

		if(mGetGamesCallback != null)
		{
			mGetGamesCallback(null);
		}
	}

	private void GetZoneGamesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetZoneGamesSvc.GSFResponse zoneGamesResponse = (GSFGetZoneGamesSvc.GSFResponse)response.Body;

		mGamesList.Clear();

		if(zoneGamesResponse.games != null)
		{
			foreach(GSFGame game in zoneGamesResponse.games)
			{
				SiteContentFactory.Instance.AddAsset("GameContent", game.assetMap);
				GetGameName(game);
			}

			if(mGetZoneGamesCallback != null)
			{
				mGetZoneGamesCallback(zoneGamesResponse.games);
			}
		}
	}

	private void GetZoneGamesErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);

		if(mGetZoneGamesCallback != null)
		{
			mGetZoneGamesCallback(null);
		}
	}

	private void StartGameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFStartGameSvc.GSFResponse startGameResponse = (GSFStartGameSvc.GSFResponse)response.Body;

		// Recording the id lets EndGame send its request and marks a game as running.
		mCurrentGameId = startGameResponse.game.oid;

		if(mStartGameCallback != null)
		{
			mStartGameCallback(startGameResponse.game, startGameResponse.playerGameHistoryId);
		}
	}

	private void StartGameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);

		if(mStartGameCallback != null)
		{
			mStartGameCallback(null, null);
		}
	}

	private void EndGameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFEndGameSvc.GSFResponse endGameResponse = (GSFEndGameSvc.GSFResponse)response.Body;

		mCurrentGameId = null;

		if(mEndGameCallback != null)
		{
			// isCompleted is nullable, and the error path passes null, so callers can read null as
			// a failed end.
			mEndGameCallback(endGameResponse.isCompleted);
		}
	}

	private void EndGameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);

		mCurrentGameId = null;

		if(mEndGameCallback != null)
		{
			mEndGameCallback(null);
		}
	}

	// Utility Functions
	private void GetGameName(GSFGame game)
	{
		List<GSFAsset> assetList = null;

		if(game.assetMap != null && game.assetMap.TryGetValue("Text", out assetList))
		{
			// Only the first "Text" asset is used. It is loaded as a TreeNode, and the game is
			// passed along so GameTextHandler can attach it to the new entry.
			DownloadManager.LoadAsset(assetList[0], GameTextHandler, typeof(TreeNode), game);
		}
		else
		{
			// Games without a text asset still send a notification, with "noAsset", but they never
			// enter the cache and cannot be found by name.
			NotificationService<string>.Notify("MiniGameDataComplete", "noAsset");
		}
	}

	private void GameTextHandler(string path, object obj, object param)
	{
		TreeNode node = obj as TreeNode;

		if(node != null && node.children != null)
		{
			string name = null;

			GameData gameData = new GameData();

			gameData.game = (GSFGame)param;

			// Each tag fills one field. Key tags are looked up through Localization, while "Name"
			// gives the cache key. If a tag repeats, the last child wins.
			foreach(TreeNode child in node.children)
			{
				if(child.TagIs("Name"))
				{
					name = child.value.ToString().ToLower();
				}
				else if(child.TagIs("NameKey"))
				{
					gameData.name = Localization.Instance.Get(child.value.ToString());
				}
				else if(child.TagIs("DescriptionKey"))
				{
					gameData.description = Localization.Instance.Get(child.value.ToString());
				}
				else if(child.TagIs("LoadingTextKey"))
				{
					gameData.loadingText = Localization.Instance.Get(child.value.ToString());
				}
				else if(child.TagIs("TaskLoadingTextKey"))
				{
					gameData.taskLoadingText = Localization.Instance.Get(child.value.ToString());
				}
				else if(child.TagIs("TaskStartTextKey"))
				{
					gameData.taskStartText = Localization.Instance.Get(child.value.ToString());
				}
			}

			// A game whose text has no Name, or whose name is already cached, is logged and left
			// out, but "complete" is still sent.
			if(name != null && !mGamesList.ContainsKey(name.ToLower()))
			{
				mGamesList.Add(name.ToLower(), gameData);
			}
			else if(name == null)
			{
				Debug.LogError("Mini-game is missing name");
			}
			else
			{
				Debug.LogError("Mini-game " + name + " is duplicate");
			}

			// Listeners redo their lookups on this; StartMiniGameTrigger waits on it until its
			// game appears.
			NotificationService<string>.Notify("MiniGameDataComplete", "complete");
		}
	}
}

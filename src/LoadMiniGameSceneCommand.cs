/// <summary>
/// Loads the named mini game's scene bundle (its Main_Scene) and, once it is in, enters the game
/// and tells the server the game has started.
/// </summary>
public class LoadMiniGameSceneCommand : QueueableObject
{
	private string mName;

	public LoadMiniGameSceneCommand(string name)
	{
		mName = name;
	}

	public override void Begin()
	{
		MiniGameServiceManager.GameData data = MiniGameServiceManager.Instance.GetGame(mName);
		if (data == null || data.game == null)
		{
			UnityEngine.Debug.LogWarning("No mini game " + mName + " in the zone's games");
			End();
			return;
		}
		AssetDownloadManager.LoadMiniGameScene(data.game.assetMap, SceneLoaded);
	}

	private void SceneLoaded()
	{
		// Ended first: a game whose own scene objects are missing stops in Enter with its own log.
		End();
		// The car game reads the plays left today after the stand-alone flag (CarGameMiniGame.cs:52-60).
		GSFGame game = MiniGameServiceManager.Instance.GetGame(mName).game;
		MiniGameManager.Instance.Enter(MiniGameManager.Instance.isStandAlone, game.dailyLimit - game.currentPlays);
		MiniGameServiceManager.Instance.StartGame(mName, null, null);
	}
}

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
		MiniGameManager.Instance.Enter(MiniGameManager.Instance.isStandAlone);
		MiniGameServiceManager.Instance.StartGame(mName, null, null);
	}
}

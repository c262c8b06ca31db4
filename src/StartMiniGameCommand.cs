/// <summary>
/// Queue step that starts a mini game by name (as the intro does between its transitions): the
/// mini game manager loads it and is told to prepare the start.
/// </summary>
public class StartMiniGameCommand : QueueableObject
{
	private string mGameName;
	private bool mIsStandAlone;

	public StartMiniGameCommand(string gameName, bool isStandAlone)
	{
		mGameName = gameName;
		mIsStandAlone = isStandAlone;
	}

	public override void Begin()
	{
		MiniGameManager.Instance.Load(mIsStandAlone, mGameName, false);
		NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreMiniGameStart");
		End();
	}
}

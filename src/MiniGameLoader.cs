/// <summary>
/// Loading script for going into a mini game zone: loads the zone's games (by zone id, or by
/// name when no id is given; a named game's scene is then loaded and entered) and then frees the
/// previous scene's assets.
/// </summary>
public class MiniGameLoader : BaseLoadScript
{
	private const string mQueueName = "MiniGameQueue";

	private GSFOID mZoneId;
	private string mName;

	public MiniGameLoader(GSFOID zoneId, string name)
	{
		mZoneId = zoneId;
		mName = name;
		mLoadQueue = new LoadQueue(mQueueName + name);
	}

	public override void StartLoadQueue()
	{
		if (mZoneId != null)
		{
			AddCommand(new LoadZoneGamesCommand(mZoneId));
		}
		else
		{
			AddCommand(new LoadZoneGamesCommand(mName));
			AddCommand(new LoadMiniGameSceneCommand(mName));
		}
		AddCommand(new LoadingScreenMiniGameCommand(this), true);
	}
}

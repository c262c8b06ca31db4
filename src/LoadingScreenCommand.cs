/// <summary>
/// Prepares for a loading screen by emptying the pending download list, unloading scene asset
/// bundles and unused resources, forcing a garbage collection, and then broadcasting
/// "LoadingScreenEvent" with the load script. For loads that are not the intro, it creates a new
/// builder UI only for an OutdoorMazeLoader when a decorate button exists. In every other case it
/// clears the builder UI and enables that button if it exists. For an OutdoorMazeLoader it shows
/// the editor buttons only when the maze's player id equals the local player's oid. It then clears
/// the target zone and yard ids and ends within Begin.
/// </summary>
public class LoadingScreenCommand : QueueableObject
{
    private BaseLoadScript mLoadScript;

    public LoadingScreenCommand(BaseLoadScript loadScript)
    {
        mLoadScript = loadScript;
    }

    public override void Begin ()
    {
        AssetDownloadManager.assetToDownload.Clear();
        AssetDownloadManager.UnloadSceneAssetBundles();

        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();

        NotificationService<BaseLoadScript>.Notify("LoadingScreenEvent", mLoadScript);

        if (!mLoadScript.intro)
        {
			if (mLoadScript is OutdoorMazeLoader && USHUDInterface.Instance.DecorateButton != null)
			{
				BuilderOptions.Instance.builderUpdateUI = new BuilderUpdateUI();
			}
            else
			{
				BuilderOptions.Instance.builderUpdateUI = null;

                if (USHUDInterface.Instance.DecorateButton != null)
                {
                    USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled, true);
                }
            }


            if (mLoadScript is OutdoorMazeLoader)
            {
                if (MazeManager.Instance.playerId != ClientManager.Instance.player.oid)
                {
                    HUDManager.Instance.SetEditorButtons(false);
                }
                else
                {
                    HUDManager.Instance.SetEditorButtons(true);
                }
            }
        }

        ZoneManager.Instance.currentTargetZoneId = null;
        ZoneManager.Instance.currentTargetYardId = null;

        End();
    }

}

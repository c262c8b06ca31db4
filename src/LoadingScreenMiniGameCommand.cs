/// <summary>
/// Frees memory before a mini-game load by clearing pending downloads, unloading scene bundles and
/// unused resources and collecting garbage, then broadcasts "LoadingScreenEvent" with the load
/// script and ends within Begin.
/// </summary>
public class LoadingScreenMiniGameCommand : QueueableObject
{
    private BaseLoadScript mLoadScript;

    public LoadingScreenMiniGameCommand(BaseLoadScript loadScript)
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

        End();
    }

}

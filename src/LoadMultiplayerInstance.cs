/*
 * Loads the scene for one multiplayer instance asset. The single OID is wrapped in a list for
 * GetAssetsByOIDs, and the first returned container supplies the scene id and the asset map. The
 * main scene loads first, then the rest of the asset map, and then the first prefab whose name
 * contains "playerspawn" provides the spawn location URL before the command ends. A request error
 * logs and ends the command.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadMultiplayerInstance : QueueableObject
{
    private List<GSFOID> mAssetOids;
	private List<GSFAssetContainer> mAssets;

    public LoadMultiplayerInstance(GSFOID assetOid)
    {
        mAssetOids = new List<GSFOID>();
        mAssetOids.Add(assetOid);
    }

	public override void Begin()
	{
        QuestManager.Instance.GetAssetsByOIDs(mAssetOids, DownloadHandler, ErrorHandler);
	}

    private void DownloadHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetAssetsByOIDsSvc.GSFResponse getAssetsResponse = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;
        mAssets = getAssetsResponse.assets;
        // The first returned container is used both as the current scene id and as its cache id.
        DownloadManager.currentSceneId = mAssets[0].oid;
        DownloadManager.currentSceneIdForCache = mAssets[0].oid;
        LoadMainScene(mAssets[0].assetMap, MainSceneLoaded, false);        
    }

    private void ErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("LoadMultiplayerInstance - GetAssetsByOIDs FAILED.");
        End();
    }

    private void MainSceneLoaded()
    {
        // The extra flags are passed through to the base LoadAssetMap.
        LoadAssetMap(mAssets[0].assetMap, AssetMapLoaded, false, true);
    }

    private void AssetMapLoaded()
    {
        //We can get the spawn points from the prefabs since we will now have IDs contributed from CMS
        if (mAssets[0].assetMap.ContainsKey("Prefab_Unity3D"))
        {
            foreach (GSFAsset asset in mAssets[0].assetMap["Prefab_Unity3D"])
            {
                // The match ignores case, and only the first matching prefab is used.
                if (asset.resName.ToLower().Contains("playerspawn"))
                {
                    ZoneManager.Instance.spawnLocationUrl = asset.fullUrl;
                    break;
                }
            }
        }
        End();
    }
}

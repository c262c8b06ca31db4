/*
 * Abstract base for load commands; its protected helpers pass an asset map and completion callback
 * to AssetDownloadManager, loading either the map or the main scene.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseLoadCommand
{
	protected BaseLoadCommand()
	{}
	
	protected void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback)
	{
		AssetDownloadManager.LoadAssetMap (assetMap, callback);
	}
	
	protected void LoadMainScene(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool additive)
	{
		// Cancels the download of the asset.
		AssetDownloadManager.assetToDownload.Clear();
		// Runs only after the download list is cleared, so the scene load starts without earlier
		// queued assets.
		AssetDownloadManager.LoadMainScene (assetMap, callback, additive);
	}
}

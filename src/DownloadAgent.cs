using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This is the component that actually loads your asset objects over the web.  It can run
/// multiple times simultaneously, however when it is started it will wait until the asset is not
/// already being downloaded and the number of active downloads is within the allowed maximum
/// before actually loading the asset.  This will keep very many downloads from happening
/// simultaneously and then all timing out.
/// </summary>
public class DownloadAgent : MonoBehaviour
{
    private long startTime;
	
    #region private members

    private WWW www;
    private bool alreadySaved;

    private string filename;

    /// <summary>
    /// Updates the download progress of the asset being loaded
    /// </summary>
    /// <param name="timeDelta"></param>
    void FrameUpdate50(float timeDelta)
    {
        string key = filename;
        if (AssetDownloadManager.assetToDownload.ContainsKey(key))
        {
            AssetDownloadInfo dInfo = AssetDownloadManager.assetToDownload[key];
            // Copies the WWW progress into the shared download info, which is keyed by the bare
            // file name and not the full path.
            dInfo.progress = www.progress;
        }
    }

    private void getWWWDetails()
    {
        // filename keeps the whole URL when it has no slash or backslash.
        string url = filename = www.url;
        char[] separators = {'\\', '/'};
        int index = url.LastIndexOfAny(separators);
        if (index > -1)
        {
            filename = url.Substring(index + 1);
        }
    }

    #endregion

    #region public Methods

    /// <summary>
    /// Start the DownloadAgent to load the asset over the web
    /// </summary>
    /// <param name="path">the path</param>
    /// <param name="fileSize">the file Size</param>
    /// <param name="callback">the call back methord</param>
    /// <param name="type">the type of the Asset</param>
    /// <param name="param">the param to be passed</param>
    /// <param name="isPersistent">is Persistend or not</param>
    /// <param name="skipFileCache">not to be cache</param>
    /// <param name="delayedExecution">should i delay the Execution</param>
    /// <param name="groupID">the group GSFOID</param>
    /// <param name="errorCallback">the Error callback function</param>
    public void StartLoadAssetCoroutine( string path, long fileSize, DownloadManager.LoadAssetCallback callback, System.Type type, object param, bool isPersistent, bool skipFileCache, bool delayedExecution, GSFOID groupID, DownloadManager.LoadAssetErrorCallback errorCallback)
    {
        gameObject.active = true;
        StartCoroutine(LoadAssetFromWeb(path, fileSize, callback, type, param, isPersistent, skipFileCache, delayedExecution, groupID, errorCallback));
    }
    #endregion

    #region private methods
    private System.Collections.IEnumerator LoadAssetFromWeb(string path, long fileSize, DownloadManager.LoadAssetCallback callback, System.Type type, object param, bool isPersistent, bool skipFileCache, bool delayedExecution, GSFOID groupID, DownloadManager.LoadAssetErrorCallback errorCallback)
    {
        string errorMessage = string.Empty;

        // Waits while the same path is already downloading or the active count is above
        // maxDownloads. Because the check is > rather than >=, up to maxDownloads+1 downloads can
        // run at once.
        while (DownloadManager.activeDownloadUrls.Contains(path) || DownloadManager.activeDownloadUrls.Count > GameSettings.maxDownloads)
        {
            yield return 0;
        }

        DownloadManager.activeDownloadUrls.Add(path);
        object loadAssetObj = null;
        // A fileSize of -1 means the size is unknown and is allowed. Zero or other negative values
        // are rejected without loading.
        if (fileSize <= 0 && fileSize != -1)
        {
            Debugger.LogError("FileSize < 0 for " + path + " " + fileSize);
        }
        else
        {
            ResourceEntry tempResourceEntry;
            // A cache hit shares the existing resource and increments its refCount. alreadySaved
            // keeps it from being re-added, since Dictionary.Add would throw on a duplicate key.
            if (DownloadManager.resourceCache.TryGetValue(path, out tempResourceEntry))
            {
                alreadySaved = true;
                loadAssetObj = tempResourceEntry.resource;

                // reset groupID for persisent prefabs loaded as Game Objects
                // otherwise they will be unloaded when the Stage is changed
                ResourceEntry entry = DownloadManager.resourceCache[path];
                if (type == typeof(GameObject) && isPersistent)
                {
                    entry.groupID = null;
                }
                entry.refCount++;

                DownloadManager.resourceCache[path] = entry;
                    
            }
            else
            {
                // On a cache hit www stays null, so startTime stays 0 and no download timing is
                // sent.
                if (www == null)
                {
                    startTime = DateTime.Now.Ticks;
                    www = DownloadManager.Instance.cache.LoadFromCacheOrDownload(path, type, fileSize, skipFileCache);
                    getWWWDetails();
                    NotificationService<float>.AddListener("FrameUpdate50", this.FrameUpdate50);
                }

                yield return www;

                //wait until we're done loading the asset.
                if (www.error != null)
                {
                    BIManager.Instance.SendExceptionGoogleAnalytics("/download_agent", new Exception(www.error + "/" + www.url), false);

                    Debugger.LogError(www.error);
                    errorMessage = www.error;
                }

                // A WWW error does not skip this step. Extraction is still attempted, and any
                // exception only goes to analytics.
                try
                {
                    loadAssetObj = GetAssetFromWWW(www, type);
                }
                catch (Exception e)
                {
                    BIManager.Instance.SendExceptionGoogleAnalytics("/download_agent", e, false);
                }
            }
        }
        // A null result counts as an error for every type except GameObject. A GameObject whose
        // bundle failed to yield an asset still reaches the success callback as null.
        if (string.IsNullOrEmpty(errorMessage) && loadAssetObj == null && type != typeof(GameObject))
        {
            errorMessage = "Couldn't get asset from WWW";
        }

        //first save our data to the cache if the WWW didn't exited with an error
        try
        {
            if (!string.IsNullOrEmpty(errorMessage))
            {
                Debugger.LogError("No error handler! " + errorMessage);
                if (errorCallback != null)
                {
                    // The error callback receives whatever partial object was extracted, which may
                    // be null.
                    errorCallback(path, loadAssetObj, param);
                }
                else
                {
                    if (errorMessage.Length > 250)
                    {
                        errorMessage = errorMessage.Substring(0, 250);
                    }
                }
            }
            else
            {
                //also save it to the asset manager, cuz we're awesome
                if (!alreadySaved)
                {
                    if (type == typeof(TreeNode) || type == typeof(Texture2D) || type == typeof(AudioClip))
                    {
                        AddToResourceCache(loadAssetObj, null, www, path, isPersistent, groupID);
                    }
                    else
                    {
                        AddToResourceCache(loadAssetObj, www.assetBundle, www, path, isPersistent, groupID);
                    }
                }

                //And cache it so we can take it on the road
                if (!skipFileCache && !alreadySaved)
                {
                    DownloadManager.Instance.cache.AddToCache(path, www);
                }
            }
        }
        catch (Exception e)
        {
            BIManager.Instance.SendExceptionGoogleAnalytics("/download_agent", e, false);
        }

        // The path must be released before the callback runs, so that waiting agents for the same
        // path can proceed.
        DownloadManager.activeDownloadUrls.Remove(path);
        DownloadManager.CheckLoadingCompletion();

        try
        {
            if (string.IsNullOrEmpty(errorMessage) && callback != null)
            {
                // The callback only runs on success. An exception thrown inside it is reported and
                // never propagates.
                DownloadManager.Instance.ExecuteCallback(callback, path, loadAssetObj, param, delayedExecution);
            }
        }
        catch (Exception ex)
        {
            BIManager.Instance.SendExceptionGoogleAnalytics("/download_agent_callback", ex, false);
            errorMessage = "An exception was thrown in the callback " + ex.ToString();
        }

        long timingDelta = 0;
        if (startTime > 0)
        {
            // Elapsed time is in milliseconds. For example, 25,000,000 ticks equals 2500 ms.
            timingDelta = (DateTime.Now.Ticks - startTime) / System.TimeSpan.TicksPerMillisecond;
        }

        if (timingDelta > 0)
        {
            if (fileSize > (1024 * 1024 * 10))
            {
                // Only track large file download times (> 10MB)
                // Google Analytics gets bogged down with too much data and may drop some of the logged timings.

                BIManager.Instance.SendTimingGoogleAnalytics("asset", "download_agent", (int)timingDelta, path);
            }
        }

        // The listener must be removed before destroying the component, otherwise FrameUpdate50
        // would keep being called on a destroyed agent.
        NotificationService<float>.RemoveListener("FrameUpdate50", this.FrameUpdate50);
        Destroy(this);
    }


    /// <summary>
    /// Get the Asset object from the WWW file
    /// </summary>
    /// <param name="wwwObj"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private object GetAssetFromWWW(WWW wwwObj, System.Type type)
    {
        object loadAsset;
        if (type == typeof(WWW))
        {
            loadAsset = wwwObj;
        }
        else if (type == typeof(AssetBundle))
        {
            loadAsset = wwwObj.assetBundle;
        }
        else if (type == typeof(Texture2D))
        {
            loadAsset = wwwObj.texture;	
        }
        else if (type == typeof(TreeNode))
        {
            loadAsset = TreeNode.FromBytes(wwwObj.bytes);
        }
        else if (type == typeof(GameObject) && wwwObj.assetBundle != null)
        {
            loadAsset = wwwObj.assetBundle.mainAsset;
        }
        else if (type == typeof(Font) && wwwObj.assetBundle != null)
        {
            loadAsset = wwwObj.assetBundle.mainAsset as Font;
        }
        else if (type == typeof(AudioClip))
        {
            loadAsset = wwwObj.GetAudioClip(false, false, AudioType.MPEG);
         
        }
        else if (type == typeof(Animation) && wwwObj.assetBundle != null)
        {
            loadAsset = wwwObj.assetBundle.LoadAllAssets (typeof(Animation));
        }
        else
        {
            throw new Exception("Could not create asset:" + www.url);
        }
        return loadAsset;
    }


    private void AddToResourceCache(object resource, AssetBundle assetBundle, WWW www, string path, bool isPersistent)
    {
        AddToResourceCache(resource, assetBundle, www, path, isPersistent, null);
    }

    /// <summary>
    /// A new entry starts with refCount 1. Persistent assets get a null group and are never
    /// unloaded on stage change. Otherwise the explicit group is used, then the current scene
    /// group, then the transient group.
    /// </summary>
    private void AddToResourceCache(object resource, AssetBundle assetBundle, WWW www, string path, bool isPersistent, GSFOID groupID)
    {
        //create the resource entry
        ResourceEntry newEntry;
        newEntry.resource = resource;
        newEntry.assetBundle = assetBundle;
        newEntry.www = www;
        newEntry.doNotUnload = false;
        newEntry.refCount = 1;

        //figure out if it's persistent
        if (!isPersistent)
        {
            //set the group if the request has been designated for something other than all stages
            if (groupID != null)
            {
                newEntry.groupID = groupID;
            }
            else
            {
                newEntry.groupID = DownloadManager.currentSceneIdForCache;

                //if the current stage's group is null just place it in the transient entry
                if (newEntry.groupID == null)
                {
                    newEntry.groupID = DownloadManager.transientGroupIdForCache;
                }
            }
        }
        else
        {
            // make null to prevent this asset from ever unloading on stage change
            newEntry.groupID = null;
        }

        //and save it
        DownloadManager.resourceCache.Add(path, newEntry);
    }

    #endregion
}

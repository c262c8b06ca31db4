/*
 * Turns a map of asset lists, keyed by asset-type name, into download requests and counts the
 * results so that one callback fires per batch. Each batch is an AssetDownloadContent. The static
 * loaders set its assetCount and pass its Handle methods to DownloadManager.LoadAsset as
 * completion callbacks. The handlers raise assetsLoaded and call CheckFinished, which runs
 * allCallback and drops the batch once the two counts are equal. Scene bundles start asynchronous
 * level loads that are polled on the FrameUpdate notification. Sizes registered in assetToDownload
 * feed the static progress percentage, and scene bundle URLs are kept for UnloadSceneAssetBundles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetDownloadManager
{
    /// <summary>
    /// Holds the state of one download batch. CheckFinished fires only when assetsLoaded exactly
    /// equals assetCount, so both must change only through the loaders and the handlers.
    /// </summary>
    internal class AssetDownloadContent
    {
        protected internal int assetCount;

        protected internal int assetsLoaded;

        public AssetMapLoadedCallback allCallback;

        /// <summary>
        /// Holds the scene-load operations still running, each mapped to the bundle it came from.
        /// While this map is non-empty, TempUpdate stays subscribed to FrameUpdate.
        /// </summary>
        private Dictionary<AsyncOperation, AssetBundle> mAsyncOperations = new Dictionary<AsyncOperation, AssetBundle>();

        /// <summary>
        /// Counts a loaded prefab. CheckFinished runs before the notification, so for the last
        /// asset of a batch allCallback fires before that object is announced. A value that is not
        /// a GameObject is announced as null.
        /// </summary>
        public virtual void HandleObjects(string path, object gameObject, object param)
        {
            this.assetsLoaded++;
            this.CheckFinished();
            NotificationService<GameObject>.Notify("AssetDownloadGameObject", gameObject as GameObject);
        }

        /// <summary>
        /// Runs each frame while scenes are loading. Every operation whose isDone is set counts as
        /// one loaded asset, so a scene counts when its level load ends, not when its bundle
        /// arrives.
        /// </summary>
        private void TempUpdate(float time)
        {
            if (this.mAsyncOperations.Count > 0)
            {
                // Finished keys are gathered first and removed after the loop, because removing
                // from a Dictionary while enumerating it throws.
                List<AsyncOperation> list = new List<AsyncOperation>();
                foreach (KeyValuePair<AsyncOperation, AssetBundle> current in this.mAsyncOperations)
                {
                    AsyncOperation key = current.Key;
                    if (key.isDone)
                    {
                        list.Add(key);
                        this.assetsLoaded++;
                    }
                }
                foreach (AsyncOperation finished in list)
                {
                    this.mAsyncOperations.Remove(finished);
                }
                if (list.Count > 0)
                {
                    this.CheckFinished();
                }
            }
            // Once no operations remain, the listener is removed; the next scene handler adds it
            // again.
            if (this.mAsyncOperations.Count == 0)
            {
                NotificationService<float>.RemoveListener("FrameUpdate", new CallbackDelegate<float>(this.TempUpdate));
            }
        }

        /// <summary>
        /// Starts an additive load of the level named by param and leaves the counting to
        /// TempUpdate. The FrameUpdate listener is added only when the map goes from empty to one
        /// entry, so several queued scenes share one subscription.
        /// </summary>
        public virtual void HandleScenes(string path, object assetBundle, object param)
        {
            this.mAsyncOperations.Add(Application.LoadLevelAdditiveAsync(param as string), assetBundle as AssetBundle);
            if (this.mAsyncOperations.Count == 1)
            {
                NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(this.TempUpdate));
            }
            this.CheckFinished();
        }

        /// <summary>
        /// Works like HandleScenes and also tells MiniGameManager the bundle path. It does not call
        /// CheckFinished, so the batch completes when TempUpdate sees the level load finish.
        /// </summary>
        public virtual void HandleMiniGameScene(string path, object assetBundle, object param)
        {
            this.mAsyncOperations.Add(Application.LoadLevelAdditiveAsync(param as string), assetBundle as AssetBundle);
            if (this.mAsyncOperations.Count == 1)
            {
                NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(this.TempUpdate));
            }
            MiniGameManager.Instance.SetMiniGamePath(path);
        }

        /// <summary>
        /// Takes the SceneAsset built by LoadMainScene as param. It loads that level either
        /// additively or in place of the current level, depending on the additive flag, and
        /// TempUpdate counts it when done.
        /// </summary>
        public virtual void HandleMainScene(string path, object assetBundle, object param)
        {
            SceneAsset sceneAsset = param as SceneAsset;
            Debugger.Log("MainSceneLoaded " + sceneAsset.name, Color.blue);
            AsyncOperation key;
            if (sceneAsset.additive)
            {
                key = Application.LoadLevelAdditiveAsync(sceneAsset.name);
            }
            else
            {
                key = Application.LoadLevelAsync(sceneAsset.name);
            }
            this.mAsyncOperations.Add(key, assetBundle as AssetBundle);
            NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(this.TempUpdate));
        }

        public virtual void HandleTreeNode(string path, object treeNode, object param)
        {
            this.assetsLoaded++;
            ConditionalZoneObjectLoader.Instance.LoadConditionObjects(treeNode as TreeNode);
            this.CheckFinished();
        }

        public virtual void HandleAnimations(string path, object animation, object param)
        {
            this.assetsLoaded++;
            this.CheckFinished();
        }

        public virtual void HandlePreloadPrefabUnity3D(string path, object gameobject, object param)
        {
            this.assetsLoaded++;
            NotificationService<GameObject>.Notify("AssetDownloadPrefabUnity3D", gameobject as GameObject);
            this.CheckFinished();
        }

        public virtual void HandleFont(string path, object font, object param)
        {
            this.assetsLoaded++;
            UIManager.Instance.AddFont(font as Font);
            this.CheckFinished();
        }

        public virtual void HandleAudioClip(string path, object clip, object param)
        {
            this.assetsLoaded++;
            // Audio clips are stored by SoundManager under their path, along with the param that
            // LoadAssetMap passes, which is the resource name.
            SoundManager.Instance.AddClip(path, clip as AudioClip, param);
            this.CheckFinished();
        }

        /// <summary>
        /// Behaves like HandleTreeNode: the loaded node is counted and passed to
        /// ConditionalZoneObjectLoader.
        /// </summary>
        public virtual void HandleAssetText(string path, object treeNode, object param)
        {
            this.assetsLoaded++;
            ConditionalZoneObjectLoader.Instance.LoadConditionObjects(treeNode as TreeNode);
            this.CheckFinished();
        }

        /// <summary>
        /// With assetCount 0 and nothing loaded, the counts already match, so the batch completes
        /// at once.
        /// </summary>
        public void CheckFinished()
        {
            if (this.assetsLoaded == this.assetCount)
            {
                this.allCallback();
                AssetDownloadManager.Done(this);
            }
        }
    }

    /// <summary>
    /// Maps each cdnId to its size and progress. Only the scene loaders add entries, and only
    /// progress reads them here.
    /// </summary>
    public static Dictionary<string, AssetDownloadInfo> assetToDownload = new Dictionary<string, AssetDownloadInfo>();

    /// <summary>
    /// Holds the full URLs of requested scene bundles. LoadMainScene and LoadMiniGameScene clear
    /// the list first, while LoadAssetMap only appends to it.
    /// </summary>
    public static List<string> sceneAssetBundles = new List<string>();

    private static List<AssetDownloadManager.AssetDownloadContent> mDownloadContent = new List<AssetDownloadManager.AssetDownloadContent>();

    /// <summary>
    /// Returns a size-weighted percentage: loaded is the sum of size times progress, and total is
    /// the sum of sizes. Example: sizes 100 and 300 at progress 0.5 and 1.0 give 350 of 400, which
    /// truncates to 87. With no entries, or a total under 0.001, it returns 1.
    /// </summary>
    public static int progress
    {
        get
        {
            float totalSize = 0f;
            float loadedSize = 0f;
            foreach (KeyValuePair<string, AssetDownloadInfo> current in AssetDownloadManager.assetToDownload)
            {
                long size = current.Value.size;
                if (size < 0L)
                {
                    size *= -1;
                }
                loadedSize += size * current.Value.progress;
                totalSize += size;
            }
            if ((double)totalSize < 0.001)
            {
                return 1;
            }
            return (int)(loadedSize * 100f / totalSize);
        }
    }

    public static void UnloadSceneAssetBundles()
    {
        foreach (string current in AssetDownloadManager.sceneAssetBundles)
        {
            DownloadManager.Instance.Unload(current, false);
        }
    }

    /// <summary>
    /// Passes a null newUrl, so the Main_Scene asset itself is downloaded.
    /// </summary>
    public static void LoadMainScene(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool additive)
    {
        AssetDownloadManager.LoadMainScene(assetMap, callback, additive, null);
    }

    /// <summary>
    /// Starts a one-asset batch for the first Main_Scene asset found under Scene_Unity3D or
    /// Prefab_Unity3D, in dictionary order, then returns. If no such asset exists it only logs an
    /// error, and the callback never runs.
    /// </summary>
    public static void LoadMainScene(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool additive, GSFAsset newUrl)
    {
        AssetDownloadManager.sceneAssetBundles.Clear();
        foreach (KeyValuePair<string, List<GSFAsset>> entry in assetMap)
        {
            if (entry.Key == "Scene_Unity3D" || entry.Key == "Prefab_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    if (asset.groupName == "Main_Scene")
                    {
                        SceneAsset sceneAsset = new SceneAsset();
                        sceneAsset.asset = asset;
                        // The scene name is the resource name up to its extension, so Town.unity3d
                        // gives Town. A name without .unity3d makes IndexOf return -1, and
                        // Substring then throws.
                        sceneAsset.name = asset.resName.Substring(0, asset.resName.IndexOf(".unity3d"));
                        sceneAsset.additive = additive;
                        // With newUrl, the download and the recorded bundle URL use newUrl, and
                        // the scene name comes from the last path segment of its fullUrl, so
                        // .../Beach.unity3d gives Beach. The size and the cdnId still come from
                        // the original asset.
                        if (newUrl != null)
                        {
                            sceneAsset.asset = newUrl;
                            int nameStart = newUrl.fullUrl.LastIndexOf('/') + 1;
                            sceneAsset.name = newUrl.fullUrl.Substring(nameStart, newUrl.fullUrl.IndexOf(".unity3d") - nameStart);
                        }
                        AssetDownloadManager.AssetDownloadContent adc = new AssetDownloadManager.AssetDownloadContent();
                        adc.assetCount = 1;
                        adc.allCallback = callback;
                        AssetDownloadManager.mDownloadContent.Add(adc);
                        AssetDownloadInfo value = default(AssetDownloadInfo);
                        // A negative fileSize is replaced by a fixed fallback size, so progress
                        // still gives this scene some weight.
                        value.size = ((asset.fileSize >= 0L) ? asset.fileSize : 15728640L);
                        value.progress = 0f;
                        // Dictionary.Add throws if this cdnId is already registered.
                        AssetDownloadManager.assetToDownload.Add(asset.cdnId, value);
                        Debug.Log("Start Loading Scene " + asset.resName);
                        AssetDownloadManager.sceneAssetBundles.Add(sceneAsset.asset.fullUrl);
                        DownloadManager.LoadAsset(sceneAsset.asset, new DownloadManager.LoadAssetCallback(adc.HandleMainScene), typeof(AssetBundle), sceneAsset, false, false);
                        return;
                    }
                }
            }
        }
        Debugger.LogError("There is no Main_Scene in this zone, please fix it.");
    }

    /// <summary>
    /// Registers the mini-game's prefabs, then starts a one-asset batch for the first Main_Scene
    /// asset in dictionary order. If there is none, it only logs an error.
    /// </summary>
    public static void LoadMiniGameScene(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback)
    {
        AssetDownloadManager.sceneAssetBundles.Clear();
        NotificationService<string>.Notify("MiniGameLogicTransition", "mgSceneInit");
        foreach (KeyValuePair<string, List<GSFAsset>> entry in assetMap)
        {
            foreach (GSFAsset asset in entry.Value)
            {
                // Selection is by asset type name, not by map key, so matching prefabs under any
                // key are registered by resource name.
                if (!asset.groupName.Equals("Main_Scene") && asset.assetTypeName.Equals("Prefab_Unity3D"))
                {
                    MiniGameManager.Instance.SetMiniGameAsset(asset.resName, asset);
                }
            }
        }
        foreach (KeyValuePair<string, List<GSFAsset>> entry in assetMap)
        {
            foreach (GSFAsset asset in entry.Value)
            {
                if (asset.groupName == "Main_Scene")
                {
                    AssetDownloadManager.AssetDownloadContent adc = new AssetDownloadManager.AssetDownloadContent();
                    AssetDownloadManager.mDownloadContent.Add(adc);
                    adc.allCallback = callback;
                    adc.assetCount = 1;
                    SceneAsset sceneAsset = new SceneAsset();
                    sceneAsset.asset = asset;
                    Debugger.Log("Loading MiniGame Scene = " + asset.resName);
                    sceneAsset.name = asset.resName.Substring(0, asset.resName.IndexOf(".unity3d"));
                    AssetDownloadInfo value = default(AssetDownloadInfo);
                    value.size = ((asset.fileSize >= 0L) ? asset.fileSize : 15728640L);
                    value.progress = 0f;
                    AssetDownloadManager.assetToDownload.Add(asset.cdnId, value);
                    AssetDownloadManager.sceneAssetBundles.Add(sceneAsset.asset.fullUrl);
                    // The scene name itself is the param, because HandleMiniGameScene passes it
                    // straight to the level load. This request is always persistent.
                    DownloadManager.LoadAsset(sceneAsset.asset, new DownloadManager.LoadAssetCallback(adc.HandleMiniGameScene), typeof(AssetBundle), sceneAsset.name, true, false);
                    return;
                }
            }
        }
        Debugger.LogError("There is no Main_Scene in this zone, please fix it.");
    }

    public static void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback)
    {
        AssetDownloadManager.LoadAssetMap(assetMap, callback, false);
    }

    public static void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool isPersistent)
    {
        AssetDownloadManager.LoadAssetMap(assetMap, callback, isPersistent, false);
    }

    /// <summary>
    /// Registers the batch and sets its callback before any request is made.
    /// </summary>
    public static void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetMapLoadedCallback callback, bool isPersistent, bool skipPrefabs)
    {
        AssetDownloadManager.AssetDownloadContent assetDownloadContent = new AssetDownloadManager.AssetDownloadContent();
        AssetDownloadManager.mDownloadContent.Add(assetDownloadContent);
        assetDownloadContent.allCallback = callback;
        AssetDownloadManager.LoadAssetMap(assetMap, assetDownloadContent, isPersistent, skipPrefabs);
    }

    /// <summary>
    /// Makes two passes over the same map. The first fixes assetCount and the second requests the
    /// downloads, so any handler, even one called back during the second pass, compares against the
    /// full total.
    /// </summary>
    private static void LoadAssetMap(Dictionary<string, List<GSFAsset>> assetMap, AssetDownloadManager.AssetDownloadContent adc, bool isPersistent, bool skipPrefabs)
    {
        foreach (KeyValuePair<string, List<GSFAsset>> entry in assetMap)
        {
            if (entry.Value == null)
            {
                Debugger.LogError("List<GSFAsset> " + entry.Key + " is null");
            }
            else if (entry.Key == "Scene_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    // Main_Scene and Locked scenes are excluded here and skipped again in the
                    // second pass, so the count matches the requests.
                    if (asset.groupName != "Main_Scene" && asset.groupName != "Locked")
                    {
                        adc.assetCount++;
                    }
                }
            }
            else if (entry.Key == "Animation_Unity3D" || entry.Key == "Property Text" || entry.Key == "Font_Unity3D" || entry.Key == "Audio" || entry.Key == "Preload_PrefabUnity3D" || (!skipPrefabs && entry.Key == "Prefab_Unity3D") || entry.Key == "Treenode" || entry.Key == "Text")
            {
                // Each listed key counts all its entries. Prefabs count only when skipPrefabs is
                // false, matching the second pass; LocalizedText and unknown keys are not counted.
                adc.assetCount += entry.Value.Count;
            }
        }
        foreach (KeyValuePair<string, List<GSFAsset>> entry in assetMap)
        {
            if (entry.Value == null)
            {
                Debugger.LogError("List<GSFAsset> " + entry.Key + " is null");
            }
            else if (!skipPrefabs && entry.Key == "Prefab_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleObjects), typeof(GameObject), null, isPersistent, false);
                }
            }
            else if (entry.Key == "Scene_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    if (asset.groupName != "Main_Scene" && asset.groupName != "Locked")
                    {
                        SceneAsset sceneAsset = new SceneAsset();
                        sceneAsset.asset = asset;
                        Debugger.Log("Loading Scene " + asset.resName);
                        sceneAsset.name = asset.resName.Substring(0, asset.resName.IndexOf(".unity3d"));
                        AssetDownloadManager.sceneAssetBundles.Add(sceneAsset.asset.fullUrl);
                        DownloadManager.LoadAsset(sceneAsset.asset, new DownloadManager.LoadAssetCallback(adc.HandleScenes), typeof(AssetBundle), sceneAsset.name, isPersistent, false);
                    }
                }
            }
            else if (entry.Key == "Animation_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleAnimations), typeof(Animation), null, isPersistent, false);
                }
            }
            else if (entry.Key == "Property Text")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleTreeNode), typeof(TreeNode), null, isPersistent, false);
                }
            }
            else if (entry.Key == "Font_Unity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleFont), typeof(Font), null, isPersistent, false);
                }
            }
            else if (entry.Key == "LocalizedText")
            {
                // Localized text goes to Localization with its size and takes no part in this
                // batch's count.
                foreach (GSFAsset asset in entry.Value)
                {
                    Localization.Instance.Load(asset.fullUrl, asset.fileSize);
                }
            }
            else if (entry.Key == "Preload_PrefabUnity3D")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    // Preloaded prefabs, and the audio below, are always requested as persistent,
                    // whatever isPersistent says.
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandlePreloadPrefabUnity3D), typeof(GameObject), null, true, false, null);
                }
            }
            else if (entry.Key == "Audio")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleAudioClip), typeof(AudioClip), asset.resName, true, false);
                }
            }
            else if (entry.Key == "Treenode")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleTreeNode), typeof(TreeNode), null, isPersistent, false);
                }
            }
            else if (entry.Key == "Text")
            {
                foreach (GSFAsset asset in entry.Value)
                {
                    DownloadManager.LoadAsset(asset, new DownloadManager.LoadAssetCallback(adc.HandleAssetText), typeof(TreeNode), null, isPersistent, false);
                }
            }
        }
        // With nothing counted, no handler would ever call CheckFinished, so it is called here and
        // the callback fires at once. Example: a map holding only LocalizedText completes
        // immediately.
        if (adc.assetCount == 0)
        {
            adc.CheckFinished();
        }
    }

    private static void Done(AssetDownloadManager.AssetDownloadContent adc)
    {
        AssetDownloadManager.mDownloadContent.Remove(adc);
    }
}

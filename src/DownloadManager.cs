using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the game's assets by name. A name is turned into a URL by filenameToURL (the game sets
/// GameSettings.GetGamePath; a name starting with %LocalPath% is a file of the game's folder); a
/// URL (http://, file://) is downloaded by a DownloadAgent and kept in resourceCache under its URL,
/// grouped by the current scene id; a name that stays a plain path is read from the game's
/// Resources (Assets/Resources) instead. Callbacks run on success, error callbacks on failure;
/// delayed callbacks run from Update, at most GameSettings.maxCallbacks a frame.
/// </summary>
public class DownloadManager
{
	public delegate void LoadAssetCallback(string path, object asset, object param);

	public delegate void LoadAssetErrorCallback(string path, object asset, object param);

	private struct PendingCallback
	{
		public LoadAssetCallback callback;
		public string path;
		public object asset;
		public object param;
	}

	public static readonly DownloadManager Instance = new DownloadManager();

	/// <summary>
	/// Downloaded assets by URL.
	/// </summary>
	public static Dictionary<string, ResourceEntry> resourceCache = new Dictionary<string, ResourceEntry>();

	/// <summary>
	/// URLs being downloaded now.
	/// </summary>
	public static List<string> activeDownloadUrls = new List<string>();

	/// <summary>
	/// The zone, maze or instance being loaded; UnloadResourceByID releases its assets.
	/// </summary>
	public static GSFOID currentSceneId;

	/// <summary>
	/// Group new downloads are cached under; when null they go to transientGroupIdForCache.
	/// </summary>
	public static GSFOID currentSceneIdForCache;

	public static GSFOID transientGroupIdForCache = new GSFOID(-1L);

	/// <summary>
	/// QA tools: when set, names are read from this local folder.
	/// </summary>
	public static string testPath;

	public static Func<string, string> filenameToURL;

	public static Func<string, long> filenameToFileSize;

	public static event Action OnLoadingCompleted;

	public ICaching cache;

	private GameObject mAgentHost;

	private List<PendingCallback> mPendingCallbacks = new List<PendingCallback>();

	private DownloadManager()
	{
		if (Application.isWebPlayer)
			cache = new WebPlayerCache(GameSettings.GetCachingFlagFromURL(), true);
		else
			cache = new StandaloneCache(GameSettings.useCaching);
	}

	#region Loading

	public static bool LoadAsset(string path, LoadAssetCallback callback, Type type, object param = null, bool isPersistent = false, bool skipFileCache = false, LoadAssetErrorCallback errorCallback = null)
	{
		return LoadAsset(path, -1, callback, type, param, isPersistent, skipFileCache, false, null, errorCallback);
	}

	public static bool LoadAsset(string path, LoadAssetCallback callback, Type type, object param, bool isPersistent, bool skipFileCache, GSFOID groupID, LoadAssetErrorCallback errorCallback = null)
	{
		return LoadAsset(path, -1, callback, type, param, isPersistent, skipFileCache, false, groupID, errorCallback);
	}

	public static bool LoadAsset(string path, LoadAssetCallback callback, Type type, object param, bool isPersistent, bool skipFileCache, bool delayedExecution, GSFOID groupID, LoadAssetErrorCallback errorCallback = null)
	{
		return LoadAsset(path, -1, callback, type, param, isPersistent, skipFileCache, delayedExecution, groupID, errorCallback);
	}

	/// <summary>
	/// A fileSize of -1 (unknown) is looked up through filenameToFileSize; with no type given the
	/// asset is a GameObject (a bundle's prefab).
	/// </summary>
	public static bool LoadAsset(string path, long fileSize, LoadAssetCallback callback, Type type = null, object param = null, bool isPersistent = false, bool skipFileCache = false, bool delayedExecution = false, GSFOID groupID = null, LoadAssetErrorCallback errorCallback = null)
	{
		if (type == null)
			type = typeof(GameObject);

		if (string.IsNullOrEmpty(path))
		{
			Debugger.LogError("DownloadManager: no asset name given");
			return false;
		}

		string url = GetURL(path);
		if (fileSize == -1 && filenameToFileSize != null && testPath == null)
			fileSize = filenameToFileSize(path);

		return Load(url, path, fileSize, callback, type, param, isPersistent, skipFileCache, delayedExecution, groupID, errorCallback);
	}

	public static bool LoadAsset(GSFAsset asset, LoadAssetCallback callback, Type type, object param = null, bool isPersistent = false, bool skipFileCache = false, LoadAssetErrorCallback errorCallback = null)
	{
		return LoadAsset(asset, callback, type, param, isPersistent, skipFileCache, false, null, errorCallback);
	}

	public static bool LoadAsset(GSFAsset asset, LoadAssetCallback callback, Type type, object param, bool isPersistent, bool skipFileCache, GSFOID groupID, LoadAssetErrorCallback errorCallback = null)
	{
		return LoadAsset(asset, callback, type, param, isPersistent, skipFileCache, false, groupID, errorCallback);
	}

	/// <summary>
	/// An asset of the asset map is downloaded from its URL on the asset server; with no server
	/// address it is read from Resources by its name.
	/// </summary>
	public static bool LoadAsset(GSFAsset asset, LoadAssetCallback callback, Type type, object param, bool isPersistent, bool skipFileCache, bool delayedExecution, GSFOID groupID, LoadAssetErrorCallback errorCallback = null)
	{
		if (asset == null)
		{
			Debugger.LogError("DownloadManager: no asset given");
			return false;
		}
		long fileSize = asset.fileSize > 0 ? asset.fileSize : -1;
		return Load(asset.fullUrl, asset.resName, fileSize, callback, type, param, isPersistent, skipFileCache, delayedExecution, groupID, errorCallback);
	}

	public static void LoadTestGameObject(string file, LoadAssetCallback callback, object param)
	{
		LoadAsset(file, callback, typeof(GameObject), param, false, true);
	}

	public static void LoadTestSceneContents(string file, string sceneName, LoadAssetCallback callback, object param)
	{
		LoadAsset(file, callback, typeof(AssetBundle), param, false, true);
	}

	/// <summary>
	/// Stands at the start of a name for the game's own folder, the one holding Assets (the intro's
	/// layouts and scenes are named so); such a name is read from there as a file.
	/// </summary>
	private const string LocalPath = "%LocalPath%";

	private static string GetURL(string path)
	{
		if (path.StartsWith(LocalPath))
			return "file://" + Path.GetDirectoryName(Application.dataPath).Replace('\\', '/') + path.Substring(LocalPath.Length);
		if (testPath != null)
			return "file://" + testPath.Replace('\\', '/').TrimEnd('/') + "/" + path;
		if (filenameToURL != null)
			return filenameToURL(path);
		return path;
	}

	private static bool Load(string url, string name, long fileSize, LoadAssetCallback callback, Type type, object param, bool isPersistent, bool skipFileCache, bool delayedExecution, GSFOID groupID, LoadAssetErrorCallback errorCallback)
	{
		if (url != null && url.Contains("://"))
		{
			DownloadAgent agent = Instance.agentHost.AddComponent<DownloadAgent>();
			agent.StartLoadAssetCoroutine(url, fileSize, callback, type, param, isPersistent, skipFileCache, delayedExecution, groupID, errorCallback);
			return true;
		}

		object asset = LoadResource(name, type);
		if (asset == null)
		{
			Debugger.LogError("DownloadManager: could not load " + name + " as " + type);
			if (errorCallback != null)
				errorCallback(name, null, param);
			return false;
		}

		// Run from the next Update, as a download would, so the caller finishes its own setup first
		if (callback != null)
			Instance.ExecuteCallback(callback, name, asset, param, true);
		return true;
	}

	private static object LoadResource(string name, Type type)
	{
		if (type == typeof(TreeNode))
		{
			TextAsset text = LoadFromResources(name, typeof(TextAsset)) as TextAsset;
			return text != null ? TreeNode.FromBytes(System.Text.Encoding.UTF8.GetBytes(text.text)) : null;
		}
		return LoadFromResources(name, type);
	}

	/// <summary>
	/// Reads from the game's Resources; a file extension in the name is ignored.
	/// </summary>
	public static Object LoadFromResources(string path)
	{
		return Resources.Load(ResourceName(path));
	}

	public static Object LoadFromResources(string path, Type type)
	{
		return Resources.Load(ResourceName(path), type);
	}

	private static string ResourceName(string path)
	{
		path = path.Replace('\\', '/');
		int slash = path.LastIndexOf('/');
		int dot = path.LastIndexOf('.');
		return dot > slash ? path.Substring(0, dot) : path;
	}

	public static void LoadNewScene(string sceneName)
	{
		Application.LoadLevelAsync(sceneName);
	}

	/// <summary>
	/// Called as each download ends; once none is left, OnLoadingCompleted is raised.
	/// </summary>
	public static void CheckLoadingCompletion()
	{
		if (activeDownloadUrls.Count == 0 && OnLoadingCompleted != null)
			OnLoadingCompleted();
	}

	private GameObject agentHost
	{
		get
		{
			if (mAgentHost == null)
			{
				mAgentHost = new GameObject("DownloadManager");
				Object.DontDestroyOnLoad(mAgentHost);
			}
			return mAgentHost;
		}
	}

	#endregion

	#region Callbacks

	public void ExecuteCallback(LoadAssetCallback callback, string path, object asset, object param, bool delayedExecution)
	{
		if (!delayedExecution)
		{
			callback(path, asset, param);
			return;
		}

		PendingCallback pending;
		pending.callback = callback;
		pending.path = path;
		pending.asset = asset;
		pending.param = param;
		mPendingCallbacks.Add(pending);
	}

	public void RemoveCallbackFromQueue(LoadAssetCallback callback)
	{
		mPendingCallbacks.RemoveAll(p => p.callback == callback);
	}

	/// <summary>
	/// Runs the delayed callbacks, at most GameSettings.maxCallbacks a frame.
	/// </summary>
	public void Update()
	{
		int count = Math.Min(mPendingCallbacks.Count, Math.Max(1, GameSettings.maxCallbacks));
		if (count == 0) return;

		List<PendingCallback> run = mPendingCallbacks.GetRange(0, count);
		mPendingCallbacks.RemoveRange(0, count);
		foreach (PendingCallback p in run)
		{
			p.callback(p.path, p.asset, p.param);
		}
	}

	#endregion

	#region Unloading

	public void Unload(string path)
	{
		Unload(path, false, false);
	}

	public void Unload(string path, bool unloadAllLoadedObjects)
	{
		Unload(path, unloadAllLoadedObjects, false);
	}

	/// <summary>
	/// Drops one reference to a downloaded asset; the asset is released when none is left, or at
	/// once when forced, unless it is marked doNotUnload.
	/// </summary>
	public void Unload(string path, bool unloadAllLoadedObjects, bool force)
	{
		if (string.IsNullOrEmpty(path)) return;

		string key = resourceCache.ContainsKey(path) ? path : GetURL(path);
		ResourceEntry entry;
		if (key == null || !resourceCache.TryGetValue(key, out entry)) return;

		entry.refCount--;
		if ((force || entry.refCount <= 0) && !entry.doNotUnload)
			Release(key, entry, unloadAllLoadedObjects);
		else
			resourceCache[key] = entry;
	}

	public void ConditionalUnload(string path)
	{
		Unload(path, true, false);
	}

	public void UnloadResourceByID(GSFOID groupID, bool unloadAllLoadedObjects)
	{
		UnloadResourceByID(groupID, unloadAllLoadedObjects, true);
	}

	/// <summary>
	/// Releases the assets cached under a group (a null group: every asset), leaving those marked
	/// doNotUnload; unless forced, only the ones no longer referenced elsewhere.
	/// </summary>
	public void UnloadResourceByID(GSFOID groupID, bool unloadAllLoadedObjects, bool force)
	{
		foreach (string key in new List<string>(resourceCache.Keys))
		{
			ResourceEntry entry = resourceCache[key];
			if (entry.doNotUnload) continue;
			if (groupID != null && (entry.groupID == null || entry.groupID.ToLong() != groupID.ToLong())) continue;

			if (force || entry.refCount <= 1)
			{
				Release(key, entry, unloadAllLoadedObjects);
			}
			else
			{
				entry.refCount--;
				resourceCache[key] = entry;
			}
		}
	}

	public void ConditionalUnloadResourceByID(GSFOID groupID)
	{
		if (groupID != null)
			UnloadResourceByID(groupID, true, false);
	}

	public void UnloadUnusedResources()
	{
		Resources.UnloadUnusedAssets();
	}

	private void Release(string key, ResourceEntry entry, bool unloadAllLoadedObjects)
	{
		resourceCache.Remove(key);
		if (entry.assetBundle != null)
			entry.assetBundle.Unload(unloadAllLoadedObjects);
	}

	#endregion
}

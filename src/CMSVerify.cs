/*
 * A Unity component that logs in to a game server, fetches the asset maps for the logged-in
 * player, then downloads listed assets from the delivery URL, dumping their bytes or parsed text
 * to disk and recording errors in a summary. Start opens the session. LoginResponseHandler stores
 * the login result and loads the asset maps, and OnFinishLoadingAllAssetMaps unlocks the task
 * buttons drawn by OnGUI. Each button makes one LoadAssetsTask the current task, and AddContent
 * starts one LoadAssetFromWeb coroutine per new cdnId. The static activeDownloadUrls list is
 * shared state: when it is empty, CheckLoadingCompletion raises the completion event, and
 * LoadingCompleted uses it to finish the current task and, in automatic mode, start the next one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CMSVerify : MonoBehaviour
{
    /// <summary>
    /// Static, so handlers stay registered independent of any instance; Start adds this instance's
    /// LoadingCompleted and CheckLoadingCompletion invokes the chain.
    /// </summary>
    private static event LoadingCompletedHandler OnLoadingCompleted = null;

    public static CMSVerify mInstance = null;
    /// <summary>
    /// Resolved lazily from the CMSVerify component on the camera tagged MainCamera and then
    /// cached; every TaskStep class reaches the session through this property.
    /// </summary>
    public static CMSVerify Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = Camera.main.GetComponent<CMSVerify>();
            return mInstance;
        }
    }

    private static bool mActive = false;
    public static bool scriptActive { get { return mActive; } }

    /// <summary>
    /// Holds the cdnId of each download started by LoadAssetFromWeb and not yet processed; an empty
    /// list is what CheckLoadingCompletion treats as loading finished.
    /// </summary>
    private static List<string> mActiveDownloadUrls = new List<string>();
    public static List<string> activeDownloadUrls { get { return mActiveDownloadUrls; } }

    private GSFClientEnvironmentData environmentData;

    private GSFPlayer mPlayer = null;
    private GSFLoginSvc.GSFResponse mLoginResponse = null;

    /// <summary>
    /// Starts as the configured default and is replaced by the URL from the login response; each
    /// download URL is this prefix followed by the asset's cdnId.
    /// </summary>
    public static string mAssetDeliveryURL = GameSettings.assetDeliveryURL;

    /// <summary>
    /// Download slots still free: LoadAssetFromWeb takes one before creating a WWW and returns it
    /// after processing, so no more than 64 downloads run at once.
    /// </summary>
    private int wwwCount = 64;

    private bool mAssetMapsLoaded = false;

    private GSFSession mSession = null;
    public GSFSession session
    {
        get
        {
            return mSession;
        }
    }

    private LoadAssetsTask mCurrentTask;

    /// <summary>
    /// Index into mAutomaticTasks of the task to start when the current one completes.
    /// </summary>
    private int mNextAutomaticTask = 0;

    /// <summary>
    /// Used as a set of cdnIds already requested, the value is always 1; entries are removed again
    /// only when releasedAfterLoading is on.
    /// </summary>
    private Dictionary<string, int> mLoadedUrls = new Dictionary<string, int>();

    /// <summary>
    /// Set by the ALL ASSETS button; it makes OnGUI draw nothing but poll completion, and makes
    /// LoadingCompleted chain through mAutomaticTasks.
    /// </summary>
    private bool mAutomatic = false;

    public void Start()
    {
        // Hooks this instance into the static completion event that CheckLoadingCompletion raises.
        CMSVerify.RegisterLoadingCompletedHandler(this.LoadingCompleted);
        Debug.Log(GameSettings.serverIP);
        inputURL = GameSettings.serverIP;
        // The port is fixed; if the connection fails CreateSession leaves mSession null.
        CreateSession(inputURL, 8182);

        environmentData = new GSFClientEnvironmentData();
        environmentData.unityVersion = Application.unityVersion;
        environmentData.userAgent = "xxxxxx";
        environmentData.screenResolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
        environmentData.machineOs = SystemInfo.operatingSystem;
        environmentData.userTime = DateTime.Now;
        environmentData.utcOffsetInMinutes = 30;
        environmentData.ipAddress = Network.player.ipAddress;

        mActive = true;

        if (mAutomatic)
        {
            mAutomaticTasks.Add(mZonesTask);
            mAutomaticTasks.Add(mInventoryTask);
            mAutomaticTasks.Add(mNPCsTask);
            mAutomaticTasks.Add(mQuestsTask);

            mNextAutomaticTask = 0;
            
            string uuid = string.Empty;
            UserServiceCall(UserMessageType.GSF_LOGIN, new GSFLoginSvc.GSFRequest(username, password, sitePin, mLanguageID, token, environmentData, uuid, 0, GameSettings.cnl), new GSFSession.CallResponseHandler(this.LoginResponseHandler), new GSFSession.CallErrorHandler(this.ErrorHandler));
        }
    }

    public void OnDisable()
    {
        Debug.Log("^^^^^^^^^^^^ OnDisable ^^^^^^^^^^^");
        mActive = true;
    }

    /// <summary>
    /// Opens a session only when none exists; on a failed connect it returns without storing
    /// anything, so a later call can try again.
    /// </summary>
    public void CreateSession(string remoteServerIP, int remoteServerPort)
    {
        if (mSession == null)
        {
            GSFSession session = new GSFSession(remoteServerIP, remoteServerPort, new GSFBidirectionalSocketTransport(), new GSFBitProtocolCodec(new AWMessageFactory()));
            // SessionOpenHandler stores the same session in mSession when the ConnectionOpen event
            // fires.
            session.ConnectionOpen += SessionOpenHandler;
            ConnectionResult result = session.Open(remoteServerIP, remoteServerPort);

            if (result.Status == ConnectionResultStatus.FailedToConnect)
                return;

            // One Update right after opening; later ones come from this component's Update every
            // frame.
            session.Update();
            mSession = session;
        }
    }

    public void CloseSession()
    {
        if (mSession != null)
        {
            Debug.Log("^^^^^^^^^^ SESSION CLOSING NOW! ^^^^^^^^^");
            mSession.Close();
            mSession = null;
        }
    }

    public void SetServiceSession(GSFSession session)
    {
        mSession = session;
    }

    private void SessionOpenHandler(GSFSession session)
    {
        SetServiceSession(session);
    }

    /// <summary>
    /// Runs after a successful login: clears the dump summary, keeps the player and delivery URL,
    /// then loads the asset maps, wiring each task's ResponseHandler into the map loader; the null
    /// slots get no handler.
    /// </summary>
    private void LoginResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        CMSDump.ClearSummary();

        mLoginResponse = (GSFLoginSvc.GSFResponse)response.Body;
        mPlayer = mLoginResponse.player;
        mAssetDeliveryURL = mLoginResponse.assetDeliveryURL;

        LoadAssetMapsTask loadAssetMaps = new LoadAssetMapsTask(OnFinishLoadingAllAssetMaps,
                                mPlayer.oid,
                                mPlayer.activePlayerAvatar.oid,
                                null,
                                new GSFSession.CallResponseHandler(this.mSiteframeTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mZonesTask.ResponseHandler),
                                null,
                                new GSFSession.CallResponseHandler(this.mInventoryTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mNPCsTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mQuestsTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mMazePiecesTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mAvatarsTask.ResponseHandler),
                                new GSFSession.CallResponseHandler(this.mBuildingsTask.ResponseHandler));

        loadAssetMaps.Run();
    }

    /// <summary>
    /// Callback of LoadAssetMapsTask; setting mAssetMapsLoaded switches OnGUI from the login form
    /// to the task buttons, and in automatic mode the site frame task starts at once.
    /// </summary>
    private void OnFinishLoadingAllAssetMaps()
    {
        Debug.Log("--- ASSET MAPS LOADED ---");
        mAssetMapsLoaded = true;
        if (mAutomatic)
        {
            startEnabled = false;
            mCurrentTask = mSiteframeTask;
            mSiteframeTask.LoadQuestsAssets();
        }
    }

    /// <summary>
    /// Gives the open session its per-frame Update call; does nothing before a session exists.
    /// </summary>
    public void Update()
    {
        if (mSession != null)
        {
            mSession.Update();
        }
    }

    /// <summary>
    /// CloseSession does nothing when no session is open, so this is harmless after a failed
    /// connect.
    /// </summary>
    void OnDestroy()
    {
        CloseSession();
    }

    /// <summary>
    /// Every server request, including those of the TaskStep classes, is sent to the user server
    /// through this method.
    /// </summary>
    public void UserServiceCall(int userMessageType, GSFService.GSFRequest request, GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler)
    {
        session.SendMessage(ServiceClass.UserServer, userMessageType, request, handler, errorHandler);
    }
    
    public virtual void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    private string GetDumpName(GSFAsset asset)
    {
        return asset.resName;
    }

    /// <summary>
    /// Converts a finished download by asset type name and writes it to the current task's dump
    /// folder. hasAssets is set only for types read from an asset bundle (animation, font and the
    /// prefab or scene group), telling the caller to unload the bundle. Text types become a
    /// TreeNode and image types return the texture. Audio and Game_Layout return null with no dump.
    /// Unknown types and any exception are logged as errors and also yield null.
    /// </summary>
    private object GetAssetFromWWW(WWW wwwObj, GSFAsset asset, string dumpFolder, out bool hasAssets)
    {
        string assetType = asset.assetTypeName;
        string url = CMSVerify.mAssetDeliveryURL + asset.cdnId;
        hasAssets = false;
        TreeNode root = null;

        CMSVerify.activeDownloadUrls.Remove(url);

        // With onlyErrorLog on, which is the default, successful loads write nothing to the log or
        // the dump.
        if (!onlyErrorLog)
        {
            string log = assetType + ": " + asset.resName + " asset: " + url;
            Debug.Log(log);
            mCurrentTask.Dump.Write(dumpFolder, assetType, "\r\nLoading: " + log);
        }

        try
        {
            switch (assetType)
            {
                case "Animation_Unity3D":
                    // The raw bundle bytes are dumped before the animations are loaded, so the
                    // file exists even if loading throws.
                    mCurrentTask.Dump.WriteBinary(dumpFolder, assetType, GetDumpName(asset), ".dat", wwwObj.bytes, asset.cdnId, cdnidFormat);
                    hasAssets = true;
                    return wwwObj.assetBundle.LoadAllAssets(typeof(Animation));

                case "Text":
                case "Config_Text":
                case "Treenode":
                case "LocalizedText":
                case "Localized_Data":
                case "Relationship_Text":
                    root = TreeNode.FromBytes(wwwObj.bytes);
                    if (!onlyErrorLog)
                    {
                        string log = "URL: " + url + "    " + root.ToString();
                        if (!string.IsNullOrEmpty(asset.resName))
                        {
                            log = "ASSET: " + asset.resName + "  " + log;
                        }
                        Debug.Log("TEXT CONTENT: " + log);
                    }
                    mCurrentTask.Dump.WriteTreeNode(dumpFolder, assetType, GetDumpName(asset), root, asset.cdnId, cdnidFormat);
                    return root;

                case "Textures":
                case "Icon":
                case "Help_Guide_Image":
                case "Free_Play_Ad":
                case "Images":
                case "Level_Up_Image":
                    mCurrentTask.Dump.WriteBinary(dumpFolder, assetType, GetDumpName(asset), ".png", wwwObj.bytes, asset.cdnId, cdnidFormat);
                    return wwwObj.texture;

                case "Font_Unity3D":
                    mCurrentTask.Dump.WriteBinary(dumpFolder, assetType, GetDumpName(asset), ".otf", wwwObj.bytes, asset.cdnId, cdnidFormat);
                    hasAssets = true;
                    return wwwObj.assetBundle.mainAsset as Font;

                case "Prefab_Unity3D":
                case "Preload_PrefabUnity3D":
                case "Movie_Unity3D":
                case "Scene_Unity3D":
                case "Conditional_Prefab_Unity3d":
                case "zone_scene":
                case "Location_Unity3D":
                case "Nix_Animation_Unity3D":
                    // A missing bundle is recorded in the type's dump file and in the summary, and
                    // the asset is skipped.
                    if (wwwObj.assetBundle == null)
                    {
                        string log = "Asset bundle of " + asset.resName + " is null. Path: " + url;
                        Debug.LogError(log);
                        mCurrentTask.Dump.WriteError(dumpFolder, assetType, log);
                        // The summary points at the type's log file, e.g.
                        // MainFolder\Zones\Prefab_Unity3D.txt for dumpFolder Zones and type
                        // Prefab_Unity3D.
                        CMSDump.WriteSummaryError(log + "\r\nPath: " + mCurrentTask.Dump.MainFolder + "\\" + dumpFolder + "\\" + asset.assetTypeName + ".txt");
                        return null;
                    }
                    mCurrentTask.Dump.WriteBinary(dumpFolder, assetType, GetDumpName(asset), ".unity3d", wwwObj.bytes, asset.cdnId, cdnidFormat);
                    hasAssets = true;
                    return wwwObj.assetBundle.mainAsset;

                case "Audio":
                case "Game_Layout":
                    // These types are downloaded but neither dumped nor converted; they reach the
                    // null return at the end.
                    break;

                default:
                    string message = "Asset type name could not be found: " + assetType;
                    Debug.LogError(message + "\r\nPath: " + mCurrentTask.Dump.MainFolder + "\\" + dumpFolder + "\\" + asset.assetTypeName + ".txt");
                    CMSDump.WriteSummaryError(message);
                    mCurrentTask.Dump.WriteError(dumpFolder, assetType, message);
                    return null;
                }
        // end Try
        }
        catch (Exception e)
        {
            // Only the exception type is recorded, not its message.
            string info = "Something went wrong in getting asset from WWW: " + asset.resName + "(" + asset.cdnId + ") ::: " + e.GetType();
            Debug.LogError(info);
            mCurrentTask.Dump.WriteError(dumpFolder, asset.assetTypeName, info);
            CMSDump.WriteSummaryError(info + "\r\nPath: " + mCurrentTask.Dump.MainFolder + "\\" + dumpFolder + "\\" + asset.assetTypeName + ".txt");
        }

        return null;
    }

    /// <summary>
    /// Coroutine for one asset: marks its cdnId active, waits for a free download slot, downloads,
    /// converts with GetAssetFromWWW, then removes the cdnId so CheckLoadingCompletion can detect
    /// the end of loading.
    /// </summary>
    IEnumerator LoadAssetFromWeb(GSFAsset asset, string dumpFolder)
    {
        // Added before the first yield; StartCoroutine runs the body up to that yield at once, so
        // AddContent sees a non-empty list right after starting a download.
        CMSVerify.activeDownloadUrls.Add(asset.cdnId);
        WWW www = null;
 
        // While all slots are taken, wait one frame at a time until a finished download gives one
        // back.
        while (wwwCount == 0)
        {
            yield return null;
        }

        wwwCount--;
        www = new WWW(mAssetDeliveryURL+asset.cdnId);
        yield return www;

        bool hasAssets = false;
        object assetObj = null;
        try
        {
            assetObj = GetAssetFromWWW(www, asset, dumpFolder, out hasAssets);
            wwwCount++;
        }
        catch (Exception e)
        {
            string info = "Something went wrong in downloading asset " + asset.resName + "(" + asset.cdnId + ") ::: " + e.GetType();
            Debug.LogError(info);
            mCurrentTask.Dump.WriteError(dumpFolder, asset.assetTypeName, info);
            CMSDump.WriteSummaryError(info + "\r\nPath: " + mCurrentTask.Dump.MainFolder + "\\" + dumpFolder + "\\" + asset.assetTypeName + ".txt");
        }
        CMSVerify.activeDownloadUrls.Remove(asset.cdnId);

        // When releasing is on, the converted object is destroyed (true allows destroying assets),
        // a bundle is unloaded together with all objects loaded from it, the WWW is disposed, and
        // the cdnId is forgotten so the asset can be requested again without the duplicate
        // warning.
        if (releasedAfterLoading && www != null)
        {
            if ((assetObj != null) && (assetObj is UnityEngine.Object))
            {
                DestroyImmediate((UnityEngine.Object)assetObj, true);
            }
            if (hasAssets)
            {
                www.assetBundle.Unload(true);
            }
            www.Dispose();
            www = null;
            if (mLoadedUrls.ContainsKey(asset.cdnId))
                mLoadedUrls.Remove(asset.cdnId);
        }
    }

    /// <summary>
    /// Raises the event only when no download is active; OnGUI calls this on every GUI pass during
    /// a load, so it may fire repeatedly while the list stays empty.
    /// </summary>
    public static void CheckLoadingCompletion()
    {
        if ((activeDownloadUrls.Count == 0) &&
            (OnLoadingCompleted != null))
        {
            OnLoadingCompleted();
        }
    }

    public static void RegisterLoadingCompletedHandler(LoadingCompletedHandler callback)
    {
        OnLoadingCompleted += callback;
    }

    public static void UnregisterLoadingCompletedHandler(LoadingCompletedHandler callback)
    {
        OnLoadingCompleted -= callback;
    }
    /// <summary>
    /// Starts a download for each non-null asset in the map, or only in the entry named by key when
    /// key is non-empty. A cdnId already in mLoadedUrls is not fetched again; a warning goes to the
    /// log, dump and summary instead. If nothing is active afterwards, e.g. the map was empty or
    /// every asset was a duplicate, completion runs at once. The result is always true.
    /// </summary>
    public bool AddContent(Dictionary<string, List<GSFAsset>> assetMap, string key, string dumpFolder)
    {
        foreach (var pair in assetMap)
        {
            if (pair.Value != null)
            {
                if (String.IsNullOrEmpty(key) || (pair.Key == key))
                {
                    foreach (GSFAsset asset in pair.Value)
                    {
                        if (asset == null)
                            continue;
                        if (!mLoadedUrls.ContainsKey(asset.cdnId))
                        {
                            mLoadedUrls[asset.cdnId] = 1;
                            StartCoroutine(LoadAssetFromWeb(asset, dumpFolder));
                        }
                        else
                        {
                            string warningMessage = "Asset bundle was loaded before. URL: " + CMSVerify.mAssetDeliveryURL + asset.cdnId;
                            Debug.LogWarning(warningMessage);
                            mCurrentTask.Dump.WriteWarning(dumpFolder, asset.assetTypeName, warningMessage);
                            CMSDump.WriteSummaryWarning(warningMessage + "\r\nPath: " + mCurrentTask.Dump.MainFolder + "\\" + dumpFolder + "\\" + asset.assetTypeName + ".txt");
                        }
                    }
                }
            }
        }
        if (CMSVerify.activeDownloadUrls.Count == 0)
        {
            this.LoadingCompleted();
        }
        return true;
    }

    /// <summary>
    /// Finishes the current task and, in automatic mode, starts the next queued one. With six
    /// queued tasks: after the site frame task, index 0 (zones) starts and the index becomes 1;
    /// once the sixth has started the index is 6, equal to the count, so nothing further starts.
    /// With no current task it falls back to LoadingCompletedGeneral.
    /// </summary>
    private void LoadingCompleted()
    {
        if (mCurrentTask != null)
        {
            mCurrentTask.LoadingCompleted();

            if (mAutomatic && (mNextAutomaticTask < mAutomaticTasks.Count))
            {
                mCurrentTask = mAutomaticTasks[mNextAutomaticTask++];
                startEnabled = false;
                mCurrentTask.LoadQuestsAssets();
            }
        }
        else
        {
            this.LoadingCompletedGeneral();
        }
    }

    /// <summary>
    /// Marks the tool idle so OnGUI shows the task buttons again, and quits once an automatic run
    /// has started its last queued task.
    /// </summary>
    public void LoadingCompletedGeneral()
    {
        startEnabled = true;
        Debug.Log(" -------- LOADING IS COMPLETED --------");

        if (mAutomatic && mNextAutomaticTask == mAutomaticTasks.Count)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Shows the quest button again with a new label; OnGUI hides it while the name is empty.
    /// </summary>
    public void LoadingOneQuestComplited()
    {
        questButtonName = "Load Next Quest";
    }

    /// <summary>
    /// Automatic runs draw no GUI at all and only poll completion while busy. Otherwise shows
    /// login until the maps load, a loading state while busy, and the task buttons when idle.
    /// </summary>
    void OnGUI()
    {
        if (mAutomatic)
        {
            if (!startEnabled)
                CheckLoadingCompletion();
            return;
        }

        // Until the asset maps arrive only the login form is drawn; the Connect request appends
        // GameSettings.clickid to the channel value.
        if (!mAssetMapsLoaded)
        {
            // Connect and Login 
            GUI.Label(new Rect(10, 10, 100, 20), "User name:");
            username = GUI.TextField(new Rect(10, 30, 100, 20), username, 25);

            GUI.Label(new Rect(150, 10, 100, 20), "Password:");
            password = GUI.TextField(new Rect(150, 30, 100, 20), password, 25);

            if (GUI.Button(new Rect(10, 100, 150, 20), "Connect"))
            {
                string uuid = string.Empty;
                UserServiceCall(UserMessageType.GSF_LOGIN, new GSFLoginSvc.GSFRequest(username, password, sitePin, mLanguageID, token, environmentData, uuid, 0, GameSettings.cnl + GameSettings.clickid), new GSFSession.CallResponseHandler(this.LoginResponseHandler), new GSFSession.CallErrorHandler(this.ErrorHandler));
            }
            return;
        }

        // While a load runs, completion is polled on every GUI pass; the quest buttons appear only
        // while questButtonName is non-empty.
        if (!startEnabled)
        {
            GUI.Button(new Rect(0, 150, 150, 20), "Loading...");

            CheckLoadingCompletion();

            if (questButtonName != string.Empty)
            {
                if (GUI.Button(new Rect(0, 170, 200, 20), questButtonName))
                {
                    // Clearing the name hides both buttons until LoadingOneQuestComplited sets it
                    // again.
                    questButtonName = string.Empty;
                    mQuestsTask.LoadCurrentQuestsAsset();
                }
                if (GUI.Button(new Rect(220, 170, 200, 20), "Loading All Quests"))
                { 
                    questButtonName = string.Empty;
                    mQuestsTask.LoadQuestsAssets();
                }
            }
            return;
        }

        // The toggles are drawn only when idle, so the options cannot change during a load.
        onlyErrorLog = GUI.Toggle(new Rect(25, 275, 120, 20), onlyErrorLog, "Only errors log");
        cdnidFormat = GUI.Toggle(new Rect(25, 300, 120, 20), cdnidFormat, "cdnid format");
        releasedAfterLoading = GUI.Toggle(new Rect(25, 325, 200, 20), releasedAfterLoading, "Released after loading");

        GUI.Label(new Rect(25, 0, 200, 20), "Load assets of:");

        if (GUI.Button(new Rect(25, 25, 200, 20), "Site Frame"))
        {
            Debug.Log("Starts Site Frame Loading ............");
            startEnabled = false;
            mCurrentTask = mSiteframeTask;
            mSiteframeTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 50, 200, 20), "All Zones"))
        {
            Debug.Log("Starts All Zone Assets Loading ............");
            startEnabled = false;
            mCurrentTask = mZonesTask;
            mZonesTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 75, 200, 20), "Player Inventory"))
        {
            Debug.Log("Starts Player Inventory Assets Loading ............");
            startEnabled = false;
            mCurrentTask = mInventoryTask;
            mInventoryTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 100, 200, 20), "NPCs"))
        {
            Debug.Log("Starts Player NPCs Assets Loading ............");
            startEnabled = false;
            mCurrentTask = mNPCsTask;
            mNPCsTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 125, 200, 20), "Quests"))
        {
            Debug.Log("Starts Quests Loading ............");
            startEnabled = false;
            mCurrentTask = mQuestsTask;
            // This button starts no download itself; the label makes the loading branch offer
            // loading the first quest or all quests.
            questButtonName = "Load First Quest";
        }
        if (GUI.Button(new Rect(25, 150, 200, 20), "Maze Pieces"))
        {
            Debug.Log("Starts Maze Pieces Loading ............");
            startEnabled = false;
            mCurrentTask = mMazePiecesTask;
            mMazePiecesTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 175, 200, 20), "Avatars"))
        {
            Debug.Log("Starts Avatars Loading ............");
            startEnabled = false;
            mCurrentTask = mAvatarsTask;
            mAvatarsTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 200, 200, 20), "Buildings"))
        {
            Debug.Log("Starts Buildings Loading ............");
            startEnabled = false;
            mCurrentTask = mBuildingsTask;
            mBuildingsTask.LoadQuestsAssets();
        }
        if (GUI.Button(new Rect(25, 225, 200, 20), "OID List"))
        {
            Debug.Log("Starts OID List Loading ............");
            startEnabled = false;
            mCurrentTask = mOidListTask;
            mOidListTask.LoadQuestsAssets();
        }
        // Queues six tasks to follow the site frame task, which starts now; the buildings and OID
        // list tasks are not part of this run.
        if (GUI.Button(new Rect(25, 250, 200, 20), "ALL ASSETS"))
        {
            mAutomaticTasks.Clear();
            mAutomaticTasks.Add(mZonesTask);
            mAutomaticTasks.Add(mInventoryTask);
            mAutomaticTasks.Add(mNPCsTask);
            mAutomaticTasks.Add(mQuestsTask);
            mAutomaticTasks.Add(mMazePiecesTask);
            mAutomaticTasks.Add(mAvatarsTask);

            mNextAutomaticTask = 0;
            
            mAutomatic = true;
            startEnabled = false;
            mCurrentTask = mSiteframeTask;
            mSiteframeTask.LoadQuestsAssets();
        }
    }

    public int selGridInt = 0;
    public string[] radioNames = new string[] { "1", "2", "3", "4", "5" };

    private int sitePin = 1234;
    private GSFOID mLanguageID = new GSFOID(1048628L);
    private string token = "Token";
    private string username = "testuser";
    private string password = "<password>";
    private string inputURL = string.Empty;

    /// <summary>
    /// True when idle; every task start sets it false, and LoadingCompletedGeneral sets it back.
    /// </summary>
    private bool startEnabled = true;
    private bool onlyErrorLog = true;
    private bool cdnidFormat = true;
    /// <summary>
    /// When on, each asset and its bundle are released right after processing, and its cdnId may be
    /// loaded again.
    /// </summary>
    private bool releasedAfterLoading = true;

    private SiteframeTask mSiteframeTask = new SiteframeTask();
    private ZonesTask mZonesTask = new ZonesTask();
    private InventoryTask mInventoryTask = new InventoryTask();
    private NPCsTask mNPCsTask = new NPCsTask();
    private QuestsTask mQuestsTask = new QuestsTask();
    private MazePiecesTask mMazePiecesTask = new MazePiecesTask();
    private AvatarsTask mAvatarsTask = new AvatarsTask();
    private BuildingsTask mBuildingsTask = new BuildingsTask();
    private OidListTask mOidListTask = new OidListTask();
    /// <summary>
    /// Tasks run one after another in automatic mode, consumed in order through mNextAutomaticTask.
    /// </summary>
    private List<LoadAssetsTask> mAutomaticTasks = new List<LoadAssetsTask>();

    /// <summary>
    /// Label of the quest button; empty hides it.
    /// </summary>
    private string questButtonName = string.Empty;

    public delegate void LoadingCompletedHandler();
}

/*
 * Loaders that take content records from server responses, or from a local list of OIDs, and
 * register each record's asset map with CMSVerify.Instance.AddContent under a name derived from
 * it. ResponseHandler forwards each response to a subclass's ResponseHandlerCallback, which keeps
 * the body in a field. LoadQuestsAssets therefore has to run after that response and returns false
 * while the field is still null. Each constructor creates the task's CMSDump, which callers read
 * through Dump; every task except OidListTask clears it at the start of a pass. LoadingCompleted
 * reports to CMSVerify, except that OidListTask holds the report until its batches finish and
 * QuestsTask uses each completion to request the next debug quest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers building assets from a get-all-buildings response, naming each after its first Unity
/// prefab or, failing that, its oid.
/// </summary>
class BuildingsTask : LoadAssetsTask
{
    /// <summary>
    /// Null until a response of the expected type arrives; LoadQuestsAssets refuses to run while it
    /// is null.
    /// </summary>
    private List<GSFBuilding> mBuildings;

    public BuildingsTask()
    {
        dump = new CMSDump("Buildings");
    }

    /// <summary>
    /// Only a GSFGetAllBuildingsSvc response replaces the list; any other body is logged and leaves
    /// mBuildings as it was.
    /// </summary>
    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("BuildingsTask.ResponseHandlerCallback");
        if (response.Body is GSFGetAllBuildingsSvc.GSFResponse)
        {
            GSFGetAllBuildingsSvc.GSFResponse GSResponse = (GSFGetAllBuildingsSvc.GSFResponse)response.Body;
            mBuildings = GSResponse.buildings;
        }
        else
        {
            Debug.LogError("CMSVerify: response.Body is not GSFGetBuildObjectsSvc.GSFResponse");
        }
    }

    /// <summary>
    /// Returns false only when no building list has been received. A failed AddContent is logged
    /// and the loop goes on, so the result stays true; a building with a null asset map is named
    /// and logged but adds nothing.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mBuildings == null)
        {
            Debug.LogError("Buildings asset map is not loaded");
            return false;
        }
        Debug.Log("Starts Building Assets Loading ............ " + mBuildings.Count);
        dump.Clear();

        foreach (GSFBuilding building in mBuildings)
        {
            // The name is worked out before the asset map test, so a building without assets logs
            // its oid as its name.
            string assetName = GetAssetName(building);
            Debug.Log(string.Format("Asset Name = {0}, {1}", assetName, building.oid));
            if (building.assetMap != null) 
                if (!CMSVerify.Instance.AddContent(building.assetMap, null, assetName))
                    Debug.LogError(string.Format("ERROR: Failed to load avatar asset: name = {0}, {1}", assetName, building.oid));
        }
        return true;
    }

    /// <summary>
    /// Returns the first non-empty resName under "Prefab_Unity3D" without its ".unity3d" suffix;
    /// the oid string is returned when the key is missing or every resName is empty.
    /// </summary>
    public string GetAssetName(GSFBuilding pa)
    {
        // any asset
        if (pa.assetMap != null && pa.assetMap.ContainsKey("Prefab_Unity3D"))
        {
            foreach (GSFAsset asset in pa.assetMap["Prefab_Unity3D"])
            {
                string str = asset.resName;
                if (!string.IsNullOrEmpty(str))
                {
                    // The suffix is searched in a lowercased copy but cut from the unchanged
                    // string, so the kept part keeps its casing: "Castle_01.Unity3d" finds
                    // ".unity3d" at index 9 and returns "Castle_01".
                    str = str.Substring(0, str.ToLower().LastIndexOf(".unity3d"));
                    return str;
                }
            }
        }
        return pa.oid.ToString();
    }
}

/// <summary>
/// Registers the asset map of each inventory item in a get-inventory-objects response, under the
/// item's own name.
/// </summary>
class InventoryTask : LoadAssetsTask
{
    private List<GSFPlayerItem> mItemList;

    public InventoryTask()
    {
        dump = new CMSDump("Inventory");
    }

    /// <summary>
    /// The body is cast with no type test, so it must be a GSFGetInventoryObjectsSvc response.
    /// </summary>
    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("InventoryObjectsResponseHandler response");
        GSFGetInventoryObjectsSvc.GSFResponse resp = (GSFGetInventoryObjectsSvc.GSFResponse)response.Body;
        mItemList = resp.playerItems;
    }

    /// <summary>
    /// Returns false only when no item list has been received; per-item failures are logged and do
    /// not change the result.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mItemList == null)
        {
            Debug.LogError("Inventory asset map is not loaded");
            return false;
        }
        dump.Clear();

        Debug.Log(".... All Player Items Loading  ....");
        foreach (GSFPlayerItem item in mItemList)
        {
            // A null entry is logged, while an entry whose item is null is skipped without a log.
            if (item == null)
            {
                Debug.LogError("ERROR: pItem is null");
            }
            else
            {
                if (item.item == null)
                {
                    continue;
                }

                if (!CMSVerify.Instance.AddContent(item.item.assetMap, null, item.item.name))
                {
                    Debug.LogError("ERROR: Failed to load item " + item.item.name);
                }
            }
        }

        return true;
    }
}


/// <summary>
/// Base for the loaders. A subclass stores its server data in ResponseHandlerCallback and registers
/// assets in LoadQuestsAssets. It may override LoadingCompleted to hold back the completion report.
/// </summary>
abstract class LoadAssetsTask
{
    /// <summary>
    /// Assigned by every subclass constructor and exposed through Dump.
    /// </summary>
    protected CMSDump dump;

    protected abstract void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext);

    /// <summary>
    /// Called once the data is available; returns false when the data the task needs is missing.
    /// </summary>
    public abstract bool LoadQuestsAssets();

    protected LoadAssetsTask() 
    { 
    }

    public CMSDump Dump { get { return dump; } }

    /// <summary>
    /// Matches the session's response-handler signature so it can be passed as a callback; the
    /// session is dropped and an empty array replaces the received viewContext.
    /// </summary>
    public void ResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        ResponseHandlerCallback(response, request, new object[0] { });
    }

    /// <summary>
    /// Reports general completion to CMSVerify; OidListTask and QuestsTask reach this only at the
    /// end of their own sequences.
    /// </summary>
    public virtual void LoadingCompleted()
    {
        CMSVerify.Instance.LoadingCompletedGeneral();
    }
}


/// <summary>
/// Registers the asset map of the maze piece behind each player build object. Naming follows
/// BuildingsTask but reads pbo.mazePiece, which has to be set on every entry.
/// </summary>
class MazePiecesTask : LoadAssetsTask
{
    private List<GSFPlayerBuildObject> mPlayerBuildObjects;

    public MazePiecesTask()
    {
        dump = new CMSDump("MazePieces");
    }

    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("MazePiecesTask.ResponseHandlerCallback");
        // Only this response type replaces the list; any other body is logged and the list is left
        // unchanged.
        if (response.Body is GSFGetBuildObjectsSvc.GSFResponse)
        {
            GSFGetBuildObjectsSvc.GSFResponse GSResponse = (GSFGetBuildObjectsSvc.GSFResponse)response.Body;
            mPlayerBuildObjects = GSResponse.playerBuildObjects;
        }
        else
        {
            Debug.LogError("CMSVerify: response.Body is not GSFGetBuildObjectsSvc.GSFResponse");
        }
    }

    /// <summary>
    /// Returns false only when no build objects were received; the info log shows the build
    /// object's oid, the error log the maze piece's oid.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mPlayerBuildObjects == null)
        {
            Debug.LogError("Maze pieces asset map is not loaded");
            return false;
        }
        Debug.Log("Starts Maze Pieces Assets Loading ............ " + mPlayerBuildObjects.Count);
        dump.Clear();

        foreach (GSFPlayerBuildObject pbo in mPlayerBuildObjects)
        {
            string assetName = GetAssetName(pbo);
            Debug.Log(string.Format("Asset Name = {0}, {1}", assetName, pbo.oid));
            if (pbo.mazePiece.assetMap != null)
                if (!CMSVerify.Instance.AddContent(pbo.mazePiece.assetMap, null, assetName))
                    Debug.LogError(string.Format("ERROR: Failed to load maze piece: name = {0}, {1}", assetName, pbo.mazePiece.oid));
        }
        return true;
    }

    /// <summary>
    /// Same rule as BuildingsTask.GetAssetName applied to the maze piece: the first non-empty
    /// "Prefab_Unity3D" resName cut before its last ".unity3d" in any case, else the maze piece's
    /// oid.
    /// </summary>
    public string GetAssetName(GSFPlayerBuildObject pbo)
    {
        // any asset
        if (pbo.mazePiece.assetMap != null && pbo.mazePiece.assetMap.ContainsKey("Prefab_Unity3D"))
        {
            foreach (GSFAsset asset in pbo.mazePiece.assetMap["Prefab_Unity3D"])
            {
                string str = asset.resName;
                if (!string.IsNullOrEmpty(str))
                {
                    str = str.Substring(0, str.ToLower().LastIndexOf(".unity3d"));
                    return str;
                }
            }
        }
        return pbo.mazePiece.oid.ToString();
    }
}

/// <summary>
/// Registers the asset map of each NPC in a player-NPCs response under a short name taken from its
/// prefab.
/// </summary>
class NPCsTask : LoadAssetsTask
{
    private List<GSFNPC> mNPCs;

    public NPCsTask()
    {
        dump = new CMSDump("NPCs");
    }

    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("PlayerNPCResponseHandler response");
        GSFGetPlayerNpcsSvc.GSFResponse resp = (GSFGetPlayerNpcsSvc.GSFResponse)response.Body;
        mNPCs = resp.npcs;
    }

    /// <summary>
    /// Returns false only when no NPC list has been received. Null entries are logged. NPCs without
    /// an asset map are skipped before naming, which lets GetNpcName read assetMap without its own
    /// null test.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mNPCs == null)
        {
            Debug.LogError("Player NPCs asset map is not loaded");
            return false;
        }
        Debug.Log("Starts Player NPCs Assets Loading ............ " + mNPCs.Count);
        dump.Clear();

        foreach (GSFNPC npc in mNPCs)
        {
            if (npc == null)
            {
                Debug.LogError("ERROR: NPC is null");
            }
            else
            {
                if (npc.assetMap == null)
                {
                    continue;
                }
                string name = GetNpcName(npc);
                Debug.Log(npc.oid + " " + name);
                if (!CMSVerify.Instance.AddContent(npc.assetMap, null, name))
                {
                    Debug.LogError("ERROR: Failed to load NPC " + npc.oid);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Takes the first non-empty "Prefab_Unity3D" resName that does not contain "mountingpoints" in
    /// any case. It strips an "NPC_" and then an "NPC" prefix and removes ".unity3d" or ".unity3D":
    /// "NPC_Baker.unity3d" gives "Baker" and "NPCGuard.unity3D" gives "Guard". The oid string is
    /// used when no asset qualifies.
    /// </summary>
    private string GetNpcName(GSFNPC npc)
    {
        if (npc.assetMap.ContainsKey("Prefab_Unity3D"))
        {
            foreach (GSFAsset asset in npc.assetMap["Prefab_Unity3D"])
            {
                string str = asset.resName;
                if (!string.IsNullOrEmpty(str))
                {
                    if (str.ToLower().Contains("mountingpoints"))
                    {
                        continue;
                    }
                    // The two prefix tests run in turn on the same string, so
                    // "NPC_NPCBaker.unity3d" loses both and becomes "Baker"; both are
                    // case-sensitive, so "npc_Baker" keeps its prefix.
                    if (str.StartsWith("NPC_"))
                    {
                        str = str.Substring("NPC_".Length);
                    }
                    if (str.StartsWith("NPC"))
                    {
                        str = str.Substring("NPC".Length);
                    }
                    // Only these two spellings of the suffix are removed; ".Unity3d" would stay in
                    // the name.
                    str = str.Replace(".unity3d", string.Empty);
                    str = str.Replace(".unity3D", string.Empty);
                    return str;
                }
            }
        }
        return npc.oid.ToString();
    }
}


/// <summary>
/// Loads assets for OIDs listed one per line in OIDList.txt, asking the server for them ten at a
/// time and waiting for each batch's response before sending the next.
/// </summary>
class OidListTask : LoadAssetsTask
{
    /// <summary>
    /// OIDs per GET_ASSETS_BY_OIDS request.
    /// </summary>
    private const int cBatchSize = 10;
    /// <summary>
    /// A relative path, so StreamReader resolves it against the process's current directory.
    /// </summary>
    private const string cListFile = "OIDList.txt";
    private const string cListFolder = "OIDListAssets";

    /// <summary>
    /// Index in mOids where the next batch starts.
    /// </summary>
    private int mOffset;
    /// <summary>
    /// False while batches are outstanding; LoadingCompleted passes through to the base only when
    /// it is true.
    /// </summary>
    private bool mAssetsLoaded;
    private List<GSFOID> mOids = new List<GSFOID>();

    public OidListTask()
    {
        dump = new CMSDump(cListFolder);
    }

    /// <summary>
    /// Nothing to store: the OIDs come from the list file, not from a response.
    /// </summary>
    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    /// <summary>
    /// Restarts at the first OID, rereads the file and sends the first batch. A file that reads
    /// without error but yields no OIDs marks the task loaded and returns true. A read error marks
    /// it loaded and returns false. The dump is not cleared here.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        mOffset = 0;

        bool isOk = ReadOids();
        if (isOk && (mOids.Count > 0))
        {
            mAssetsLoaded = false;
            LoadAssetsBatch();
        }
        else
        {
            mAssetsLoaded = true;
        }

        return isOk;
    }

    void LoadAssetsBatch()
    {
        // With 23 OIDs the batches hold 10, 10 and 3; the next call computes Min(10, 23 - 30) =
        // -7, which ends the chain and marks the task loaded.
        int batchCount = Math.Min(cBatchSize, mOids.Count - mOffset);
        if (batchCount > 0)
        {
            List<GSFOID> oidList = mOids.GetRange(mOffset, batchCount);
            // The offset grows by the full batch size even for a short last batch, which is why
            // the count above can go negative.
            mOffset += cBatchSize;
            CMSVerify.Instance.UserServiceCall(GSFUserMessageTypes.GET_ASSETS_BY_OIDS, new GSFGetAssetsByOIDsSvc.GSFRequest(oidList), OidAssetsHandler, OidAssetsErrorHandler);


        }
        else
        {
            mAssetsLoaded = true;
        }
    }

    /// <summary>
    /// Calls made while batches are outstanding are ignored; only a call after the last batch, or
    /// after a failed request, reaches CMSVerify.
    /// </summary>
    public override void LoadingCompleted()
    {
        if (mAssetsLoaded)
        {
            base.LoadingCompleted();
        }
    }

    //////////////////////////////////////////////////////////////////////////
    bool ReadOids()
    {
        // Starts true so that failing to open the file skips reading and returns false.
        bool isError = true;
        System.IO.StreamReader reader = null;
        // The list is rebuilt from the file on each call, not appended to.
        mOids.Clear();

        // Open OID list file
        try
        {
            reader = new System.IO.StreamReader(cListFile);
            isError = false;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Failed to open file " + cListFile + " - " + e.Message);
        }

        // Read OIDs into list
        if (!isError)
        {
            string line = null;
            do
            {
                try
                {
                    // Set before each read and cleared only after the line is handled, so an
                    // exception from ReadLine ends the loop with an error result.
                    isError = true;
                    line = reader.ReadLine();
                    if (line != null)
                    {
                        long oid = 0;
                        // Lines that do not parse as a long, blank ones included, are logged and
                        // skipped without failing the read; leading and trailing whitespace is
                        // accepted by the default parse.
                        if (long.TryParse(line, out oid))
                        {
                            mOids.Add(new GSFOID(oid));
                        }
                        else
                        {
                            Debug.LogError("Bad OID (" + line + ") in file " + cListFile + " - skipped");
                        }
                    }
                    isError = false;
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Failed to read file " + cListFile + " - " + ex.Message);
                }
            }
            while (!isError && (line != null));

            // Reached both at end of file and after a read exception, since the loop exits in
            // either case.
            reader.Close();
        }

        return !isError;
    }

    //////////////////////////////////////////////////////////////////////////
    private void OidAssetsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // Each returned asset container is paired with the requested OID at the same position and
        // registered under that OID's long value as a decimal string; a failed registration is
        // logged and the batch goes on.
        GSFGetAssetsByOIDsSvc.GSFResponse resp = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;
        GSFGetAssetsByOIDsSvc.GSFRequest req = (GSFGetAssetsByOIDsSvc.GSFRequest)request.Body;
        int index = 0;

        Debug.Log("Loading assets for a total of " + req.oids.Count + " OID(s)");
        foreach (GSFAssetContainer assetContainer in resp.assets)
        {
            if (!CMSVerify.Instance.AddContent(assetContainer.assetMap, null, req.oids[index].ToLong().ToString()))
            {
                Debug.LogError("ERROR: Failed to load assets for " + req.oids[index]);
            }
            ++index;
        }

        // Requesting the next batch from inside this handler keeps one request in flight at a
        // time.
        LoadAssetsBatch();
    }

    /// <summary>
    /// Passes the error to CMSVerify with an empty context and marks loading finished, so the
    /// remaining batches are never requested.
    /// </summary>
    private void OidAssetsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        CMSVerify.Instance.ErrorHandler(session, response, request, new object[0] { });
        mAssetsLoaded = true;
    }
}


/// <summary>
/// Turns each quest of a debug quest list into a live quest through DEBUG_CREATE_QUEST and
/// registers the created quest's assets. LoadQuestsAssets walks the whole list, one quest per
/// completion; LoadCurrentQuestsAsset requests a single quest.
/// </summary>
class QuestsTask : LoadAssetsTask
{
    private List<GSFQuest> mQuestList;
    /// <summary>
    /// In the full walk, the index of the quest being created; after LoadCurrentQuestsAsset it
    /// already points one past the quest requested.
    /// </summary>
    private int mCurrentQuest;
    /// <summary>
    /// True for the walk started by LoadQuestsAssets, false after LoadCurrentQuestsAsset; decides
    /// what LoadingCompleted does.
    /// </summary>
    private bool mAllAssets;

    public QuestsTask()
    {
        dump = new CMSDump("Quests");
    }

    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("QuestsIDsResponseHandler response");
        GSFGetDebugQuestsSvc.GSFResponse resp = (GSFGetDebugQuestsSvc.GSFResponse)response.Body;
        mQuestList = resp.quests;
    }

    /// <summary>
    /// Returns false only without a quest list; otherwise it requests the first quest and returns
    /// true before any response arrives.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mQuestList == null)
        {
            Debug.LogError("Player Quest list is not loaded");
            return false;
        }
        dump.Clear();

        mAllAssets = true;
        mCurrentQuest = 0;
        CMSVerify.Instance.UserServiceCall(GSFUserMessageTypes.DEBUG_CREATE_QUEST, new GSFDebugCreateQuestSvc.GSFRequest(mQuestList[mCurrentQuest].oid, null),
                              new GSFSession.CallResponseHandler(CreateQuestHandler), new GSFSession.CallErrorHandler(CMSVerify.Instance.ErrorHandler));

        return true;
    }

    public void LoadCurrentQuestsAsset()
    {
        mAllAssets = false;
        // Requests the quest at mCurrentQuest, then advances it: from 2 it requests quest 2 and
        // leaves 3.
        CMSVerify.Instance.UserServiceCall(GSFUserMessageTypes.DEBUG_CREATE_QUEST, new GSFDebugCreateQuestSvc.GSFRequest(mQuestList[mCurrentQuest++].oid, null),
                              new GSFSession.CallResponseHandler(CreateQuestHandler), new GSFSession.CallErrorHandler(CMSVerify.Instance.ErrorHandler));
    }

    private void CreateQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFDebugCreateQuestSvc.GSFResponse resp = (GSFDebugCreateQuestSvc.GSFResponse)response.Body;
        GSFQuest q = resp.quest;
        Debug.Log(" ---------- CreateQuestHandler " + q.playerQuestId + " count " + mCurrentQuest + " from " + mQuestList.Count);
        // Wraps the single-quest cursor: with 5 quests, requesting index 4 leaves 5, which is
        // reset to 0 so the next single request starts over. The full walk never reaches this
        // value, as it advances only while below Count - 1.
        if (mCurrentQuest == mQuestList.Count)
        {
            Debug.Log("mCurrentQuest == mQuestList.Coun1");
            mCurrentQuest = 0;
        }
        else if (mCurrentQuest == 1)
        {
            Debug.Log("mCurrentQuest == 1");
        }
        // Only quests that come back with an asset map are registered, named by GetQuestName.
        if (q != null && q.assetMap != null)
        {
            string questName = GetQuestName(q, true);
            if (!CMSVerify.Instance.AddContent(q.assetMap, null, questName))
            {
                Debug.LogError("ERROR: Failed to load Quest " + q.oid);
            }
        }
    }

    /// <summary>
    /// Full walk with 3 quests: completing quest 0 requests quest 1, completing 1 requests 2, and
    /// completing 2 fails the Count - 1 test and reports general completion. After a single request
    /// it reports one quest done instead.
    /// </summary>
    public override void LoadingCompleted()
    {
        if (mAllAssets)
        {
            // Shown one-based in the log.
            Debug.Log(" -------- QUEST #" + (mCurrentQuest + 1) + " from " + mQuestList.Count + ". LOADING IS COMPLETED --------");

            if (mCurrentQuest < mQuestList.Count - 1)
            {
                CMSVerify.Instance.UserServiceCall(GSFUserMessageTypes.DEBUG_CREATE_QUEST, new GSFDebugCreateQuestSvc.GSFRequest(mQuestList[++mCurrentQuest].oid, null),
                    new GSFSession.CallResponseHandler(CreateQuestHandler), new GSFSession.CallErrorHandler(CMSVerify.Instance.ErrorHandler));
            }
            else
            {
                base.LoadingCompleted();
            }
        }
        else
        {
            CMSVerify.Instance.LoadingOneQuestComplited();
        }
    }

    /// <summary>
    /// Uses only the first "Treenode" asset, since the loop returns on its first pass:
    /// "intro_quest.txt" gives "intro_quest+" followed by the oid's string. With no Treenode key,
    /// or an empty list, the oid string alone is returned; noRules is not read.
    /// </summary>
    private string GetQuestName(GSFQuest quest, bool noRules)
    {
        // only Treenodes
        if (quest.assetMap.ContainsKey("Treenode"))
        {
            foreach (GSFAsset asset in quest.assetMap["Treenode"])
            {
                string str = asset.resName;
                str = str.Replace(".txt", string.Empty);
                Debug.Log(str);

                return str + "+" + quest.oid.ToString();
            }
        }
        return quest.oid.ToString(); ;
    }

}

/// <summary>
/// Registers the assets of the single site frame from a get-site-frame response.
/// </summary>
class SiteframeTask : LoadAssetsTask
{
    private GSFSiteFrame mSiteFrame;


    public SiteframeTask()
    {
        dump = new CMSDump("SiteFrame");
    }

    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("GetSiteFrameResponseHandler response");
        GSFGetSiteFrameSvc.GSFResponse resp = (GSFGetSiteFrameSvc.GSFResponse)response.Body;
        mSiteFrame = resp.siteFrame;
    }

    /// <summary>
    /// Returns the result of AddContent, so a failed registration makes this return false; the
    /// content name is an empty string.
    /// </summary>
    public override bool LoadQuestsAssets()
    {
        if (mSiteFrame == null || mSiteFrame.assetMap == null)
        {
            Debug.LogError("SiteFrame asset map is not loaded");
            return false;
        }
        dump.Clear();

        return CMSVerify.Instance.AddContent(mSiteFrame.assetMap, null, string.Empty);
    }
}


/// <summary>
/// Registers each zone's assets, and the assets of the buildings inside it, under the zone's name.
/// </summary>
class ZonesTask : LoadAssetsTask
{
    private List<GSFZone> mZones;

    public ZonesTask()
    {
        dump = new CMSDump("Zones");
    }

    protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("GetZonesResponseHandler response");
        GSFGetZonesSvc.GSFResponse resp = (GSFGetZonesSvc.GSFResponse)response.Body;
        mZones = resp.zones;
    }

    public override bool LoadQuestsAssets()
    {
        if (mZones == null)
        {
            Debug.LogError("Inventory asset map is not loaded");
            return false;
        }
        dump.Clear();

        Debug.Log(".... All Zones Loading  ....");
        // Null zones are skipped without a log.
        foreach (GSFZone z in mZones)
        {
            if (z != null)
            {
                string zoneName = GetZoneName(z);
                if (!CMSVerify.Instance.AddContent(z.assetMap, null, zoneName))
                {
                    Debug.LogError("ERROR: Failed to load zone assets ");
                }

                if (z.buildings != null)
                {
                    foreach (GSFBuilding b in z.buildings)
                    {
                        // Buildings are registered under the zone's name instead of their own,
                        // grouping their content with the zone.
                        if (!CMSVerify.Instance.AddContent(b.assetMap, null, zoneName))
                        {
                            Debug.LogError("ERROR: Failed to load building assets: " + b.oid);
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the first "Scene_Unity3D" asset in group "Main_Scene": its resName minus ".unity3d" or
    /// ".unity3D" becomes the name, so "Town_Square.unity3d" gives "Town_Square". An empty resName
    /// on that asset, or no such asset, gives the oid string.
    /// </summary>
    private string GetZoneName(GSFZone zone)
    {
        // only Main_Scene
        if (zone.assetMap.ContainsKey("Scene_Unity3D"))
        {
            foreach (GSFAsset asset in zone.assetMap["Scene_Unity3D"])
            {
                if (asset.groupName == "Main_Scene")
                {
                    string str = asset.resName;
                    if (string.IsNullOrEmpty(str))
                    {
                        return zone.oid.ToString();
                    }
                    str = str.Replace(".unity3d", string.Empty);
                    str = str.Replace(".unity3D", string.Empty);
                    return str;
                }
            }
        }
        return zone.oid.ToString();
    }
}

/*
 * Coordinates the gifting service and its in-world effects from one shared instance. Requests go
 * out through UserServiceCall. Their handlers refresh the cached lists, splitting received
 * unopened gifts into player and NPC (system) gifts and the player's own gifts into ungifted and
 * gifted, then refresh inventory and stats. The counts pick gift pile models by
 * GiftingConfiguration thresholds, rebuilt when a count falls past one. Dynamic surprises are
 * recorded by id, placed on a visible box or left waiting, and claimed when a GiftBoxItem reports
 * collection. Start loads configuration and registers that listener; Stop removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Object;

public class GiftingSvcManager : BaseCommunicationManager
{
    /// <summary>
    /// These numbers are what travels as pileType; any value other than PlayerPile is treated as
    /// the system pile.
    /// </summary>
    public enum PileType
    {
        SystemPile = 0,
        PlayerPile = 1,
    }

    public static readonly GiftingSvcManager Instance = new GiftingSvcManager();

    /// <summary>
    /// Set by SendGift and called by SendGiftHandler; only one is held, so a later SendGift
    /// replaces it.
    /// </summary>
    private CallbackDelegate<GSFManageGiftRequestSvc.GSFResponse> mSendGiftCallback;
    /// <summary>
    /// One-shot hook: ShowGiftStatus sets it to LoadGiftPile, and GetPlayerReceivedGiftsHandler
    /// calls it for both piles and then clears it.
    /// </summary>
    private CallbackDelegate<int> mUpdateReceivedGiftsCallback;

    /// <summary>
    /// Received unopened gifts as split by GetPlayerReceivedGiftsHandler; OpenGift and ClaimGift
    /// act on the front entry of each.
    /// </summary>
    private List<GSFPlayerGift> mPlayerUnopenedGifts = new List<GSFPlayerGift>();
    private List<GSFPlayerGift> mSystemUnopenedGifts = new List<GSFPlayerGift>();
    /// <summary>
    /// The player's own gifts by status, rebuilt by GetPlayerGiftsHandler; SendGift sends the front
    /// ungifted one.
    /// </summary>
    private List<GSFPlayerGift> mCurrentPlayerUngiftedGifts = new List<GSFPlayerGift>();
    private List<GSFPlayerGift> mCurrentPlayerGiftedGifts = new List<GSFPlayerGift>();

    /// <summary>
    /// Dynamic surprise ids in spawn order; checkNotification claims the oldest, not one tied to
    /// the box that was collected.
    /// </summary>
    private List<GSFOID> mDynamicSurprisesOID = new List<GSFOID>();
    /// <summary>
    /// Direct gift notifications awaiting an answer; AcceptGift, RejectGift and a matching
    /// ExpiredGift take from the front.
    /// </summary>
    private Queue<Notification> mReceivedGiftQueued = new Queue<Notification>();

    /// <summary>
    /// Surprises counted as waiting for a box; SpawnDynamicSurpriseAt places them and counts down.
    /// </summary>
    private int mGiftsQueued = 0;
    /// <summary>
    /// Static cache of the DynamicSurprises scene object, looked up again whenever it is null.
    /// </summary>
    private static GameObject mDynamicSurpriseContainer = null;

    /// <summary>
    /// Current pile models, set by SpawnGiftPile and replaced through UpdateGiftPile.
    /// </summary>
    private GameObject mPlayerGiftPile = null;
    private GameObject mSystemGiftPile = null;


    #region Properties
    /// <summary>
    /// These counts reflect the last handled response and are read by GiftStatusWindow and the pile
    /// logic.
    /// </summary>
    public int numPlayerReceivedGifts
    {
        get
        {
            return mPlayerUnopenedGifts == null ? 0 : mPlayerUnopenedGifts.Count;
        }
    }

    public int numSystemReceivedGifts
    {
        get
        {
            return mSystemUnopenedGifts == null ? 0 : mSystemUnopenedGifts.Count;
        }
    }

    public int numUngiftedGifts
    {
        get
        {
            return mCurrentPlayerUngiftedGifts == null ? 0 : mCurrentPlayerUngiftedGifts.Count;
        }
    }

    public int numGifteddGifts
    {
        get
        {
            return mCurrentPlayerGiftedGifts == null ? 0 : mCurrentPlayerGiftedGifts.Count;
        }
    }

    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Starts the configuration load, then requests both gift lists; piles are not loaded here
    /// because mUpdateReceivedGiftsCallback is not set.
    /// </summary>
    public void Start()
    {
        GiftingConfiguration.Instance.Init();
        UpdateGifts();
        NotificationService<GameObject>.AddListener("GiftCollected", checkNotification);
    }

    public void Stop()
    {
        NotificationService<GameObject>.RemoveListener("GiftCollected", checkNotification);
    }
    #endregion

    /// <summary>
    /// Listener for GiftCollected: claims the oldest recorded surprise id and passes the collected
    /// box as view context so OnClaim can reach its GiftBoxItem; with no id recorded it only logs.
    /// </summary>
    public void checkNotification(GameObject pGameObject)
    {
        if (mDynamicSurprisesOID.Count < 1)
        {
            Debug.LogError("Doesn't have a ds to claim");
        }
        else
        {
            GSFOID tDynamicSurprisesOID = mDynamicSurprisesOID[0];
            mDynamicSurprisesOID.RemoveAt(0);
            UserServiceCall(
                GSFServiceNames.ClaimDynamicSurprise,
                new GSFClaimDynamicSurpriseSvc.GSFRequest(tDynamicSurprisesOID),
                OnClaim,
                ErrorHandler,
                pGameObject);
        }
    }

    private void OnClaim(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The claimed id is read back from the request body, and viewContext[0] is the GameObject
        // passed by checkNotification.
        GSFClaimDynamicSurpriseSvc.GSFRequest tDynamicSurprisesRequest = (GSFClaimDynamicSurpriseSvc.GSFRequest)request.Body;
        GameObject tGameObject = (GameObject)viewContext[0];
        ClaimDSHandler(session, response, tDynamicSurprisesRequest.dynamicSurpriseID, tGameObject.GetComponent<GiftBoxItem>());
    }

    /// <summary>
    /// Each list is replaced in its own handler, GetPlayerGiftsHandler or
    /// GetPlayerReceivedGiftsHandler.
    /// </summary>
    public void UpdateGifts()
    {
        GetPlayerGifts(GSFPlayerGiftAction.ALL, null);
        GetPlayerReceivedGifts(GSFPlayerGiftAction.UNOPENED, null);
    }  

    public void ShowGiftStatus()
    {
        // Set before the refresh so the received-gifts handler loads both piles from fresh counts.
        mUpdateReceivedGiftsCallback = LoadGiftPile;
        UpdateGifts();
        if (PlayerController.Instance.gameObject.GetComponent<GiftStatusWindow>() == null)
        {
            PlayerController.Instance.gameObject.AddComponent<GiftStatusWindow>();
        }
    }

    /// <summary>
    /// Runs after a gift leaves a pile and rebuilds the model only when the new count drops just
    /// below a threshold or reaches zero. With medium 5 and large 10, going from 10 to 9 swaps
    /// large for medium, 5 to 4 swaps medium for small, and 1 to 0 removes the pile, since
    /// LoadGiftPile loads nothing for zero. The pile object must already exist from SpawnGiftPile.
    /// </summary>
    public void UpdateGiftPile(int pileType)
    {
        int pileValue = 0;
        GameObject pileObject = null;
        if (pileType == (int)PileType.PlayerPile)
        {
            pileValue = this.numPlayerReceivedGifts;
            pileObject = mPlayerGiftPile;
        }
        else
        {
            pileValue = this.numSystemReceivedGifts;
            pileObject = mSystemGiftPile;
        }

        if ((pileValue == GiftingConfiguration.Instance.mMediumPileValue - 1) || (pileValue == GiftingConfiguration.Instance.mLargePileValue - 1) || pileValue == 0)
        {
            // The old model gets an LDDestroy script started on it before the replacement is
            // requested.
            LDDestroy tLDDestroy = pileObject.AddComponent<LDDestroy>();
            tLDDestroy.StartScript();
            LoadGiftPile(pileType);  
        }
    }

    //1 = player 0 = system
    public void LoadGiftPile(int pileType)
    {
        // Picks the asset by count: with medium 5 and large 10, a count of 3 gives small, 7 gives
        // medium, 12 gives large and 0 loads nothing. The pile type rides along as the load
        // parameter for SpawnGiftPile. While configuration is unloaded both thresholds are zero,
        // so any positive count gets the large pile.
        int pileValue = 0;
        if ( pileType == (int) PileType.PlayerPile)
        {
            pileValue = this.numPlayerReceivedGifts;
        }
        else
        {
            pileValue = this.numSystemReceivedGifts;
        }

        if (pileValue > 0)
        {
            if (pileValue < GiftingConfiguration.Instance.mMediumPileValue)   
            {
                DownloadManager.LoadAsset("Gifting_Small.unity3d", SpawnGiftPile, typeof(GameObject), pileType, true);
            }
            else if (pileValue < GiftingConfiguration.Instance.mLargePileValue)   
            {
                DownloadManager.LoadAsset("Gifting_Medium.unity3d", SpawnGiftPile, typeof(GameObject), pileType, true);
            }
            else
            {
                DownloadManager.LoadAsset("Gifting_Large.unity3d", SpawnGiftPile, typeof(GameObject), pileType, true);
            }
        }
    }

    /// <summary>
    /// A prefab without a MeshCollider gets a renderer, collider, click trigger and the pile's item
    /// script. A prefab that already has one is placed as is and is not recorded in the pile
    /// fields.
    /// </summary>
    public void SpawnGiftPile(string path, object gameObj, object param)
    {
        // param is the boxed pile type sent by LoadGiftPile.
        int pileType = (int) param;
        GameObject giftObject = GameObject.Instantiate(gameObj as GameObject);
        
        if (giftObject != null && giftObject.GetComponent<MeshCollider>() == null)
        {
            MeshRenderer tMeshRenderer = giftObject.AddComponent<MeshRenderer>();
            tMeshRenderer.gameObject.AddComponent<MeshCollider>();          
            LDSimpleTrigger tLDSimpleTrigger = tMeshRenderer.gameObject.AddComponent<LDSimpleTrigger>();
            tLDSimpleTrigger.eventType = LDSimpleTrigger.EventType.OnClick;
            LDScript tLDScript = null;
            if (pileType == (int)PileType.PlayerPile)
            {
                
                tLDScript = tMeshRenderer.gameObject.AddComponent<PlayerGiftPileItem>();
                mPlayerGiftPile = giftObject;
            }
            else
            {
                tLDScript = tMeshRenderer.gameObject.AddComponent<SystemGiftPileItem>();
                // The system pile is moved 3 units along z so it does not sit on the player pile.
                giftObject.transform.position = giftObject.transform.position + new Vector3(0f, 0f, 3f);
                mSystemGiftPile = giftObject;
            }       
            // The trigger finds its script by this name, which is OpenPile0 for the system pile
            // and OpenPile1 for the player pile.
            tLDScript.scriptName = "OpenPile" + pileType;

            tLDSimpleTrigger.ldScriptList.Add(tLDScript.scriptName);
            tLDSimpleTrigger.triggerActive = true;
        }
    }

    /// <summary>
    /// Records the id, then attaches DynamicSurpriseItem to the nearest free box (one without that
    /// component) that is on screen and in sight. Without a container it returns after recording
    /// the id, neither placing nor counting it as waiting.
    /// </summary>
    public void SpawnDynamicSurprise(GSFOID dsGSFOID)
    {
        mDynamicSurprisesOID.Add(dsGSFOID);

        // Find and cache the container of DS items
        if (mDynamicSurpriseContainer == null)
        {
            mDynamicSurpriseContainer = GameObject.Find("DynamicSurprises");
            if (mDynamicSurpriseContainer == null)
            {
                Debugger.LogWarning("Can't find DynamicSurprises object");
                return;
            }
        }

        // Find the gift nearest the player that is on screen and in sight, and add behavior to it

        float tNearest = float.MaxValue;
        GameObject tClosestGiftBox = null;

        foreach (Transform t in mDynamicSurpriseContainer.transform)
        {
            if (t.gameObject.GetComponent<DynamicSurpriseItem>() == null)
            {
                if (PlayerController.Instance == null)
                {
                    Debug.LogWarning("PlayerController is null");
                }
                else if (Vector3.Distance(t.position, PlayerController.Instance.gameObject.transform.position) < tNearest)
                {
                    // Only boxes closer than the best so far reach the screen projection and
                    // raycast.
                    Vector3 pos = CameraManager.Instance.activeCamera.WorldToScreenPoint(t.position);
                    // Screen coordinates must fall strictly inside the screen, and a positive z
                    // means the box is in front of the camera.
                    if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height && pos.z > 0 && Instance.TransformInSight(t))
                    {
                        tNearest = Vector3.Distance(t.position, PlayerController.Instance.gameObject.transform.position);
                        tClosestGiftBox = t.gameObject;
                    }
                }
            }
        }

        if (tClosestGiftBox != null)
        {
            tClosestGiftBox.AddComponent<DynamicSurpriseItem>();
        }
        else
        {
            // No box qualifies, so the surprise is counted as waiting, and DetectOnScreen is
            // attached once to each objMesh-named mesh child of every free box.
            mGiftsQueued++;
            // If there are no available surprises then find one behind the player and add behavior there
            foreach (Transform t in mDynamicSurpriseContainer.transform)
            {
                if (t.gameObject.GetComponent<DynamicSurpriseItem>() == null)
                {
                    MeshRenderer[] tMeshRenderers = t.gameObject.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer tMesh in tMeshRenderers)
                    {
                        if (tMesh.name.Contains("objMesh") && tMesh.gameObject.GetComponent<DetectOnScreen>() == null)
                        {
                            tMesh.gameObject.AddComponent<DetectOnScreen>();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes a mesh child like those given DetectOnScreen and places a waiting surprise on its
    /// parent when one is waiting and the parent is in sight, returning whether it placed one.
    /// EmptyGiftQueue is sent whenever none is left waiting, even on a call that placed nothing.
    /// </summary>
    public bool SpawnDynamicSurpriseAt(GameObject pGameObject)
    {
        bool returnValue = false;
        if (mGiftsQueued > 0 && TransformInSight(pGameObject.transform.parent.gameObject.transform))
        {
            pGameObject.transform.parent.gameObject.AddComponent<DynamicSurpriseItem>();
            mGiftsQueued--;
            returnValue = true;
        }

        if (mGiftsQueued <= 0)
        {
            NotificationService<System.Object>.Notify("EmptyGiftQueue", null);
        }

        return returnValue;
    }

    /// <summary>
    /// True only when a camera is active, the object is within 15 units of the player, and a ray
    /// from the camera toward it hits nothing before stopping 1 unit short. The short stop keeps
    /// colliders near the object's own position from counting. A camera 10 units away casts 9
    /// units; within 1 unit the length clamps to 0.
    /// </summary>
    public bool TransformInSight(Transform pTransform)
    {
        if (CameraController.Instance.activeCamera != null)
        {
            Vector3 playerPosition = PlayerController.Instance.gameObject.transform.position;
            Vector3 cameraPosition = CameraController.Instance.activeCamera.transform.position;
            Vector3 objectPosition = pTransform.position;

            // If the distance is greater than the draw distance (15 hard coded...yes yes I know) then return false
            if (Vector3.Distance(playerPosition, objectPosition) <= 15f)
            {
                // Ignore if we cant see the dynamic surprise
                if (!Physics.Raycast(cameraPosition, objectPosition - cameraPosition, Mathf.Max(Vector3.Distance(objectPosition, cameraPosition) - 1f, 0.0f)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ReceivedDirectGift(Notification msg)
    {
        // Every gift is queued, but the window opens only when none is open, locking input and
        // hiding the name tag.
        mReceivedGiftQueued.Enqueue(msg);
        if (PlayerController.Instance.gameObject.GetComponent<AcceptGiftWindow>() == null)
        {
            PlayerController.ignoreInput = true;
            EntityName nameTag = PlayerController.Instance.gameObject.GetComponent<EntityName>();
            if (nameTag != null)
            {
                nameTag.visible = false;
            }
            PlayerController.Instance.gameObject.AddComponent<AcceptGiftWindow>();
        }
    }

    public void ExpiredGift(Notification msg)
    {
        // Only the front entry is dropped, and only if it is the expired gift; object.Equals
        // tolerates null ids, and the window is removed in every case.
        if (mReceivedGiftQueued.Count > 0 && object.Equals(mReceivedGiftQueued.Peek().objectId, msg.objectId))
        {
            mReceivedGiftQueued.Dequeue();
        }
        Destroy(PlayerController.Instance.gameObject.GetComponent<AcceptGiftWindow>());
    }

    #region Svc Call
    private void UpdatePlayer()
    {
        // Refreshes inventory and stats after a gift changes what the player holds.
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, true);
        PlayerStatsUpdater.Instance.GetPlayerStats();
    }

    /// <summary>
    /// Accepts the front unopened player gift, so the list must not be empty. The gift object
    /// travels as view context so OnOpenGift removes exactly that entry.
    /// </summary>
    public void OpenGift()
    {
        List<GSFOID> giftList = new List<GSFOID>();
        GSFPlayerGift tPlayerGift = mPlayerUnopenedGifts[0];
        giftList.Add(tPlayerGift.oid);
        UserServiceCall(
            GSFServiceNames.ManageGiftRequest,
            new GSFManageGiftRequestSvc.GSFRequest(null, giftList, (int)GSFManageGiftRequestAction.ACCEPT_GIFT, 0),
            OnOpenGift,
            ErrorHandler,
            tPlayerGift
        );
    }

    private void OnOpenGift (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPlayerGift tPlayerGift = (GSFPlayerGift)viewContext[0];
        // Removed before UpdateGiftPile so the pile logic sees the new, smaller count.
        mPlayerUnopenedGifts.Remove(tPlayerGift);
        UpdateGiftPile((int) PileType.PlayerPile);
        OpenGiftHandler(session, response, request, new object[0]);
    }

    public void ClaimGift() 
    {
        // Like OpenGift, but for the front system gift through the ClaimGift service; the list
        // must not be empty.
        GSFPlayerGift tPlayerGift = mSystemUnopenedGifts[0];
        UserServiceCall(
            GSFServiceNames.ClaimGift,
            new GSFClaimGiftSvc.GSFRequest(tPlayerGift.oid),    
            OnClaimGift,
            ErrorHandler,
            tPlayerGift
        );
    }

    private void OnClaimGift(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPlayerGift tPlayerGift = (GSFPlayerGift)viewContext[0];
        mSystemUnopenedGifts.Remove(tPlayerGift);
        UpdateGiftPile((int) PileType.SystemPile);
        ClaimGiftHandler(session, response, request, new object[0]);
    }

    /// <summary>
    /// The id filter is passed as given, and UpdateGifts passes null.
    /// </summary>
    public void GetPlayerReceivedGifts(GSFPlayerGiftAction action, GSFOID fromPlayerId) 
    {
        UserServiceCall(
                    GSFServiceNames.GetPlayerReceivedGifts,
                    new GSFGetPlayerReceivedGiftsSvc.GSFRequest((int)action, fromPlayerId),
                    GetPlayerReceivedGiftsHandler,
                    ErrorHandler);
    }

    public void GetPlayerGifts(GSFPlayerGiftAction action, GSFOID toPlayerId)
    {

        UserServiceCall(GSFServiceNames.GetPlayerGifts,
        new GSFGetPlayerGiftsSvc.GSFRequest((int)action, toPlayerId),
        GetPlayerGiftsHandler,
        ErrorHandler);
    }

    public void SendGift(GSFOID toPlayerId, CallbackDelegate<GSFManageGiftRequestSvc.GSFResponse> callback)
    {
        //Ensure that this has been updated
        UpdateGifts();
        // Sends the front ungifted gift with the configured expire time. The reply goes to
        // SendGiftHandler, which calls the callback stored below, and the daily-limit error gets
        // its own dialog in SendGiftErrorHandler.
        if (mCurrentPlayerUngiftedGifts.Count > 0)
        {
            List<GSFOID> giftList = new List<GSFOID>();
            giftList.Add(mCurrentPlayerUngiftedGifts[0].oid);
            UserServiceCall(
                GSFServiceNames.ManageGiftRequest,
                new GSFManageGiftRequestSvc.GSFRequest(toPlayerId, giftList, (int)GSFManageGiftRequestAction.SEND_GIFT, GiftingConfiguration.Instance.mGiftExpireTimeValue),
                SendGiftHandler,
                SendGiftErrorHandler
            );

            mSendGiftCallback = callback;
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Gifting", "Sorry, but you don't have gifts available.");
        }
    }

    public void AcceptGift()
    {
        // Answers the front queued notification and does nothing on an empty queue; RejectGift
        // does the same with DECLINE_GIFT.
        if (mReceivedGiftQueued.Count > 0)
        {
            Notification tNotification = mReceivedGiftQueued.Dequeue();
            List<GSFOID> giftList = new List<GSFOID>();
            giftList.Add(tNotification.objectId);
            UserServiceCall(
                GSFServiceNames.ManageGiftRequest,
                new GSFManageGiftRequestSvc.GSFRequest(tNotification.toPlayerId, giftList, (int)GSFManageGiftRequestAction.ACCEPT_GIFT, 0),
                AcceptGiftHandler,
                ErrorHandler
            );
        }
    }

    public void RejectGift()
    {
        if (mReceivedGiftQueued.Count > 0)
        {
            Notification tNotification = mReceivedGiftQueued.Dequeue();
            List<GSFOID> giftList = new List<GSFOID>();
            giftList.Add(tNotification.objectId);
            UserServiceCall(
                GSFServiceNames.ManageGiftRequest,
                new GSFManageGiftRequestSvc.GSFRequest(tNotification.toPlayerId, giftList, (int)GSFManageGiftRequestAction.DECLINE_GIFT, 0),
                RejectGiftHandler,
                ErrorHandler
            );
        }
    }

    #endregion

    #region Response / Error Handler

    protected void ClaimDSHandler(GSFSession session, GSFResponseMessage response, GSFOID giftOID, GiftBoxItem pGiftBoxItem)
    {
        GSFClaimDynamicSurpriseSvc.GSFResponse tResponse = (GSFClaimDynamicSurpriseSvc.GSFResponse)response.Body;
        // checkNotification already took this id off the front, so this removes an equal id only
        // if one is still listed.
        mDynamicSurprisesOID.Remove(giftOID);
        UpdatePlayer();
        // Hands the awards to the collected box, which loads and shows the reward.
        pGiftBoxItem.StartDSSequence(tResponse.awards);
    }

    protected void GetPlayerReceivedGiftsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerReceivedGiftsSvc.GSFResponse tResponse = (GSFGetPlayerReceivedGiftsSvc.GSFResponse)response.Body;

        //Check to see if there are new gifts
        mPlayerUnopenedGifts.Clear();
        mSystemUnopenedGifts.Clear();
        foreach (GSFPlayerGift tGift in tResponse.playerGifts)
        {
            // Gifts with an NPC id are system gifts and all others are player gifts; both lists
            // were cleared first, so they mirror this response.
            if (tGift.npcID != null )
            {
                mSystemUnopenedGifts.Add(tGift);
            }
            else
            {
                mPlayerUnopenedGifts.Add(tGift);
            }
        }

        if (mUpdateReceivedGiftsCallback != null)
        {
            // System pile first, then player pile; clearing afterwards means only a refresh
            // started by ShowGiftStatus loads piles.
            mUpdateReceivedGiftsCallback((int)GiftingSvcManager.PileType.SystemPile);
            mUpdateReceivedGiftsCallback((int)GiftingSvcManager.PileType.PlayerPile);
            mUpdateReceivedGiftsCallback = null;
        }

        NotificationService<List<GSFPlayerGift>>.Notify("GetPlayerReceivedGiftsEvent", mPlayerUnopenedGifts);
    }

    protected void GetPlayerGiftsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerGiftsSvc.GSFResponse tResponse = (GSFGetPlayerGiftsSvc.GSFResponse)response.Body;

        //Check to see if there are new gifts
        mCurrentPlayerUngiftedGifts.Clear();
        mCurrentPlayerGiftedGifts.Clear();
        foreach (GSFPlayerGift tGift in tResponse.playerGifts)
        {
            // Null entries are logged and skipped, and statuses other than UNGIFTED and GIFTED
            // land in neither list.
            if (tGift == null)
            {
                Debug.LogError("gift is null");
            }
            else
            {
                switch (tGift.giftStatusId)
                {
                    case (int)GSFPlayerGiftAction.UNGIFTED:
                        mCurrentPlayerUngiftedGifts.Add(tGift);
                        break;
                    case (int)GSFPlayerGiftAction.GIFTED:
                        mCurrentPlayerGiftedGifts.Add(tGift);
                        break;
                }
            }
        }
        UpdatePlayer();
    }

    protected void SendGiftHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFManageGiftRequestSvc.GSFResponse tResponse = (GSFManageGiftRequestSvc.GSFResponse)response.Body;
        if (mSendGiftCallback != null)
        {
            mSendGiftCallback(tResponse);
        }
    }

    protected void SendGiftErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The once-a-day limit gets its own dialog; any other error goes to the shared handler
        // with an empty view context.
        if (response.AppCode == (int)GSFErrorCodes.UserServiceErrors.ALREADY_SEND_GIFT_FOR_TODAY)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Gifting", "Already sent a gift today");
        }
        else
        {
            ErrorHandler(session, response, request, new object[0]);
        }
    }

    protected void OpenGiftHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdatePlayer();
    }

    protected void ClaimGiftHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdatePlayer();
    }

    protected void AcceptGiftHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdatePlayer();
    }

    protected void RejectGiftHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {

    }
    #endregion
}

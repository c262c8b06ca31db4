/*
 * Runs a prize-wheel minigame on top of the server's store and quest services, through one shared
 * instance. Start waits for zone initialization; Initialize then fetches the spin store item and
 * walks a chain of quest requests (complete finished quests, accept, start, or create one) until
 * mPlayerQuest holds a started quest. GetQuestData turns that quest's rule data into gift items,
 * sorted by slot then layer, and spin items (entries at slot 0, layer 0), then loads the image
 * asset list. The public calls GetSpinData, BuySpin, AwardItem and GetSlotImage each send an async
 * request and answer through a callback. Awarding a gift first sells a bought spin or uses up a
 * quest spin, then adds the gift to the quest and reloads the quest data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class WheelGameManager
{
    #region Variables

    /// <summary>
    /// Warning text shown when a purchase is refused up front or by the server, or the purchase
    /// call fails.
    /// </summary>
    private const string cCannotBuySpin = "Spin cannot be bought at this time";
    private const string cNotEnoughMoney = "You do not have enough money for buying a spin";
    /// <summary>
    /// The three rule flags below are sent in this order by GetSpinData, and SpinDataHandler reads
    /// the results by position 0, 1 and 2, so the order must be kept in both places.
    /// </summary>
    private const string cNumSpins = "RespawnMaxCount";
    private const string cTimerFlag = "Respawn";
    /// <summary>
    /// Its result comes back as the third item pair and is divided by 1000 before it is handed to
    /// callers.
    /// </summary>
    private const string cTimeToNextSpin = "- RespawnInterval % Respawn@Evaluate:ModifiedTime.Time.MilliSecond RespawnInterval";

    /// <summary>
    /// One award entry parsed from the quest's Registered rule group; slot and layer come from its
    /// X and Y properties, and image caches the texture once it has loaded.
    /// </summary>
    public class GiftItem
    {
        public GSFOID oid;
        public int count;
        public int slot;
        public int layer;
        public string instanceId;
        public Texture2D image;
    }

    /// <summary>
    /// Award entry found at slot 0, layer 0, which GetQuestDataHandler and RefreshDataHandler move
    /// out of the gift list.
    /// </summary>
    public class SpinItem
    {
        public GSFOID oid;
        public int count;
        public string instanceId;
    }

    /// <summary>
    /// Travels through DownloadManager.LoadAsset as its user parameter to ImageHandler; an index of
    /// -1 means the free spin image, not a gift.
    /// </summary>
    private struct ImageData
    {
        public int index;
        public SlotImageCallback callback;
    }

    /// <summary>
    /// timeToNextSpin is in seconds, or -1 when the timer flag is not set or the data could not be
    /// read.
    /// </summary>
    public delegate void SpinDataCallback(int totalSpins, float timeToNextSpin);
    public delegate void BuySpinCallback(GSFOID spinId);
    public delegate void SlotImageCallback(Texture2D image);

    /// <summary>
    /// Quest lookups and creation are done under mNpcId; mSpinId picks the spin entry out of the
    /// shop's store items.
    /// </summary>
    private readonly GSFOID mNpcId = new GSFOID(4, 13, 0, 6759595L);
    private readonly GSFOID mShopId = WorldShopSVCS.WORLD_SHOP_STORE_ID;
    private readonly GSFOID mSpinId = new GSFOID(4, 73, 0, 6827098L);
    private int mTotalSpins = 0;
    /// <summary>
    /// Index into mGiftItems chosen by AwardItem and read later by AddSpinQuestItemHandler, once
    /// the sell or spin step has answered.
    /// </summary>
    private int mGiftIndex = 0;
    private float mTimeToNextSpin = -1;
    private bool mInitialized = false;
    private bool mNextSpin = false;
    /// <summary>
    /// Set by GetSpinData; when true, the spin items are re-read from the quest before the spin
    /// data callback runs.
    /// </summary>
    private bool mRefreshData = false;
    /// <summary>
    /// Set when the current quest completes, so the UI is redrawn once the next quest's data has
    /// arrived.
    /// </summary>
    private bool mRenewWheel = false;
    /// <summary>
    /// Holds the id of the quest just started, between StartQuestHandler and
    /// GetPlayerQuestsHandler, which uses it to pick the match.
    /// </summary>
    private GSFOID mPlayerQuestId = null;
    private GSFStoreItem mSpinStoreItem = null;
    private GSFPlayerQuest mPlayerQuest = null;
    private List<GiftItem> mGiftItems = new List<GiftItem>();
    private List<SpinItem> mSpinItems = new List<SpinItem>();
    /// <summary>
    /// Stays null until GetAssetsHandler fills it; until then GetSlotImage returns false.
    /// </summary>
    private List<GSFAsset> mGiftImages = null;
    private Texture2D mFreeSpinImage = null;
    /// <summary>
    /// A non-null callback marks a pending request; GetSpinData and BuySpin refuse new calls until
    /// the handler has run it and cleared it.
    /// </summary>
    private SpinDataCallback mSpinDataCallback = null;
    private BuySpinCallback mBuySpinCallback = null;
    /// <summary>
    /// Holds one pending image callback per item oid; a second request for the same oid replaces
    /// the first one.
    /// </summary>
    private Dictionary<GSFOID, SlotImageCallback> mImgCallbacks = new Dictionary<GSFOID, SlotImageCallback>();
    private WheelGameUIManager mUIManager = new WheelGameUIManager();

    public static readonly WheelGameManager Instance = new WheelGameManager();

    /// <summary>
    /// Counts the spin entries found on the quest, not the server total held in mTotalSpins.
    /// </summary>
    public int numSpins { get { return mSpinItems.Count; } }

    /// <summary>
    /// Reads 0 when the spin was not found among the store items.
    /// </summary>
    public long spinCost { get { return mSpinStoreItem != null ? mSpinStoreItem.price : 0L; } }

    #endregion

    #region Public methods

    /// <summary>
    /// Only registers for the zone event; all loading begins in Initialize when that event fires.
    /// </summary>
    public void Start()
    {
        NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", Initialize);
    }

    /// <summary>
    /// The quest completion listener is removed only if Initialize ran, and mInitialized is reset
    /// so the next zone event reloads everything from scratch.
    /// </summary>
    public void Stop()
    {
        mUIManager.CleanUp();

        NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", Initialize);

        if (mInitialized)
        {
            mInitialized = false;
            NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), CompletionNotificationsHandler);
        }
    }

    public void StartGame(GameObject gameObject)
    {
        mUIManager.StartGame(gameObject);
    }

    public void CancelGame()
    {
        mUIManager.CancelGame();
    }

    /// <summary>
    /// Looks the slot up with FindItem, which takes the first match. Returns false, with a null id
    /// and zero count and layer, when the slot is unknown or the quest data is not loaded yet.
    /// </summary>
    public bool GetItem(int slot, out GSFOID itemId, out int count, out int layer)
    {
        itemId = null;
        count = 0;
        layer = 0;
        int item = FindItem(slot);
        bool retVal = (item >= 0);

        if (retVal)
        {
            itemId = mGiftItems[item].oid;
            count = mGiftItems[item].count;
            layer = mGiftItems[item].layer;
        }

        return (retVal);
    }

    /// <summary>
    /// Accepts a request only when a player quest is known and no earlier spin data request is
    /// pending. Otherwise a non-null callback is called at once with 0 and -1, and false is
    /// returned.
    /// </summary>
    public bool GetSpinData(bool refreshData, SpinDataCallback callback)
    {
        bool retVal = false;

        if (mPlayerQuest != null && mSpinDataCallback == null && callback != null)
        {
            mRefreshData = refreshData;
            mSpinDataCallback = callback;
            List<GSFOID> ruleOIDs = new List<GSFOID>();
            List<string> ruleFlags = new List<string>();
            // All three flags are asked of the same player quest; the server answers in list
            // order.
            ruleOIDs.Add(mPlayerQuest.oid);
            ruleFlags.Add(cNumSpins);
            ruleOIDs.Add(mPlayerQuest.oid);
            ruleFlags.Add(cTimerFlag);
            ruleOIDs.Add(mPlayerQuest.oid);
            ruleFlags.Add(cTimeToNextSpin);
            ClientManager.Instance.UserServiceCall(GSFService.GET_RULE_COUNT_LIST,
                new GSFGetRuleCountListSvc.GSFRequest(ruleOIDs, ruleFlags, null, true), SpinDataHandler, SpinDataErrorHandler);
            retVal = true;
        }
        else if (callback != null)
        {
            callback(0, -1);
        }

        return (retVal);
    }

    /// <summary>
    /// Buys one spin (requestedQuantity is set to 1 when the store item is found). On refusal the
    /// warning is shown even when callback is null, and the callback gets a null id.
    /// </summary>
    public bool BuySpin(BuySpinCallback callback)
    {
        bool retVal = false;

        if (mSpinStoreItem != null && mBuySpinCallback == null && callback != null)
        {
            mBuySpinCallback = callback;
            List<GSFStoreItem> purchaseItems = new List<GSFStoreItem>();
            purchaseItems.Add(mSpinStoreItem);
            ClientManager.Instance.UserServiceCall(GSFService.PURCHASE_ITEMS,
                new GSFPurchaseItemsSvc.GSFRequest(mShopId, purchaseItems), BuySpinHandler, BuySpinErrorHandler);
            retVal = true;
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, cCannotBuySpin);
            if (callback != null)
            {
                callback(null);
            }
        }

        return (retVal);
    }

    /// <summary>
    /// Needs a known slot, a player quest, and either a bought spin (spinId) or a spin entry on the
    /// quest. Both paths end in AddSpinQuestItemHandler, which adds the gift. For example, slot 3
    /// with spinId null and one spin entry adds that entry at position (0, 0, 0), the slot 0, layer
    /// 0 pair that marks spin entries; the gift is added afterwards.
    /// </summary>
    public bool AwardItem(int slot, GSFOID spinId)
    {
        int giftIndex = FindItem(slot);
        bool retVal = (giftIndex >= 0 && mPlayerQuest != null && (mSpinItems.Count > 0 || spinId != null));

        if (retVal)
        {
            // Saved here because the gift is added only after the async sell or add request has
            // answered.
            mGiftIndex = giftIndex;

            if (spinId != null)
            {
                ClientManager.Instance.UserServiceCall(GSFService.SELL_ITEM,
                    new GSFSellItemSvc.GSFRequest(spinId), SellItemHandler, SellItemErrorHandler);
            }
            else
            {
                GSFZoneInstance zoneInstance = ZoneManager.Instance.currentZone;
                GSFOID oid = (zoneInstance != null ? zoneInstance.oid : null);
                GSFObjectPosition position = new GSFObjectPosition();
                position.x = 0;
                position.y = 0;
                position.z = 0;
                QuestManager.Instance.AddQuestItem(mPlayerQuest.oid, mPlayerQuest.quest.oid, mSpinItems[0].instanceId, mSpinItems[0].oid,
                    mSpinItems[0].count, string.Empty, oid, position, null, null, string.Empty, null, AddSpinQuestItemHandler, null);
            }
        }

        return (retVal);
    }

    // This method returns the entire image texture for the given gift
    // The caller is responsible for using the appropriate part by passing in
    //  layer and grid details with the image

    public bool GetSlotImage(int slot, SlotImageCallback callback)
    {
        // True whenever the image list has loaded and a callback is given, even if the texture
        // later turns out to be null. A slot that is not found is answered with the free spin
        // image.
        int item = FindItem(slot);
        bool retVal = (mGiftImages != null && callback != null);

        if (retVal && item >= 0)
        {
            // A texture cached by ImageHandler is returned at once, without a download.
            if (mGiftItems[item].image != null)
            {
                callback(mGiftItems[item].image);
            }
            else
            {
                string resName;
                GSFOID oid = mGiftItems[item].oid;
                GSFPlayerStatsType.GSFValue? statsType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(oid);

                // For an item that maps to a player stat type, the image is picked from the
                // quest's image list by a name built from stat type, layer and count. Layer 2 and
                // count 50, for example, give "<stat>-2-50".
                if (statsType != null)
                {
                    resName = statsType + "-" + mGiftItems[item].layer + "-" + mGiftItems[item].count;
                    GSFAsset imageAsset = mGiftImages.Find(asset => { return (asset.resName == resName); });

                    if (imageAsset != null)
                    {
                        ImageData imgData = new ImageData();
                        imgData.index = item;
                        imgData.callback = callback;
                        DownloadManager.LoadAsset(imageAsset, ImageHandler, typeof(Texture2D), imgData);
                    }
                    else
                    {
                        Debugger.LogWarning("Image not found for " + mGiftItems[item].oid);
                        callback(null);
                    }
                }
                else
                {
                    // Any other item asks for its own assets. The answer is handled in
                    // GetItemAssetsHandler, which finds this callback by oid.
                    if (mImgCallbacks.ContainsKey(oid))
                    {
                        mImgCallbacks.Remove(oid);
                    }
                    mImgCallbacks.Add(oid, callback);
                    List<GSFOID> oids = new List<GSFOID>();
                    oids.Add(oid);
                    QuestManager.Instance.GetAssetsByOIDs(oids, GetItemAssetsHandler, null);
                }
            }
        }
        else if (retVal)
        {
            if (mFreeSpinImage != null)
            {
                callback(mFreeSpinImage);
            }
            else
            {
                // The free spin image is looked up by the fixed resource name "FreeSpin" and
                // cached in mFreeSpinImage by ImageHandler.
                GSFAsset imageAsset = mGiftImages.Find(asset => { return (asset.resName == "FreeSpin"); });

                if (imageAsset != null)
                {
                    ImageData imgData = new ImageData();
                    imgData.index = -1;
                    imgData.callback = callback;
                    DownloadManager.LoadAsset(imageAsset, ImageHandler, typeof(Texture2D), imgData);
                }
                else
                {
                    Debugger.LogWarning("Image not found for free spin");
                    callback(null);
                }
            }
        }
        else if (callback != null)
        {
            callback(null);
        }

        return (retVal);
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Runs once per Start/Stop cycle. It clears all quest and store state first, so calls made
    /// during reloading see empty data. The quest chain begins from the store items handlers, after
    /// the store answers.
    /// </summary>
    private void Initialize(GSFZoneInstance zone)
    {
        if (!mInitialized)
        {
            mInitialized = true;
            mSpinStoreItem = null;
            mPlayerQuest = null;
            mGiftItems.Clear();
            mSpinItems.Clear();
            mGiftImages = null;

            ClientManager.Instance.UserServiceCall(GSFService.GET_STORE_ITEMS,
                new GSFGetStoreItemsSvc.GSFRequest(mShopId, null, (int)GSFGetStoreItemsSvc.Filter.ALL_WITH_ASSETS, null),
                GetStoreItemsHandler, GetStoreItemsErrorHandler);
            NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), CompletionNotificationsHandler);
        }
    }

    /// <summary>
    /// Acts only when the completed quest is the current one. It completes that quest on the
    /// server; CompleteQuestHandler then restarts the quest lookup. Clearing mPlayerQuest makes
    /// spin calls refuse until a new quest is found.
    /// </summary>
    private void CompletionNotificationsHandler(Notification notification)
    {
        if (mPlayerQuest != null && mPlayerQuest.oid == notification.objectId)
        {
            mRenewWheel = true;
            QuestManager.Instance.CompleteQuest(mPlayerQuest.oid, mPlayerQuest.quest.oid, null, CompleteQuestHandler, CompleteQuestErrorHandler);
            mPlayerQuest = null;
        }
    }

    /// <summary>
    /// Linear search that stops at the first gift with this slot. Returns -1 when none matches,
    /// including when the list is empty.
    /// </summary>
    private int FindItem(int slot)
    {
        int retVal = -1;

        for (int i = 0; i < mGiftItems.Count && retVal < 0; i++)
        {
            if (mGiftItems[i].slot == slot)
            {
                retVal = i;
            }
        }

        return (retVal);
    }

    #region GetStoreItems call backs

    /// <summary>
    /// Keeps the first store item whose oid equals mSpinId. The quest chain goes on even if no spin
    /// was found, so a missing spin only disables BuySpin.
    /// </summary>
    private void GetStoreItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetStoreItemsSvc.GSFResponse responseBody = (GSFGetStoreItemsSvc.GSFResponse)(response.Body);

        if (responseBody.storeItems != null && responseBody.storeItems.Count > 0)
        {
            foreach (GSFStoreItem storeItem in responseBody.storeItems)
            {
                if (storeItem.oid == mSpinId)
                {
                    mSpinStoreItem = storeItem;
                    mSpinStoreItem.requestedQuantity = 1;
                    break;
                }
            }
        }

        if (mSpinStoreItem == null)
        {
            Debugger.LogError("Store item for spin not found");
        }

        QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 5, GetCompletedPlayerQuestsHandler, null);
    }

    /// <summary>
    /// A failed store request still starts the quest chain, leaving mSpinStoreItem null.
    /// </summary>
    private void GetStoreItemsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 5, GetCompletedPlayerQuestsHandler, null);
    }

    #endregion

    #region Player quest making call backs

    /// <summary>
    /// While a finished quest is returned it is completed, and CompleteQuestHandler asks again, so
    /// every finished quest is cleared one at a time. When none are left the chain moves on to
    /// available quests.
    /// </summary>
    private void GetCompletedPlayerQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerQuestsSvc.GSFResponse responseBody = (GSFGetPlayerQuestsSvc.GSFResponse)(response.Body);

        if (responseBody.playerQuests != null && responseBody.playerQuests.Count > 0)
        {
            GSFPlayerQuest quest = responseBody.playerQuests[0];
            QuestManager.Instance.CompleteQuest(quest.oid, quest.quest.oid, null, CompleteQuestHandler, CompleteQuestErrorHandler);
        }
        else
        {
            QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 1, GetAvailablePlayerQuestsHandler, null);
        }
    }

    private void CompleteQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 5, GetCompletedPlayerQuestsHandler, null);
    }

    /// <summary>
    /// When completing fails, the chain skips ahead to available quests, so it cannot loop on the
    /// same quest.
    /// </summary>
    private void CompleteQuestErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 1, GetAvailablePlayerQuestsHandler, null);
    }

    /// <summary>
    /// An available quest is accepted, and AcceptQuestHandler then starts it; otherwise the chain
    /// looks for accepted quests.
    /// </summary>
    private void GetAvailablePlayerQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerQuestsSvc.GSFResponse responseBody = (GSFGetPlayerQuestsSvc.GSFResponse)(response.Body);

        if (responseBody.playerQuests != null && responseBody.playerQuests.Count > 0)
        {
            GSFPlayerQuest quest = responseBody.playerQuests[0];
            QuestManager.Instance.AcceptQuest(quest.oid, quest.quest.oid, null, AcceptQuestHandler);
        }
        else
        {
            QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 2, GetAcceptedPlayerQuestsHandler, null);
        }
    }

    /// <summary>
    /// An accepted quest is started; otherwise the chain looks for started quests.
    /// </summary>
    private void GetAcceptedPlayerQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerQuestsSvc.GSFResponse responseBody = (GSFGetPlayerQuestsSvc.GSFResponse)(response.Body);

        if (responseBody.playerQuests != null && responseBody.playerQuests.Count > 0)
        {
            GSFPlayerQuest quest = responseBody.playerQuests[0];
            QuestManager.Instance.StartQuest(quest.oid, quest.quest.oid, null, null, StartQuestHandler, null);
        }
        else
        {
            QuestManager.Instance.GetPlayerQuests(mNpcId, 1, 0, 3, GetStartedPlayerQuestsHandler, null);
        }
    }

    /// <summary>
    /// A started quest becomes the current quest and its data is loaded. When there is none, the
    /// quest template is fetched from the NPC so a new one can be created.
    /// </summary>
    private void GetStartedPlayerQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerQuestsSvc.GSFResponse responseBody = (GSFGetPlayerQuestsSvc.GSFResponse)(response.Body);

        if (responseBody.playerQuests != null && responseBody.playerQuests.Count > 0)
        {
            mPlayerQuest = responseBody.playerQuests[0];
            GetQuestData();
        }
        else
        {
            QuestManager.Instance.GetQuestFromParent(mNpcId, null, GetQuestHandler, null);
        }
    }
    
    private void GetQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetQuestFromParentSvc.GSFResponse responseBody = (GSFGetQuestFromParentSvc.GSFResponse)(response.Body);

        if (responseBody.quest != null)
        {
            QuestManager.Instance.CreateQuest(responseBody.quest.oid, CreateQuestHandler, null);
        }
        else
        {
            Debugger.LogError("Null quest returned by server");
        }
    }

    /// <summary>
    /// The new player quest id comes from the response and the quest id from the request that was
    /// sent, because both are needed to accept it.
    /// </summary>
    private void CreateQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFCreateQuestSvc.GSFResponse responseBody = (GSFCreateQuestSvc.GSFResponse)(response.Body);
        GSFCreateQuestSvc.GSFRequest requestBody = (GSFCreateQuestSvc.GSFRequest)(request.Body);
        QuestManager.Instance.AcceptQuest(responseBody.playerQuestId, requestBody.questID, null, AcceptQuestHandler);
    }

    /// <summary>
    /// Both ids are read back from the accept request, since the next step needs the same pair.
    /// </summary>
    private void AcceptQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAcceptQuestSvc.GSFRequest requestBody = (GSFAcceptQuestSvc.GSFRequest)(request.Body);
        QuestManager.Instance.StartQuest(requestBody.playerQuestID, requestBody.questID, null, null, StartQuestHandler, null);
    }

    /// <summary>
    /// Starting returns no quest object, so the player quest id is kept and the quests for this
    /// quest id are fetched. GetPlayerQuestsHandler then keeps the one whose oid matches.
    /// </summary>
    private void StartQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFStartQuestSvc.GSFRequest requestBody = (GSFStartQuestSvc.GSFRequest)(request.Body);
        List<GSFOID> questIds = new List<GSFOID>();
        questIds.Add(requestBody.questId);
        mPlayerQuestId = requestBody.playerQuestId;
        QuestManager.Instance.GetPlayerQuestsByIds(questIds, GetPlayerQuestsHandler);
    }

    private void GetPlayerQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerQuestsByQuestIdsSvc.GSFResponse responseBody = (GSFGetPlayerQuestsByQuestIdsSvc.GSFResponse)(response.Body);

        if (responseBody.playerQuests != null && responseBody.playerQuests.Count > 0)
        {
            foreach (GSFPlayerQuest quest in responseBody.playerQuests)
            {
                if (quest.oid == mPlayerQuestId)
                {
                    mPlayerQuest = quest;
                    GetQuestData();
                    break;
                }
            }
        }

        if (mPlayerQuest == null)
        {
            Debugger.LogError("Player quest not returned by server");
        }
    }

    /// <summary>
    /// The lists are cleared before the async reload, so GetItem and GetSlotImage report nothing
    /// until GetQuestDataHandler and GetAssetsHandler have run.
    /// </summary>
    private void GetQuestData()
    {
        mGiftItems.Clear();
        mSpinItems.Clear();
        mGiftImages = null;

        if (mPlayerQuest != null)
        {
            QuestManager.Instance.GetRuleInstanceData(mPlayerQuest.oid, null, null, string.Empty, true, null, GetQuestDataHandler);
        }
        else
        {
            Debugger.LogError("Player quest not found");
        }
    }

    /// <summary>
    /// Walking backwards lets RemoveAt drop spin entries without shifting entries still to be
    /// visited. It also leaves mSpinItems in reverse award order, so mSpinItems[0] is the last spin
    /// entry.
    /// </summary>
    private void GetQuestDataHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInstanceDataSvc.GSFResponse responseBody = (GSFGetRuleInstanceDataSvc.GSFResponse)(response.Body);
        mGiftItems = GetAwards(responseBody.property);

        for (int i = mGiftItems.Count - 1; i >= 0; i--)
        {
            if (mGiftItems[i].slot == 0 && mGiftItems[i].layer == 0)
            {
                SpinItem spinItem = new SpinItem();
                spinItem.oid = mGiftItems[i].oid;
                spinItem.count = mGiftItems[i].count;
                spinItem.instanceId = mGiftItems[i].instanceId;
                mSpinItems.Add(spinItem);
                mGiftItems.RemoveAt(i);
            }
        }

        // The sort puts gifts in slot order, then layer order, so list indices no longer follow
        // the server's order.
        mGiftItems.Sort(CompareGiftItems);

        if (mRenewWheel)
        {
            mUIManager.UpdateDisplay();
            mRenewWheel = false;
        }

        GetItemImages();
    }

    /// <summary>
    /// The images come from the quest template's assets, not from each gift item.
    /// </summary>
    private void GetItemImages()
    {
        List<GSFOID> oids = new List<GSFOID>();

        if (mPlayerQuest != null)
        {
            oids.Add(mPlayerQuest.quest.oid);
            QuestManager.Instance.GetAssetsByOIDs(oids, GetAssetsHandler);
        }
        else
        {
            Debugger.LogError("Player quest not found");
        }
    }

    private void GetAssetsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetAssetsByOIDsSvc.GSFResponse responseBody = (GSFGetAssetsByOIDsSvc.GSFResponse)(response.Body);
        bool responded = false;

        // TryGetValue writes straight into mGiftImages. Listeners are notified through
        // UpdateWheelIcon only when a non-null image list was found.
        if (responseBody.assets != null && responseBody.assets.Count > 0 && responseBody.assets[0].assetMap.TryGetValue("Images", out mGiftImages) && mGiftImages != null)
        {
            responded = true;
            NotificationService<bool>.Notify("UpdateWheelIcon", true);
        }

        if (!responded)
        {
            Debugger.LogWarning("Missing images for gift items");
        }
    }

    /// <summary>
    /// The item oid is taken from the first oid of the request, because the response is not keyed
    /// by item. Each "Wheel Icon" asset is matched to a gift index and to the pending callback for
    /// that oid.
    /// </summary>
    private void GetItemAssetsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetAssetsByOIDsSvc.GSFResponse responseBody = (GSFGetAssetsByOIDsSvc.GSFResponse)(response.Body);
        GSFGetAssetsByOIDsSvc.GSFRequest requestBody = (GSFGetAssetsByOIDsSvc.GSFRequest)(request.Body);
        bool responded = false;
        GSFOID oid = requestBody.oids[0];

        if (responseBody.assets != null && responseBody.assets.Count > 0)
        {
            List<GSFAsset> assets = null;

            if (responseBody.assets[0].assetMap.TryGetValue("Images", out assets) && assets != null)
            {
                foreach (GSFAsset asset in assets)
                {
                    if (asset.groupName == "Wheel Icon")
                    {
                        bool imageHandled = false;
                        ImageData imgData = new ImageData();
                        imgData.index = -1;
                        imgData.callback = null;

                        for (int i = 0; i < mGiftItems.Count && imgData.index < 0; i++)
                        {
                            if (mGiftItems[i].oid == oid)
                            {
                                imgData.index = i;
                            }
                        }

                        // The callback is removed after its first use, so a later Wheel Icon asset
                        // for the same oid finds no callback and only logs.
                        if (mImgCallbacks.ContainsKey(oid))
                        {
                            imgData.callback = mImgCallbacks[oid];
                            if (imgData.index >= 0)
                            {
                                DownloadManager.LoadAsset(asset, ImageHandler, typeof(Texture2D), imgData);
                                imageHandled = true;
                            }
                            mImgCallbacks.Remove(oid);
                        }

                        if (!imageHandled)
                        {
                            if (imgData.callback != null)
                            {
                                imgData.callback(null);
                            }
                            Debugger.LogWarning("Error in handling image for gift item " + oid);
                        }

                        responded = true;
                    }
                }
            }
        }

        if (!responded)
        {
            Debugger.LogWarning("Missing image for gift item " + oid);
        }
    }

    /// <summary>
    /// Caches a good texture on the gift, or as the free spin image, before calling back, so later
    /// GetSlotImage calls answer without a download. The callback gets null when the asset is not a
    /// Texture2D.
    /// </summary>
    private void ImageHandler(string path, object obj, object param)
    {
        Texture2D item = null;
        ImageData itemImg = (ImageData)param;

        if (obj != null && obj is Texture2D)
        {
            item = (Texture2D)obj;
            if (itemImg.index >= 0)
            {
                mGiftItems[itemImg.index].image = item;
            }
            else
            {
                mFreeSpinImage = item;
            }
        }
        else
        {
            Debugger.LogWarning("Bad image for gift item " + (itemImg.index >= 0 ? mGiftItems[itemImg.index].oid.ToString() : "free spin"));
        }

        if (itemImg.callback != null)
        {
            itemImg.callback(item);
        }
    }

    #endregion

    #region Is there a next spin call backs

    /// <summary>
    /// The results are read by position, in the order GetSpinData sent the flags. A next spin
    /// exists only when the timer flag equals 1; the third value is then divided by 1000, so 90000
    /// becomes 90. Otherwise the time is -1.
    /// </summary>
    private void SpinDataHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleCountListSvc.GSFResponse responseBody = (GSFGetRuleCountListSvc.GSFResponse)(response.Body);

        if (responseBody.itemPairs.Count >= 3)
        {
            mTotalSpins = (int)responseBody.itemPairs[0].b.Value;
            mNextSpin = (responseBody.itemPairs[1].b.GetValueOrDefault() == 1 && responseBody.itemPairs[1].b != null);
            mTimeToNextSpin = (mNextSpin ? responseBody.itemPairs[2].b.Value / 1000f : -1);
        }
        else
        {
            mTotalSpins = 0;
            mNextSpin = false;
            mTimeToNextSpin = -1;
            Debugger.LogError("Value(s) for spin not returned by server");
        }

        ContinueSpinDataHandling();
    }

    private void SpinDataErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        mTotalSpins = 0;
        mNextSpin = false;
        mTimeToNextSpin = -1;
        ContinueSpinDataHandling();
    }

    /// <summary>
    /// With refresh requested, the callback is held back until RefreshDataHandler has re-read the
    /// spin entries; otherwise it runs now. Clearing the callback afterwards lets GetSpinData
    /// accept the next request.
    /// </summary>
    private void ContinueSpinDataHandling()
    {
        if (mRefreshData && mPlayerQuest != null)
        {
            QuestManager.Instance.GetRuleInstanceData(mPlayerQuest.oid, null, null, string.Empty, true, null, RefreshDataHandler);
        }
        else
        {
            if (mPlayerQuest == null)
            {
                Debugger.LogError("Player quest not found");
            }

            if (mSpinDataCallback != null)
            {
                mSpinDataCallback(mTotalSpins, mTimeToNextSpin);
                mSpinDataCallback = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds only the spin entries from fresh rule data and leaves mGiftItems and their cached
    /// images alone. Entries are collected in reverse, as in GetQuestDataHandler.
    /// </summary>
    private void RefreshDataHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInstanceDataSvc.GSFResponse responseBody = (GSFGetRuleInstanceDataSvc.GSFResponse)(response.Body);
        List<GiftItem> awards = GetAwards(responseBody.property);
        mSpinItems.Clear();

        for (int i = awards.Count - 1; i >= 0; i--)
        {
            if (awards[i].slot == 0 && awards[i].layer == 0)
            {
                SpinItem spinItem = new SpinItem();
                spinItem.oid = awards[i].oid;
                spinItem.count = awards[i].count;
                spinItem.instanceId = awards[i].instanceId;
                mSpinItems.Add(spinItem);
            }
         }

        if (mSpinDataCallback != null)
        {
            mSpinDataCallback(mTotalSpins, mTimeToNextSpin);
            mSpinDataCallback = null;
        }
    }

    private void TimeToNextSpinErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        mTimeToNextSpin = 0;

        if (mSpinDataCallback != null)
        {
            mSpinDataCallback(mTotalSpins, mTimeToNextSpin);
            mSpinDataCallback = null;
        }
    }

    #endregion

    #region BuySpin call backs

    /// <summary>
    /// The two refusal codes show their own warnings and return a null id. Any other code with
    /// purchased items refreshes the player stats and returns the first item's oid, which AwardItem
    /// later sells when that spin is used.
    /// </summary>
    private void BuySpinHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPurchaseItemsSvc.GSFResponse responseBody = (GSFPurchaseItemsSvc.GSFResponse)(response.Body);
        GSFOID spinId = null;

        switch(responseBody.purchaseResponse)
        {
            case (int)GSFErrorCodes.UserServiceErrors.INVALID_PURCHASES:
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, 
                    string.Empty, cCannotBuySpin);
                break;

            case (int)GSFErrorCodes.UserServiceErrors.INSUFFICIENT_FUNDS:
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, 
                    string.Empty, cNotEnoughMoney);
                break;

            default:
                if (responseBody.purchasedPlayerItems.Count > 0)
                {
                    PlayerStatsUpdater.Instance.GetPlayerStats();
                    spinId = responseBody.purchasedPlayerItems[0].oid;
                }
                break;
        }

        if (mBuySpinCallback != null)
        {
            mBuySpinCallback(spinId);
            mBuySpinCallback = null;
        }
    }

    /// <summary>
    /// A failed call shows the same refusal warning and reports a null id.
    /// </summary>
    private void BuySpinErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, cCannotBuySpin);
        if (mBuySpinCallback != null)
        {
            mBuySpinCallback(null);
            mBuySpinCallback = null;
        }
    }

    #endregion

    #region Sell spin call backs

    /// <summary>
    /// The gift is added whatever the sale result was; the error handler below does the same.
    /// </summary>
    private void SellItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        AddSpinQuestItemHandler(null, null, null);
    }

    private void SellItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        AddSpinQuestItemHandler(null, null, null);
    }

    /// <summary>
    /// Adds the gift chosen by AwardItem, with the position carrying its slot and layer. Gift index
    /// 2 with slot 5 and layer 1, for example, gives position (5, 1, 0).
    /// </summary>
    private void AddSpinQuestItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (mPlayerQuest != null)
        {
            GSFZoneInstance zoneInstance = ZoneManager.Instance.currentZone;
            GSFOID oid = (zoneInstance != null ? zoneInstance.oid : null);
            GSFObjectPosition position = new GSFObjectPosition();
            position.x = mGiftItems[mGiftIndex].slot;
            position.y = mGiftItems[mGiftIndex].layer;
            position.z = 0;
            QuestManager.Instance.AddQuestItem(mPlayerQuest.oid, mPlayerQuest.quest.oid, mGiftItems[mGiftIndex].instanceId,
                mGiftItems[mGiftIndex].oid, mGiftItems[mGiftIndex].count, string.Empty, oid, position, null, null, string.Empty, null, AddQuestItemHandler);
        }
        else
        {
            Debugger.LogError("Player quest not found");
        }
    }

    /// <summary>
    /// The item id comes from the add request. Non-stat items go through the inventory award flow;
    /// an experience award may show the level-limit billboard. The quest data is always reloaded,
    /// which clears and refills both lists.
    /// </summary>
    private void AddQuestItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAddQuestItemSvc.GSFRequest requestBody = (GSFAddQuestItemSvc.GSFRequest)(request.Body);
        GSFPlayerStatsType.GSFValue? statsType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(requestBody.itemId);
        
        if (statsType == null)
        {
            InventoryManager.Instance.ItemAwarded(null, requestBody.itemId, ItemAwardedHandler);
        }
        else
        {
            if ((GSFPlayerStatsType.GSFValue)statsType == GSFPlayerStatsType.GSFValue.EXPERIENCE)
            {
                if (FreePlayModeManager.Instance.GetRewardState(0) == FreePlayModeManager.RewardState.NoXPPointsAndBillboard)
                {
                    BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
                }
            }
        }

        GetQuestData();
    }

    /// <summary>
    /// Rebuilds the item to learn its filter type, then reloads that part of the inventory.
    /// AvatarItem is used when the item cannot be built.
    /// </summary>
    private void ItemAwardedHandler(GSFPlayerItem playerItem, object callData)
    {
        if (playerItem != null && playerItem.item != null)
        {
            ItemBase item = InventoryManager.Instance.BuildGSFItem(playerItem, true);
            ItemFilterType filterType = (item != null ? InventoryManager.Instance.GetItemFilterType(item) : ItemFilterType.AvatarItem);
            InventoryManager.Instance.GetInventory(InventoryLoadedHandler, filterType, false);
        }
        else
        {
            Debugger.LogError("Invalid award item - " + ((playerItem != null) ? playerItem.oid.ToString() : "null"));
        }
    }

    private void InventoryLoadedHandler(List<List<ItemBase>> items)
    {
        USPopulateInventoryGrid.Instance.OnInventoryLoaded(items);
    }

    #endregion

    #endregion

    #region Helper methods

    /// <summary>
    /// Reads the quest's Registered group into gifts; an empty list comes back when the group is
    /// missing. Count defaults to 1 and slot and layer to 0, so an entry without X and Y counts as
    /// a spin entry. Entries with a missing or unparsable TemplateID are dropped. A missing
    /// Source_ID keeps the entry, with a null instanceId.
    /// </summary>
    private List<GiftItem> GetAwards(GSFRuleProperty ruleProperty)
    {
        List<GiftItem> awards = new List<GiftItem>();
        List<GSFRuleProperty> registeredGrp = null;
        ruleProperty.childrenGroup.TryGetValue("Registered", out registeredGrp);

        if (registeredGrp == null)
        {
            Debugger.LogWarning("Missing Registered group");
            return(awards);
        }

        foreach (GSFRuleProperty registered in registeredGrp)
        {
            GiftItem awardItem = new GiftItem();
            int count = GetIntegerValue(registered, "Count", "gift item count", 1);
            awardItem.count = count;
            int slot = GetIntegerValue(registered, "X", "gift item slot", 0);
            awardItem.slot = slot;
            int layer = GetIntegerValue(registered, "Y", "gift item layer", 0);
            awardItem.layer = layer;

            string instanceId = null;
            registered.properties.TryGetValue("Source_ID", out instanceId);
            if (!string.IsNullOrEmpty(instanceId))
            {
                awardItem.instanceId = instanceId;
            }
            else
            {
                Debugger.LogWarning("Missing gift item instance id");
            }

            string oidStr = null;
            registered.properties.TryGetValue("TemplateID", out oidStr);
            if (oidStr != null)
            {
                long oid = 0;
                // TemplateID is parsed as hex, so "1A" gives oid 26.
                if (long.TryParse(oidStr, NumberStyles.HexNumber, null, out oid))
                {
                    awardItem.oid = new GSFOID(oid);
                    awards.Add(awardItem);
                }
                else
                {
                    Debugger.LogWarning("Bad gift item oid " + oidStr);
                }
            }
            else
            {
                Debugger.LogWarning("Missing gift item oid");
            }
        }
        return (awards);
    }

    /// <summary>
    /// A missing property yields defaultValue. A present but unparsable one yields 0, because
    /// int.TryParse sets its out value to 0 when it fails.
    /// </summary>
    private int GetIntegerValue(GSFRuleProperty item, string name, string description, int defaultValue)
    {
        int ret = defaultValue;
        string value = null;

        item.properties.TryGetValue(name, out value);

        if (value != null)
        {
            if (!int.TryParse(value, out ret))
            {
                Debugger.LogWarning("Bad " + description + " " + value);
            }
        }
        else
        {
            Debugger.LogWarning("Missing " + description);
        }

        return (ret);
    }

    /// <summary>
    /// Orders gifts by slot, then layer, then numeric oid. A duplicate slot and layer pair is
    /// logged; slot 2 layer 1 sorts before slot 2 layer 3, and both come before slot 4. The same
    /// reference compares equal.
    /// </summary>
    private int CompareGiftItems(GiftItem giftItem1, GiftItem giftItem2)
    {
        int retVal = 0;

        if (giftItem1 != giftItem2)
        {
            if (giftItem1.slot == giftItem2.slot)
            {
                if (giftItem1.layer == giftItem2.layer)
                {
                    Debugger.LogWarning("Two gift items with same slot (" + giftItem1.slot +
                        ") and layer (" + giftItem1.layer + ")");
                    retVal = giftItem1.oid.ToLong().CompareTo(giftItem2.oid.ToLong());
                }
                else
                {
                    retVal = giftItem1.layer.CompareTo(giftItem2.layer);
                }
            }
            else
            {
                retVal = giftItem1.slot.CompareTo(giftItem2.slot);
            }
        }

        return (retVal);
    }

    #endregion
}

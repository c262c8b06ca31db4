/*
 * Wraps the game server's wallet-store requests for listing store items and for a two-step
 * purchase: open an order, then confirm it. Results go back through caller-supplied delegates.
 * Each of the three operations keeps one pending handler and its call data in fields, and a second
 * call while that handler is set is refused with an immediate callback. On Steam,
 * PurchaseStoreItem also listens for Steam's microtransaction authorization, and the caller hears
 * back only once both the server's order reply and Steam's answer are in, tracked by two nullable
 * flags. Server error strings that start with a numeric code are turned into localization keys
 * through the table that Initialize fills.
 */
using ManagedSteam;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SteamStoreServices : BaseCommunicationManager
{
    /// <summary>
    /// Server side of the Steam join: null until the purchase request is answered, true once an
    /// order id came back, false when the request failed.
    /// </summary>
    private bool? mServerResponded = null;
    /// <summary>
    /// Steam side of the join: null until the authorization event fires, then true if the purchase
    /// was authorized and false if it was declined.
    /// </summary>
    private bool? mSteamResponded = null;
    /// <summary>
    /// Order id from the current purchase's server reply. It is reset at the start of each purchase
    /// so an old id is never reported.
    /// </summary>
    private string mOrderId = null;
    /// <summary>
    /// Store identifier sent with the item-list request and with every purchase and confirmation
    /// request.
    /// </summary>
    private GSFOID ExternalPurchasesStoreId = new GSFOID((byte)4, (byte)72, (byte)0, 7827124L);
    /// <summary>
    /// Maps the numeric prefix of a server error string to a localization key. It is empty until
    /// Initialize runs, so before that every coded error falls back to the connection-error text.
    /// </summary>
    private Dictionary<int, string> mErrorMessages = new Dictionary<int, string>();
    /// <summary>
    /// A non-null value means a GetStoreItems request is in flight. Further GetStoreItems calls are
    /// refused until the reply or Clear releases it.
    /// </summary>
    private StoreItemsHandler mStoreItemsHandler;
    private object mStoreItemsCallData;
    /// <summary>
    /// Same single-slot rule as mStoreItemsHandler, applied to the first purchase step.
    /// </summary>
    private PurchaseItemHandler mPurchaseItemHandler;
    private object mPurchaseItemCallData;
    /// <summary>
    /// Slot for the confirmation step. None of the confirmation reply handlers set it back to null;
    /// only Clear does.
    /// </summary>
    private PurchaseItemHandler mConfirmPurchaseOfItemHandler;
    private object mConfirmPurchaseCallData;
    /// <summary>
    /// Cached item list from the first successful list reply. Later GetStoreItems calls are
    /// answered from it without a server request until Clear drops it.
    /// </summary>
    private List<GSFStoreItem> mStoreItems;

    /// <summary>
    /// orderId is null whenever the step did not produce an order. errorText is empty on success
    /// and on a Steam decline; otherwise it carries a localized or server message.
    /// </summary>
    public delegate void PurchaseItemHandler(string orderId, string errorText, object callData);
    public delegate void StoreItemsHandler(List<GSFStoreItem> storeItems, object callData);

    public SteamStoreServices()
	{
	}

    /// <summary>
    /// Clears the table first because Dictionary.Add throws on a duplicate key, so calling
    /// Initialize twice would otherwise fail on code 2.
    /// </summary>
    public void Initialize()
    {
        mErrorMessages.Clear();

        // Codes 2–16 and 100–105 split into connection and purchase failures, and 16 has its own
        // key. Any code not listed here falls back to the connection error in
        // PurchaseStoreItemErrorHandler.
        mErrorMessages.Add(2, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(3, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(4, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(5, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(6, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(7, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(8, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(9, "LOC_Steam_Connection_Error");
        mErrorMessages.Add(10, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(11, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(12, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(13, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(14, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(15, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(16, "LOC_Steam_Already_Member");

        mErrorMessages.Add(100, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(101, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(102, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(103, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(104, "LOC_Steam_Purchase_Error");
        mErrorMessages.Add(105, "LOC_Steam_Purchase_Error");
    }

    /// <summary>
    /// Drops every pending handler so each operation accepts a new call, and empties the item cache
    /// so the next GetStoreItems goes back to the server. The call-data fields and the Steam join
    /// flags are left as they are.
    /// </summary>
    public void Clear()
    {
        mOrderId = null;

        mStoreItemsHandler = null;
        mPurchaseItemHandler = null;
        mConfirmPurchaseOfItemHandler = null;
        mStoreItems = null;
    }

    /// <summary>
    /// The callback always runs exactly once per accepted or refused call. It runs either from the
    /// server reply, synchronously from the cache, or at once with a null list when another list
    /// request is pending.
    /// </summary>
    public void GetStoreItems(StoreItemsHandler callback, object callData)
    {
        if (callback != null)
        {
            if (mStoreItemsHandler == null)
            {
                mStoreItemsHandler = callback;
                mStoreItemsCallData = callData;

                if (mStoreItems == null)
                {
                    UserServiceCall(344,
                                    new GSFGetAllStoreItemsSvc.GSFRequest(ExternalPurchasesStoreId, null, 8, null),
                                    GetStoreItemsHandler,
                                    GetStoreItemsErrorHandler);
                }
                else
                {
                    // Cache hit: the success handler is called directly with null arguments. This
                    // works because GetStoreItemsHandler reads the response only while mStoreItems
                    // is null, and the callback runs before GetStoreItems returns.
                    GetStoreItemsHandler(null, null, null, null);
                }
            }
            else
            {
                Debugger.LogError("Store inventory call is active");
                // The refused caller gets a null list immediately, while the pending request keeps
                // its slot and its own call data.
                callback(null, callData);
            }
        }
        else
        {
            // With no callback, nothing is sent and nothing is recorded.
            Debugger.LogError("Store inventory callback function is null");
        }
    }

    /// <summary>
    /// First purchase step: asks the server to open an order for storeItem. The request carries 0
    /// as its first argument, where ConfirmPurchaseOfItem sends 1.
    /// </summary>
    public void PurchaseStoreItem(GSFStoreItem storeItem, PurchaseItemHandler callback, object callData)
    {
        if (callback != null)
        {
            if (mPurchaseItemHandler == null)
            {
                mPurchaseItemHandler = callback;
                mPurchaseItemCallData = callData;

                // Order id and both join flags are reset here so a reply from an earlier purchase
                // cannot be combined with this one.
                mOrderId = null;

                mServerResponded = null;
                mSteamResponded = null;

                // The user and app identity sent depends on the host. Facebook uses the site user
                // id and app id, Google and Apple send fixed strings, and Steam sends the Steam
                // user id and app id. A host value that matches no case sends nothing, and the
                // handler slot stays occupied.
                switch (GameSettings.host)
                {
                    case Host.facebook:
                        UserServiceCall(567,
                                        new GSFPurchaseWalletItemSvc.GSFRequest(0,
                                                                                GameSettings.host.ToString(),
                                                                                GameSettings.ExternalSiteUsrID,
                                                                                GameSettings.FacebookAppID,
                                                                                null,
                                                                                ExternalPurchasesStoreId,
                                                                                storeItem,
                                                                                null,
                                                                                null),
                                        PurchaseStoreItemHandler,
                                        PurchaseStoreItemErrorHandler);
                        break;
                    case Host.google:
                        UserServiceCall(567,
                                        new GSFPurchaseWalletItemSvc.GSFRequest(0,
                                                                                GameSettings.host.ToString(),
                                                                                "anonymous",
                                                                                "AmazingWorld",
                                                                                null,
                                                                                ExternalPurchasesStoreId,
                                                                                storeItem,
                                                                                null,
                                                                                null),
                                        PurchaseStoreItemHandler,
                                        PurchaseStoreItemErrorHandler);
                        break;
                    case Host.apple:
                        UserServiceCall(567,
                                        new GSFPurchaseWalletItemSvc.GSFRequest(0,
                                                                                GameSettings.host.ToString(),
                                                                                "anonymous",
                                                                                "AmazingWorld",
                                                                                null,
                                                                                ExternalPurchasesStoreId,
                                                                                storeItem,
                                                                                null,
                                                                                null),
                                        PurchaseStoreItemHandler,
                                        PurchaseStoreItemErrorHandler);
                        break;
                    case Host.steam:
                        if (Steamworks.activeInstance != null)
                        {
                            // Subscribed before the request goes out. SteamConfirmationHandler and
                            // the server-failure paths remove it, so it fires at most once per
                            // purchase.
                            Steamworks.SteamInterface.User.MicroTxnAuthorizationResponse += SteamConfirmationHandler;

                            UserServiceCall(567,
                                            new GSFPurchaseWalletItemSvc.GSFRequest(0,
                                                                                    GameSettings.host.ToString(),
                                                                                    Steamworks.activeInstance.GetSteamID().ToString(),
                                                                                    Steamworks.activeInstance.GetSteamAppID().ToString(),
                                                                                    null,
                                                                                    ExternalPurchasesStoreId,
                                                                                    storeItem,
                                                                                    null,
                                                                                    null),
                                            PurchaseStoreItemHandler,
                                            PurchaseStoreItemErrorHandler);
                        }
                        else
                        {
                            Debugger.LogError("Steam is not active");

                            // No Steam instance: no request is sent and the caller gets the
                            // localized "not active" text at once.
                            callback(null, Localization.Instance.Get("LOC_Steam_SteamNotActive"), callData);
                        }
                        break;
                }
            }
            else
            {
                Debugger.LogError("Purchase store item call is active");

                // Refused while another purchase is pending. The new caller gets the localized
                // active-purchase text and the pending purchase is untouched.
                callback(null, Localization.Instance.Get("LOC_Steam_ActivePurchase"), callData);
            }
        }
        else
        {
            Debugger.LogError("Purchase store item callback function is null");
        }
    }

    /// <summary>
    /// Second purchase step: sends the order id back with request value 1 and the lower-cased host
    /// name. callback may be null, in which case only a warning is logged and the paths below skip
    /// calling it.
    /// </summary>
    public void ConfirmPurchaseOfItem(string orderId, GSFStoreItem storeItem, PurchaseItemHandler callback, object callData)
    {
// storeItem is dereferenced here, so a null item throws before any request is made.
UnityEngine.Debug.Log("ConfirmPurchaseOfItem::" + storeItem.sku);
if(callback == null)
{
UnityEngine.Debug.LogWarning("callback is null on ConfirmPurchaseOfItem");
}
        // A recorded confirmation handler blocks every later confirmation until Clear, and the
        // caller is told the purchase is still active.
        if (mConfirmPurchaseOfItemHandler == null)
        {
            switch (GameSettings.host)
            {
                case Host.facebook:
                    // On Facebook the callback and callData are not recorded, so the reply
                    // handlers log a missing callback instead of calling back.
                    UserServiceCall(567,
                                    new GSFPurchaseWalletItemSvc.GSFRequest(1,
                                                                            GameSettings.host.ToString().ToLower(),
                                                                            GameSettings.ExternalSiteUsrID,
                                                                            GameSettings.FacebookAppID,
                                                                            orderId,
                                                                            ExternalPurchasesStoreId,
                                                                            storeItem,
                                                                            null,
                                                                            null),
                                    ConfirmPurchaseOfItemHandler,
                                    ConfirmPurchaseOfItemErrorHandler);
                    break;

                case Host.google:
                case Host.apple:
                    {
                        // Google and Apple record storeItem, not callData, as the value handed
                        // back to the callback. callData is instead cast to string and sent in the
                        // request, so it must be a string or null here, otherwise the cast throws
                        // InvalidCastException.
                        mConfirmPurchaseOfItemHandler = callback;
                        mConfirmPurchaseCallData = storeItem;

                        UserServiceCall(567,
                                        new GSFPurchaseWalletItemSvc.GSFRequest(1,
                                                                                GameSettings.host.ToString().ToLower(),
                                                                                "anonymous",
                                                                                "AmazingWorld",
                                                                                orderId,
                                                                                ExternalPurchasesStoreId,
                                                                                storeItem,
                                                                                (string)callData,
                                                                                null),
                                        ConfirmPurchaseOfItemHandler,
                                        ConfirmPurchaseOfItemErrorHandler);
                    }
                    break;
                case Host.steam:
                    if (Steamworks.activeInstance != null)
                    {
                        // Steam records the caller's callData, which ConfirmPurchaseOfItemHandler
                        // passes back unchanged.
                        mConfirmPurchaseOfItemHandler = callback;
                        mConfirmPurchaseCallData = callData;

                        UserServiceCall(567,
                                        new GSFPurchaseWalletItemSvc.GSFRequest(1,
                                                                                GameSettings.host.ToString().ToLower(),
                                                                                Steamworks.activeInstance.GetSteamID().ToString(),
                                                                                Steamworks.activeInstance.GetSteamAppID().ToString(),
                                                                                orderId,
                                                                                ExternalPurchasesStoreId,
                                                                                storeItem, null, null),
                                                                                ConfirmPurchaseOfItemHandler,
                                                                                ConfirmPurchaseOfItemErrorHandler);
                    }
                    else
                    {
                        Debugger.LogError("Steam is not active");

                        if (callback != null)
                        {
                            callback(null, Localization.Instance.Get("LOC_Steam_SteamNotActive"), callData);
                        }
                    }
                    break;
            }
        }
        else
        {
            Debugger.LogError("Confirm purchase of item call is active");

            if (callback != null)
            {
                callback(null, Localization.Instance.Get("LOC_Steam_ActivePurchase"), callData);
            }
        }
    }

    /// <summary>
    /// Also called directly with null arguments on a cache hit. The response is read only when the
    /// cache is empty, and a body of another type makes the 'as' cast null and the next line throw.
    /// </summary>
    private void GetStoreItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (mStoreItems == null)
        {
            GSFGetAllStoreItemsSvc.GSFResponse getAllStoreItemsRsp = response.Body as GSFGetAllStoreItemsSvc.GSFResponse;

            mStoreItems = getAllStoreItemsRsp.storeItems;
        }

        if (mStoreItemsHandler == null)
        {
            Debugger.LogError("GetStoreItems callback is null");

            return;
        }

        if (mStoreItemsHandler != null)
        {
            // The slot is still set while the callback runs, so a GetStoreItems call made from
            // inside the callback is refused as already active.
            mStoreItemsHandler(mStoreItems, mStoreItemsCallData);
        }

        mStoreItemsHandler = null;
    }

    /// <summary>
    /// On failure the caller gets a null list. The cache stays null, so the next GetStoreItems call
    /// asks the server again.
    /// </summary>
    private void GetStoreItemsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);

        if (mStoreItemsHandler == null)
        {
            Debugger.LogError("GetStoreItems callback is null");

            return;
        }

        mStoreItemsHandler(null, mStoreItemsCallData);
        mStoreItemsHandler = null;
    }

    /// <summary>
    /// Handles the server's reply to the first purchase step; what happens next depends on the
    /// host.
    /// </summary>
    private void PurchaseStoreItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPurchaseWalletItemSvc.GSFResponse purchaseWalletItemRsp = response.Body as GSFPurchaseWalletItemSvc.GSFResponse;
        GSFPurchaseWalletItemSvc.GSFRequest purchaseWalletItemReq = request.Body as GSFPurchaseWalletItemSvc.GSFRequest;

        switch (GameSettings.host)
        {
            case Host.facebook:
                Debugger.Log("PurchaseStoreItemHandler doFacebookPurchase");
                // Facebook hands the order id to FacebookAPI and starts either its subscription
                // flow (object type 176) or its regular purchase flow. The caller's callback is
                // not invoked here.
                if (purchaseWalletItemReq.item.objectID.ObjectType == 176)
                {
                    FacebookAPI.requestID = purchaseWalletItemRsp.order_id;
                    FacebookAPI.doFacebookSubscriptionPurchase(purchaseWalletItemReq.item.sku);
                }
                else
                {
                    FacebookAPI.requestID = purchaseWalletItemRsp.order_id;
                    FacebookAPI.doFacebookPurchase(purchaseWalletItemReq.item.sku);
                }
                break;
            case Host.google:
            case Host.apple:
                // Google and Apple need no second answer, so the caller gets the order id as soon
                // as the server replies.
                mServerResponded = true;
                mOrderId = purchaseWalletItemRsp.order_id;

                if (mPurchaseItemHandler != null)
                {
                    mPurchaseItemHandler(mOrderId, string.Empty, mPurchaseItemCallData);
                    mPurchaseItemHandler = null;
                }
                break;

            case Host.steam:
                // Steam join. For example, if the server answers first with order "A",
                // mSteamResponded is still null, so nothing is reported yet; when Steam then
                // authorizes, SteamConfirmationHandler reports "A". If Steam declines first, the
                // later server reply finds mSteamResponded false and reports a null order.
                if (purchaseWalletItemRsp != null && !string.IsNullOrEmpty(purchaseWalletItemRsp.order_id))
                {
                    mServerResponded = true;
                    mOrderId = purchaseWalletItemRsp.order_id;

                    if (mSteamResponded != null && mPurchaseItemHandler != null)
                    {
                        mPurchaseItemHandler(mSteamResponded.Value ? mOrderId : null, string.Empty, mPurchaseItemCallData);
                        mPurchaseItemHandler = null;
                    }
                }
                else
                {
                    mServerResponded = false;

                    Debugger.LogError("Purchase store item server response is null");

                    // A failed or empty server reply ends the purchase at once. It stops listening
                    // for Steam and reports the localized purchase error without waiting for
                    // Steam's answer.
                    Steamworks.SteamInterface.User.MicroTxnAuthorizationResponse -= SteamConfirmationHandler;

                    if (mPurchaseItemHandler != null)
                    {
                        mPurchaseItemHandler(null, Localization.Instance.Get("LOC_Steam_Purchase_Error"), mPurchaseItemCallData);
                        mPurchaseItemHandler = null;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs the shared ErrorHandler, raises the PurchaseError notification and stops listening for
    /// Steam, even when no caller is waiting.
    /// </summary>
    private void PurchaseStoreItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);
        NotificationService<bool>.Notify("PurchaseError", true);

        mServerResponded = false;
        Steamworks.SteamInterface.User.MicroTxnAuthorizationResponse -= SteamConfirmationHandler;

        Debugger.LogError("Server error = " + (error.Header.appString != null ? error.Header.appString : "<null>"));

        if (mPurchaseItemHandler != null)
        {
            int errorCode = 0;
            // The code is the text before the first ':'. With "16:…" the separator index is 2,
            // "16" parses to 16, and the caller gets LOC_Steam_Already_Member. A null string
            // yields index 0, which skips Substring on null.
            int errorSeperatorIndex = error.Header.appString != null ? error.Header.appString.IndexOf(':') : 0;

            if (errorSeperatorIndex > 0 && int.TryParse(error.Header.appString.Substring(0, errorSeperatorIndex), out errorCode))
            {
                string errorKey = string.Empty;

                if (mErrorMessages.TryGetValue(errorCode, out errorKey))
                {
                    mPurchaseItemHandler(null, Localization.Instance.Get(errorKey), mPurchaseItemCallData);
                }
                else
                {
                    // The prefix parsed but is not in the table, for example "42:…", so the
                    // generic connection error is shown.
                    mPurchaseItemHandler(null, Localization.Instance.Get("LOC_Steam_Connection_Error"), mPurchaseItemCallData);
                }
            }
            else
            {
                // No usable prefix: no ':' (index -1), a leading ':' (index 0), a null string, or
                // non-numeric text such as "abc:def". All of these give the connection error.
                mPurchaseItemHandler(null, Localization.Instance.Get("LOC_Steam_Connection_Error"), mPurchaseItemCallData);
            }

            mPurchaseItemHandler = null;
        }
    }

    /// <summary>
    /// Steam's answer to the authorization prompt. It unsubscribes first so the event is handled
    /// only once per purchase.
    /// </summary>
    private void SteamConfirmationHandler(CallbackStructures.MicroTxnAuthorizationResponse value)
    {
        Steamworks.SteamInterface.User.MicroTxnAuthorizationResponse -= SteamConfirmationHandler;

        // A non-zero Authorized value counts as approval.
        if (value.Authorized != 0)
        {
            mSteamResponded = true;

            if (mServerResponded != null && mPurchaseItemHandler != null)
            {
                // If the server already replied, the order id is reported only when the server
                // succeeded; otherwise the call waits for PurchaseStoreItemHandler to close the
                // join.
                mPurchaseItemHandler(mServerResponded.Value ? mOrderId : null, string.Empty, mPurchaseItemCallData);
                mPurchaseItemHandler = null;
            }
        }
        else
        {
            NotificationService<bool>.Notify("PurchaseError", true);

            mSteamResponded = false;

            if (mServerResponded != null && mPurchaseItemHandler != null)
            {
                // A decline is reported as a null order with empty error text, unlike server
                // failures, which carry a localized message.
                mPurchaseItemHandler(null, string.Empty, mPurchaseItemCallData);
                mPurchaseItemHandler = null;
            }
        }
    }

    /// <summary>
    /// Raises the PurchaseError notification with false before checking for a caller, so the
    /// notification goes out even on the Facebook path.
    /// </summary>
    private void ConfirmPurchaseOfItemHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPurchaseWalletItemSvc.GSFResponse purchaseWalletItemRsp = response.Body as GSFPurchaseWalletItemSvc.GSFResponse;

        NotificationService<bool>.Notify("PurchaseError", false);

        if (mConfirmPurchaseOfItemHandler == null)
        {
            Debugger.LogError("ConfirmPurchaseOfItem callback is null");

            return;
        }

        // Success requires a non-empty order id in the reply. The callback gets that id together
        // with whatever was recorded as call data: the store item on Google and Apple, and the
        // caller's data on Steam.
        if (purchaseWalletItemRsp != null && !string.IsNullOrEmpty(purchaseWalletItemRsp.order_id))
        {
            mConfirmPurchaseOfItemHandler(purchaseWalletItemRsp.order_id, string.Empty, mConfirmPurchaseCallData);
        }
        else
        {
            Debugger.LogError("Confirm purchase of item server response is null");

            mConfirmPurchaseOfItemHandler(null, Localization.Instance.Get("LOC_Steam_Purchase_Error"), mConfirmPurchaseCallData);
        }
    }

    /// <summary>
    /// Besides the error notification, re-enables the buy button through BuyButtonEnabled before
    /// checking for a caller.
    /// </summary>
    private void ConfirmPurchaseOfItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);

        NotificationService<bool>.Notify("PurchaseError", true);
        EventReceiver.TriggerEvent("BuyButtonEnabled", null);

        if (mConfirmPurchaseOfItemHandler == null)
        {
            Debugger.LogError("ConfirmPurchaseOfItem callback is null");

            return;
        }

        // Unlike the first purchase step, the raw server string is passed on as the error text
        // without mapping it through mErrorMessages.
        mConfirmPurchaseOfItemHandler(null, error.Header.appString, mConfirmPurchaseCallData);
    }
}

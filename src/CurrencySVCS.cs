/*
 * Fetches the shop's currency list and each currency's display name, then the player's stats, and
 * hands the caller a list of currencies with their current amounts. GetPlayerMoney starts the
 * chain: GetCurrenciesHandler and CurrencyTextHandler run first when no currencies are cached, and
 * GetPlayerStatsHandler ends it by invoking the stored callback. mPendingCallbacks tracks the
 * async steps still outstanding. ErrorCallback answers the caller with null once that count
 * reaches zero.
 */
using System.Collections.Generic;

public class CurrencySVCS : BaseCommunicationManager
{
    public static readonly CurrencySVCS Instance = new CurrencySVCS();

    /// <summary>
    /// Pairs a currency's text asset with the ShopCurrency object already added to mCurrencies, so
    /// the download callback writes the Name into that same listed object.
    /// </summary>
    private struct TextAssetData
    {
        public GSFAsset textAsset;
        public ShopCurrency shopCurrency;
    }

    /// <summary>
    /// Zero means idle; GetPlayerMoney only starts a new request chain when it is zero.
    /// </summary>
    private int mPendingCallbacks = 0;

    /// <summary>
    /// One slot only: a later GetPlayerMoney call replaces it, and it is cleared after one reply.
    /// </summary>
    private CallbackDelegate<GetPlayerMoneyResponse> mGetPlayerMoneyCallback;

    private List<ShopCurrency> mCurrencies = new List<ShopCurrency>();

    public List<ShopCurrency> currencies
    {
        get { return mCurrencies; }
    }

    public void GetCurrencyData()
    {
        // Covers the single currency-list request; GetCurrenciesHandler then overwrites it with
        // the number of text loads.
        mPendingCallbacks = 1;
        UserServiceCall(180/*GetCurrencies*/, new GSFGetCurrenciesSvc.GSFRequest(), GetCurrenciesHandler, ServerErrorHandler);
    }

    public void GetPlayerMoney(CallbackDelegate<GetPlayerMoneyResponse> callback)
    {
        mGetPlayerMoneyCallback = callback;

        // While a chain is running, only the callback is swapped, so the chain in flight replies
        // to the newest caller.
        if (mPendingCallbacks == 0)
        {
            // Currencies already cached skip straight to the stats request.
            if (mCurrencies.Count > 0)
            {
                mPendingCallbacks++;
                UserServiceCall(205/*GetPlayerStats*/, new GSFGetPlayerStatsSvc.GSFRequest(), GetPlayerStatsHandler, ServerErrorHandler);
            }
            else
            {
                GetCurrencyData();
            }
        }
    }

    private void GetCurrenciesHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetCurrenciesSvc.GSFResponse resp = (GSFGetCurrenciesSvc.GSFResponse)response.Body;

        if (resp == null)
        {
            Debugger.LogError("Currencies server response is null");
            ErrorCallback();
            return;
        }

        // Cleared so that a repeated fetch does not duplicate entries.
        mCurrencies.Clear();

        List<TextAssetData> assetData = new List<TextAssetData>();

        // Get list of unique currencies
        foreach (GSFCurrency currency in resp.currencies)
        {
            ShopCurrency shopCurrency = new ShopCurrency();
            shopCurrency.CurrencyId = currency.oid;
            shopCurrency.StatsType = currency.statsTypeId;
            shopCurrency.Name = string.Empty;
            shopCurrency.Amount = 0;
            mCurrencies.Add(shopCurrency);

            // Query downloader for unique url assets
            List<GSFAsset> textAssetList;
            // Only the first "Text" asset is used; a currency without one stays listed with an
            // empty Name.
            if (currency.assetMap.TryGetValue("Text", out textAssetList) && textAssetList.Count > 0)
            {
                TextAssetData textData = new TextAssetData();
                textData.textAsset = textAssetList[0];
                textData.shopCurrency = shopCurrency;

                assetData.Add(textData);
            }
            else
            {
                Debugger.LogWarning("Currency " + currency.oid + " has no text asset");
            }
        }

        // Example: three currencies, two with text assets, gives 2 here; the two loads take it
        // 2→1→0, and the second then requests stats.
        mPendingCallbacks = assetData.Count;

        if (mPendingCallbacks > 0)
        {
            // Load text assets for each currency
            foreach (TextAssetData td in assetData)
            {
                // The ShopCurrency travels as the param argument and comes back in
                // CurrencyTextHandler.
                DownloadManager.LoadAsset(td.textAsset, CurrencyTextHandler, typeof(TreeNode), td.shopCurrency, false);
            }
        }
        else
        {
            // With nothing to load, the count goes 0→1 for the stats request alone.
            mPendingCallbacks++;
            UserServiceCall(205/*GetPlayerStats*/, new GSFGetPlayerStatsSvc.GSFRequest(), GetPlayerStatsHandler, ServerErrorHandler);
        }
    }

    private void CurrencyTextHandler(string path, object treeNodeObj, object param)
    {
        // A bad node still uses up one pending count through ErrorCallback; if it was the last,
        // the caller gets null and no stats request is sent.
        if (treeNodeObj == null || !(treeNodeObj is TreeNode) || !((TreeNode)treeNodeObj).hasChildren)
        {
            Debugger.LogError("Null of invalid currency tree node");
            ErrorCallback();
            return;
        }

        TreeNode treeNode = (TreeNode)treeNodeObj;
        ShopCurrency shopCurrency = (ShopCurrency)param;

        // Set currency values
        foreach (TreeNode node in treeNode.children)
        {
            if (node.TagIs("Name"))
            {
                shopCurrency.Name = node.AsString();
            }
        }

        if (--mPendingCallbacks == 0)
        {
            mPendingCallbacks++;
            UserServiceCall(205/*GetPlayerStats*/, new GSFGetPlayerStatsSvc.GSFRequest(), GetPlayerStatsHandler, ServerErrorHandler);
        }
    }

    private void GetPlayerStatsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerStatsSvc.GSFResponse resp = (GSFGetPlayerStatsSvc.GSFResponse)response.Body;

        GetPlayerMoneyResponse mgs = new GetPlayerMoneyResponse();

        if (resp == null)
        {
            UnityEngine.Debug.LogError("Player statistics server response is null");
            ErrorCallback();
            return;
        }

        // Balances the increment made just before the stats request.
        mPendingCallbacks--;

        mgs.lstMoneyByCurrency = new List<ShopCurrency>();
        foreach (ShopCurrency currency in mCurrencies)
        {
            // Currencies with no matching stat are left out of the reply and keep their previous
            // Amount.
            GSFPlayerStats playerStat = resp.playerStats.Find(pStat => pStat.statsTypeId == currency.StatsType);
            if (playerStat != null)
            {
                currency.Amount = playerStat.level;
                mgs.lstMoneyByCurrency.Add(currency);
            }
        }

        // Reply result
        if (mGetPlayerMoneyCallback != null)
        {
            // Called once, then cleared so a later chain cannot reply to it again.
            mGetPlayerMoneyCallback(mgs);
            mGetPlayerMoneyCallback = null;
        }
    }

    private void ServerErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorCallback();
        ErrorHandler(session, error, request);
    }

    private void ErrorCallback()
    {
        // Example: one load left (count 1) fails, count reaches 0, and the waiting caller receives
        // null.
        if (--mPendingCallbacks == 0 && mGetPlayerMoneyCallback != null)
        {
            mGetPlayerMoneyCallback(null);
            mGetPlayerMoneyCallback = null;
        }
    }
}

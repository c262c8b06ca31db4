/*
 * Wraps the home shop's store service calls so that each request stores the caller's callback in
 * its own field, starts an asynchronous service call, and a private handler invokes and then
 * clears that callback when the reply arrives. Listing items first resolves the store id through a
 * "Got NPC Store" notification, caches it, and reuses it on later calls. Money replies are copied
 * into the HomeShopManager.Instance amounts before the callback runs.
 */
using System.Collections.Generic;
public class HomeShopServicesManager {

    public delegate void PlayerMoneyCallback();

    public delegate void ShopItemsCallback(List<ShopProductItem> shopItems);

    public delegate void BuyItemCallback(ProductItemTransactionResponse response);

    /// <summary>
    /// Stays null until the first non-null store arrives through the notification; after that
    /// GetShopItems skips the lookup.
    /// </summary>
    private GSFOID mShopOid = null;

    private PlayerMoneyCallback mPlayerMoneyCallback = null;

    private ShopItemsCallback mShopItemsCallback = null;
    
    private BuyItemCallback mBuyItemCallback = null;
    
    /// <summary>
    /// OnShopOidRetrieved casts this field to NPCStoreSVCS to set the store id, so it must hold
    /// that concrete type.
    /// </summary>
    private INPCStoreServices mServices = new NPCStoreSVCS();

    public void Enter()
    {
        mServices.EnterStore();
    }

    public void Exit()
    {
        mServices.ExitStore();
    }

    public void GetPlayerMoney(PlayerMoneyCallback playerMoneyCallback)
    {
        // Only one pending callback is kept; a second call before the reply arrives replaces the
        // first, and only the latest one runs.
        mPlayerMoneyCallback = playerMoneyCallback;

        CurrencySVCS.Instance.GetPlayerMoney(OnPlayerMoneyRetrieved);
    }

    public void GetShopItems(ShopItemsCallback shopItemsCallback)
    {
        mShopItemsCallback = shopItemsCallback;

        if (mShopOid == null)
        {
            // The listener is added before the request is sent; OnShopOidRetrieved removes it once
            // a non-null store arrives.
            NotificationService<GSFStore>.AddListener("Got NPC Store", OnShopOidRetrieved);
            mServices.GetStoreId(null, HomeShopManager.Instance.currentNPC);
        }
        else
        {
            // Passing null skips listener removal and oid assignment, so the cached mShopOid is
            // reused.
            OnShopOidRetrieved(null);
        }
    }

    public void BuyItem(ShopProductItem item, BuyItemCallback buyItemCallback)
    {
        mBuyItemCallback = buyItemCallback;

        mServices.BuyProductItem(item, OnBuyCompleted);
    }

    public void CleanUp()
    {
        mServices.CleanUp();
    }

    private void OnPlayerMoneyRetrieved(GetPlayerMoneyResponse response)
    {
        // Currencies with other names are ignored, and a missing currency leaves the previously
        // stored amount unchanged.
        for (int i = 0; i < response.lstMoneyByCurrency.Count; i++)
        {
            if (response.lstMoneyByCurrency[i].Name == "ePoints")
            {
                HomeShopManager.Instance.ePointsAmount = response.lstMoneyByCurrency[i].Amount;
            }
            else if (response.lstMoneyByCurrency[i].Name == "Coinz")
            {
                HomeShopManager.Instance.coinsAmount = response.lstMoneyByCurrency[i].Amount;
            }
        }

        if (mPlayerMoneyCallback != null)
        {
            mPlayerMoneyCallback();
            // Clearing it means a later reply with no new request invokes nothing.
            mPlayerMoneyCallback = null;
        }
    }

    private void OnShopOidRetrieved(GSFStore shop)
    {
        if (shop != null)
        {
            NotificationService<GSFStore>.RemoveListener("Got NPC Store", OnShopOidRetrieved);
            mShopOid = shop.oid;
        }

        ((NPCStoreSVCS)mServices).currentNPCStoreID = mShopOid;
        // Items come from whichever store id was assigned just above.
        mServices.GetProductItems(null, ShopEnums.ItemSorting.ByLowerPrice, OnShopItemsRetrieved);
    }

    private void OnShopItemsRetrieved(GetProductItemsResponse response)
    {
        if (mShopItemsCallback != null)
        {
            mShopItemsCallback(response.shopProducts);
            mShopItemsCallback = null;
        }
    }

    private void OnBuyCompleted(ProductItemTransactionResponse response)
    {
        if (mBuyItemCallback != null)
        {
            mBuyItemCallback(response);
            mBuyItemCallback = null;
        }
    }
}

/*
 * Runs the client side of a world shop against the game server: it lists stores, loads the
 * category tree, loads products per subcategory or as new and sale lists, fetches sell info for an
 * owned item, and sends buy and sell purchases. Server handlers turn raw store records into
 * ShopCategory, ShopSubCategory and ShopProductItem objects. They queue each record's text and
 * image assets in mLstAssetsToDownload and start them through DownloadManager. The load callbacks
 * fill in names and textures and mark each asset downloaded; once every asset of a group is
 * marked, they invoke the callback that the matching public method stored. One callback field per
 * request kind and one shared asset list serve all requests, so overlapping requests of the same
 * kind share that state. Cached categories and per-subcategory product lists let repeat requests
 * skip the server until ResetCachedItems clears them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Service for World Shop download of items
/// Handles errors and callbacks
/// </summary>
public class WorldShopSVCS : BaseCommunicationManager, IWorldShopServices
{
    //Callbacks delegates
    private CallbackDelegate<GetCategoriesResponse> mGetCategoriesResponse;
    /// <summary>
    /// Each callback field holds the delegate passed to the latest public request of its kind, and
    /// the response and download handlers call that field. A second request made before the first
    /// completes therefore receives the first request's remaining results.
    /// </summary>
    private CallbackDelegate<GetSubCategoriesResponse> mGetSubCategoriesResponse;
    private CallbackDelegate<GetProductItemsResponse> mGetProductItemsResponse;
    /// <summary>
    /// Shared by BuyProductItem and SellProductItem; ProductItemTransactionResponseHandler calls it
    /// at the end of every successful server reply, whichever kind of transaction was sent.
    /// </summary>
    private CallbackDelegate<ProductItemTransactionResponse> mProductItemTransactionResponse;
    private CallbackDelegate<GetPlayerMoneyResponse> mGetPlayerMoneyResponse;
    /// <summary>
    /// Set by GetSellingItemInfo and called either directly by SellItemInfoResponseHandler or by
    /// the sell image and sell text load callbacks once their assets are all marked downloaded.
    /// </summary>
    private CallbackDelegate<ProductItemInfoResponse> mProductItemInfoResponse;
    //caching variables for sorting
    private GSFOID mFilterCategory;
    /// <summary>
    /// Currency filter and sort order (next field) are stored by the product request methods so
    /// that CompleteLoadingProducts, which can run later from a download path, applies the values
    /// of the latest request. mFilterCategory, declared above, switches the category handlers
    /// between sending a categories response (null) and a subcategories response (set).
    /// </summary>
    private ShopCurrency mFilterCurrency;
    private ShopEnums.ItemSorting mSortBy;
    /// <summary>
    /// Oid of the item last bought or sold; it is copied into the inventory grid's highlight
    /// properties after a transaction.
    /// </summary>
    private GSFOID mLastTransactionItem;
    /// <summary>
    /// Fallback for the sell handler when the item returned by the server is not found in the
    /// inventory; it is cleared after a sale is processed.
    /// </summary>
    private ItemBase mItemToBeSold; //used on maintananance of slots

    /// <summary>
    /// Selects the loader callback and the completion group of a queued asset. Category and
    /// SubCategory images, Item images with ProductText, and SellItem images with SellProductText
    /// each form a group that is checked for completion separately. DownloadWorldShopAssets has no
    /// case for Currency.
    /// </summary>
    private enum WSObjectType
    {
        Category,
        SubCategory,
        Item,
        SellItem,
        Currency,
        ProductText,
        SellProductText
    }
    
    /// <summary>
    /// One queued download. The load callbacks set downloaded once their resource arrives, even
    /// when it failed; CompleteIfNeeded sets reported when a product asset's load has been started.
    /// </summary>
    private class AssetToRetrieve
    {
        public GSFAsset asset;
        public WSObjectType objectType;
        public object attachedObject;
        public bool downloaded;
        public bool reported;
        /// <summary>
        /// Product list key for product assets: the request's category id, null for new and sale
        /// lists. Null for category, subcategory and sell assets.
        /// </summary>
        public GSFOID subCategory;
    }

    /// <summary>
    /// Name given by the caller of BuyProductItem. It is applied to every avatar in the purchase
    /// reply and also sent to the server, or ignored when null.
    /// </summary>
    private string mAvatarName;
    /// <summary>
    /// Product cache keyed by subcategory oid. Each value is the same list object that was
    /// mLstProducts when that response arrived, so in-place sorting by SortLastRequest also changes
    /// the cached order.
    /// </summary>
    private Dictionary<GSFOID, List<ShopProductItem>> mProductsBySubCategory = new Dictionary<GSFOID, List<ShopProductItem>>();
    private List<ShopCategory> mLstCategory = new List<ShopCategory>();
    private List<ShopSubCategory> mLstSubCategory = new List<ShopSubCategory>();
    private List<ShopProductItem> mLstProducts = new List<ShopProductItem>();
    /// <summary>
    /// Set to Buy or Sell by the transaction methods and reset to None by the response handler when
    /// the server reports a failure. It decides which inventory updates run.
    /// </summary>
    internal WSTransactionType lastTransactionType = WSTransactionType.None;
    /// <summary>
    /// Replaced by each categories or inventory response, which drops any entries queued by an
    /// earlier request. SellItemInfoResponseHandler only appends to it.
    /// </summary>
    private List<AssetToRetrieve> mLstAssetsToDownload = new List<AssetToRetrieve>();

    internal enum WSTransactionType
    {
        Buy,
        Sell,
        None
    }

    /// <summary>
    /// Store id sent with every store request in this class except GetStoreId, which asks the
    /// server by zone and npc instead.
    /// </summary>
    public static GSFOID WORLD_SHOP_STORE_ID = new GSFOID(
        0x04,
        0x48,
        0x00,
        2946993L
    );

    // ------------------------ Public Methods -------------------------------


    public WorldShopSVCS()
    {
        // Asks the inventory manager for item categories when the service is created, unless the
        // client is in the middle of logging out.
        if (! ClientManager.Instance.IsLoggingOut)
        {
            InventoryManager.Instance.GetItemCategories();
        }
    }

    /// <summary>
    /// Result is not returned through a callback; ListStoresHandler broadcasts it as a
    /// notification.
    /// </summary>
    public void GetStoreId(GSFOID ZoneId, GSFOID npcId )
    {
        UserServiceCall(
            GameSVCS.LIST_STORES,
            new GSFListStoresSvc.GSFRequest(
                ZoneId,
                npcId
            ),
            new GSFSession.CallResponseHandler(ListStoresHandler),
            new GSFSession.CallErrorHandler(ErrorHandler));
    }

    public void ListStoresHandler(GSFSession session, GSFResponseMessage pResponse,
                                       GSFRequestMessage request, params object[] viewContext )
    {
        GSFListStoresSvc.GSFResponse resMsg =
            (GSFListStoresSvc.GSFResponse)pResponse.Body;

        // When the server lists no stores, subscribers to the "Got NPC Store" notification receive
        // null.
        GSFStore store = (resMsg.stores.Count > 0) ? resMsg.stores[0] : null; 
        
        // only the first store is used

        NotificationService<GSFStore>.Notify("Got NPC Store", store);
    }

    /// <summary>
    /// The stored item is used only if the sell reply names an item the inventory no longer has.
    /// </summary>
    public void SetSellingItem(ItemBase pSellMe)
    {
        mItemToBeSold = pSellMe;
    }

    /// <summary>
    /// Keeps the callback for the sell info flow and asks the server about selling pItemForSale's
    /// oid to the world shop. The reply is built by SellItemInfoResponseHandler and may complete
    /// only after its assets download.
    /// </summary>
    public void GetSellingItemInfo(GSFItem pItemForSale, CallbackDelegate<ProductItemInfoResponse> pCallback)
    {
        this.mProductItemInfoResponse = pCallback;

        UserServiceCall(GameSVCS.SELL_ITEM_INFO,
                        new GSFSellItemInfoSvc.GSFRequest(WORLD_SHOP_STORE_ID, pItemForSale.oid),
                        new GSFSession.CallResponseHandler(this.SellItemInfoResponseHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler));
    }


    /// <summary>
    /// Starts a load for every queued asset not yet marked downloaded, so passing a list that still
    /// holds finished entries does not reload them. Images load as Texture2D and text as TreeNode;
    /// the asset itself is handed to DownloadManager as the parameter the callback receives back.
    /// </summary>
    private void DownloadWorldShopAssets(List<AssetToRetrieve> pLstAssets)
    {
        foreach (AssetToRetrieve item in pLstAssets)
        {
            if (item.downloaded)
                continue;

            switch (item.objectType)
            {
                case WSObjectType.Category:
                    DownloadManager.LoadAsset(item.asset, OnCategoryImageLoaded, typeof(Texture2D), item, false, false, USWorldShopManager.Instance.mWorldShopOID);
                    break;
                case WSObjectType.SubCategory:
                    DownloadManager.LoadAsset(item.asset, OnSubCategoryImageLoaded, typeof(Texture2D), item, false, false, USWorldShopManager.Instance.mWorldShopOID);
                    break;
                // Product image and text loads also pass their handler as an extra final argument,
                // unlike the other asset kinds.
                case WSObjectType.Item:
                    DownloadManager.LoadAsset(item.asset, OnProductImageLoaded, typeof(Texture2D), item, false, false, USWorldShopManager.Instance.mWorldShopOID, OnProductImageLoaded);
                    // Called right after the load is started, not when it finishes. When the last
                    // product asset in the list has been started, the product list is sorted,
                    // filtered and reported before its images and texts have necessarily arrived.
                    this.CompleteIfNeeded(item);
                    break;
                case WSObjectType.SellItem:
                    DownloadManager.LoadAsset(item.asset, OnSellProductImageLoaded, typeof(Texture2D), item, false, false, USWorldShopManager.Instance.mWorldShopOID);
                    break;
                case WSObjectType.ProductText:
                    DownloadManager.LoadAsset(item.asset, OnProductTextLoaded, typeof(TreeNode), item, false, false, USWorldShopManager.Instance.mWorldShopOID, OnProductTextLoaded);
                    this.CompleteIfNeeded(item);
                    break;
                case WSObjectType.SellProductText:
                    DownloadManager.LoadAsset(item.asset, OnSellProductTextLoaded, typeof(TreeNode), item, false, false, USWorldShopManager.Instance.mWorldShopOID);
                    break;
            }
        }
    }

    /// <summary>
    /// Marks the asset reported, then looks at all Item and ProductText entries in the shared list.
    /// Example: three products with one image and one text each queue six assets; the first five
    /// calls leave entries unreported, and the sixth calls CompleteLoadingProducts for that
    /// subcategory. If by then every product asset is also marked downloaded, the products callback
    /// also receives the null completion signal.
    /// </summary>
    private void CompleteIfNeeded(AssetToRetrieve item)
    {
        item.reported = true;

        List<AssetToRetrieve> lstProductAssets = mLstAssetsToDownload.FindAll(delegate(AssetToRetrieve asset)
                                                                           {
                                                                               return (asset.objectType == WSObjectType.Item ||
                                                                                       asset.objectType == WSObjectType.ProductText);
                                                                           });

        bool noneReportsLeft = !lstProductAssets.Exists(delegate(AssetToRetrieve asset)
                                                           {
                                                               return (!asset.reported);
                                                           });

        if (noneReportsLeft)
            CompleteLoadingProducts(item.subCategory);


        bool noneDownloadsLeft = !lstProductAssets.Exists(delegate(AssetToRetrieve asset)
                                                              {
                                                                  return (!asset.downloaded);
                                                              });
        if (noneDownloadsLeft)
            mGetProductItemsResponse(null);
    }

    /// <summary>
    /// A null key returns the list from the latest inventory response, which is where new and sale
    /// lists live since they are requested without a category. A known subcategory returns its
    /// cached list. An unknown one returns null, which both callers log and pass on as null.
    /// </summary>
    private List<ShopProductItem> GetProductList(GSFOID filterSubCategory)
    {
        if (filterSubCategory == null)
        {
            return this.mLstProducts;
        }
        if (mProductsBySubCategory.ContainsKey(filterSubCategory))
        {
            return mProductsBySubCategory[filterSubCategory];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps one server store item to a ShopProductItem, returning null for a null input. Name,
    /// Description and CollectionName start empty and are filled later by the product text
    /// download.
    /// </summary>
    private ShopProductItem GetStoreItemInfo(GSFStoreItem pStoreItem)
    {
        ShopProductItem spi = null;
        if (pStoreItem != null)
        {
            spi = new ShopProductItem();
            spi.CreationDate = pStoreItem.createDate;
            spi.Description = string.Empty;
            spi.CollectionName = string.Empty; 
            // A store item without a store theme gets a null subcategory id.
            spi.FkSubCategoryId = ( pStoreItem.storeTheme != null) ? pStoreItem.storeTheme.oid: null;
            spi.Name = string.Empty;
            spi.NewProduct = false;
            // Sale price replaces the list price when present. Example: price 500 with salePrice
            // 400 gives Price 400 and IsSale true; with no sale price, Price 500 and IsSale false.
            spi.Price = (pStoreItem.salePrice != null) ? (Int64)pStoreItem.salePrice : pStoreItem.price;
            spi.IsSale = ( pStoreItem.salePrice != null) ? true : false;
            spi.ProductId = pStoreItem.oid;
            spi.StockQty = pStoreItem.quantity;
            spi.IsBuyBack = pStoreItem.isBuyBack;
            spi.PurchaseLimit = pStoreItem.purchaseLimit;
            spi.GsfStoreItem = pStoreItem;
            spi.IsLocked = pStoreItem.locked;

            
            // find 3D model in asset bundle
            if (pStoreItem.item != null && pStoreItem.item.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                // The 3D model is taken from the first container in this order that has a prefab
                // entry: item, maze piece, avatar, currency, subscription. Only the avatar,
                // currency and subscription cases set productType; item and maze piece keep its
                // default. The first asset listed under the key is used.
                spi.Model3D = pStoreItem.item.assetMap["Prefab_Unity3D"][0];
            }
            else if( pStoreItem.mazePiece != null && pStoreItem.mazePiece.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                spi.Model3D = pStoreItem.mazePiece.assetMap["Prefab_Unity3D"][0];
            }
            else if (pStoreItem.avatar != null && pStoreItem.avatar.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                spi.Model3D = pStoreItem.avatar.assetMap["Prefab_Unity3D"][0];
                spi.productType = ShopProductItem.ProductType.Avatar;
            }
            else if (pStoreItem.currency != null && pStoreItem.currency.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                spi.Model3D = pStoreItem.currency.assetMap["Prefab_Unity3D"][0];
                spi.productType = ShopProductItem.ProductType.Currency;
            }
            else if (pStoreItem.subscription != null && pStoreItem.subscription.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                spi.Model3D = pStoreItem.subscription.assetMap["Prefab_Unity3D"][0];
                spi.productType = ShopProductItem.ProductType.Subscription;
            }

            // If the item is locked, read the required level and the tier lock from its lock rules
            if ( pStoreItem.locked)
            {
                // For locked items, the rule parser is asked twice about the lock rules, once for
                // the "Level" property and once for "Tier". Unlocked items keep the default
                // RequiredLevel and TierLocked.
                string tempLockMin = "Level";
                string tempLockTier = "Tier";
                LockRulesParser.Counts tempCount = LockRulesParser.Instance.GetPropertyCountsFromAllRules( pStoreItem.ruleProperty, false, tempLockMin);
                spi.RequiredLevel = tempCount.required;

				tempCount = LockRulesParser.Instance.GetPropertyCountsFromAllRules( pStoreItem.ruleProperty, false, tempLockTier);
                // Tier lock holds when the rules require more than the player currently has.
                // Example: required 3 and current 2 gives true; 2 and 2 gives false.
                spi.TierLocked = ( tempCount.required > tempCount.current);
            }

            // Matches the item's currency id against the currencies already loaded by
            // CurrencySVCS. When none matches, FkCurrency stays null; a currency filter then
            // excludes the product, and the ByLockLevel sort reads its currency id.
            spi.FkCurrency =
                CurrencySVCS.Instance.currencies.Find(
                    delegate(ShopCurrency pCurr)
                    {
                        return pCurr.CurrencyId == pStoreItem.currencyID;
                    }
                );
        }
        return spi;
    }

    /// <summary>
    /// With a currency filter, this returns a new list from FindAll that holds only products whose
    /// currency id matches. Without one, it returns the cached list object itself, so changes by
    /// the caller reach the cache.
    /// </summary>
    public List<ShopProductItem> FilterLastRequest(ShopCurrency pCurrencyFilter, GSFOID filterSubCategory)
    {
        // This local shadows the field of the same name; it is whichever list GetProductList
        // picked for the subcategory.
        List<ShopProductItem> mLstProducts = GetProductList(filterSubCategory);
        if (null == mLstProducts)
        {
            Debugger.LogError("Product list for the requested subcategory is not loaded.");
            return null;
        }

        if( null != pCurrencyFilter)
            return mLstProducts.FindAll(delegate(ShopProductItem p) { return (p.FkCurrency != null && p.FkCurrency.CurrencyId == pCurrencyFilter.CurrencyId); });
        else
            return mLstProducts;
    }

    /// <summary>
    /// Sorts the chosen cached list in place and returns that same object. The order therefore
    /// persists for later filters and for any caller already holding the list.
    /// </summary>
    public List<ShopProductItem> SortLastRequest(ShopEnums.ItemSorting pSortBy, GSFOID filterSubCategory)
    {
        List<ShopProductItem> mLstProducts = GetProductList(filterSubCategory);
        if( null == mLstProducts)
        {
            Debugger.LogError("Product list for the requested subcategory is not loaded.");
            return null;
        }

        switch (pSortBy)
        {
            case ShopEnums.ItemSorting.None:
                break;
            case ShopEnums.ItemSorting.ByLowerPrice:
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd1.Price.CompareTo(pProd2.Price);
                                      });
                break;
            case ShopEnums.ItemSorting.ByHigherPrice:
                // Descending price is made by sorting ascending and then reversing the whole list.
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd1.Price.CompareTo(pProd2.Price);
                                      });
                mLstProducts.Reverse();
                break;
            case ShopEnums.ItemSorting.ByNewer:
                // Comparing the second date to the first puts the newest creation date first.
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd2.CreationDate.Value.CompareTo(pProd1.CreationDate.Value);
                                      });
                break;
            case ShopEnums.ItemSorting.ByOlder:
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd1.CreationDate.Value.CompareTo(pProd2.CreationDate.Value);
                                      });
                break;

            // Names are empty strings until each product's text has loaded, so an A-to-Z order
            // built before then reflects only the texts that have arrived. ZtoA reverses the same
            // ascending sort.
            case ShopEnums.ItemSorting.ByNameAtoZ:
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd1.Name.CompareTo(pProd2.Name);
                                      });
                break;
            case ShopEnums.ItemSorting.ByNameZtoA:
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          return pProd1.Name.CompareTo(pProd2.Name);
                                      });
                mLstProducts.Reverse();
                break;
            // Orders by currency id descending, then required level ascending, then price
            // ascending, then name. Example: two products in the same currency with levels 5 and 2
            // put level 2 first; with equal levels, the cheaper one comes first.
            case ShopEnums.ItemSorting.ByLockLevel:
                mLstProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2)
                                      {
                                          int comparison = pProd2.FkCurrency.CurrencyId.ToLong().CompareTo(pProd1.FkCurrency.CurrencyId.ToLong());
                                          if (comparison == 0)
                                          {
                                              comparison = pProd1.RequiredLevel.CompareTo(pProd2.RequiredLevel);
                                              if (comparison == 0)
                                              {
                                                  comparison = pProd1.Price.CompareTo(pProd2.Price);
                                                  if (comparison == 0)
                                                  {
                                                      comparison = pProd1.Name.CompareTo(pProd2.Name);
                                                  }
                                              }
                                          }
                                          return comparison;
                                      });
                break;
            default:
                break;
        }
        return mLstProducts;
    }

    /// <summary>
    /// Clears categories, subcategories and the per-subcategory product cache, so the next
    /// GetCategories and GetProductItems go back to the server. mLstProducts and the queued asset
    /// list are left as they are.
    /// </summary>
    public void ResetCachedItems()
    {
        mProductsBySubCategory.Clear();
        mLstCategory.Clear();
        mLstSubCategory.Clear();
    }

    #region Categories
    /// <summary>
    /// User Service
    /// Returns the list of top level categories.
    /// The categories are requested from the server on the first call and taken from the cache afterwards.
    /// The server response also holds the subcategories, which are cached for GetSubCategories.
    /// </summary>
    public void GetCategories(CallbackDelegate<GetCategoriesResponse> pCallback)
    {
        // Clearing the filter puts the handlers in categories mode, so later image completion
        // sends a categories response rather than a subcategories one.
        this.mFilterCategory = null;
        this.mGetCategoriesResponse = pCallback;
        // An empty cache, for example after ResetCachedItems, sends a server request; otherwise
        // the cached list is passed to the callback synchronously.
        if (null == mLstCategory || mLstCategory.Count == 0)
        {
            UserServiceCall(GameSVCS.LIST_STORE_THEMES,
                new GSFGetStoreThemesSvc.GSFRequest(WORLD_SHOP_STORE_ID),
                new GSFSession.CallResponseHandler(this.ListStoreCategoriesResponseHandler),
                new GSFSession.CallErrorHandler(this.ErrorHandler)
            );
        }
        else
        {
            GetCategoriesResponse response = new GetCategoriesResponse();
            response.categories = this.mLstCategory;
            this.mGetCategoriesResponse(response);
        }
    }

    /// <summary>
    /// Returns a list of All SubCategories or a filtered list.
    /// </summary>
    /// <param name="pCategoryFilter"></param>
    /// <param name="pCallback"></param>
    public void GetSubCategories(ShopCategory pCategoryFilter, CallbackDelegate<GetSubCategoriesResponse> pCallback)
    {
        // Filters the cached subcategories synchronously and answers at once, so it returns an
        // empty list if GetCategories has not yet loaded them. Setting mFilterCategory also makes
        // the subcategory image handler send this callback again, with images, once those
        // downloads finish.
        mGetSubCategoriesResponse = pCallback;
        mFilterCategory = pCategoryFilter.CategoryId;
        GetSubCategoriesResponse response = new GetSubCategoriesResponse();
        response.subCategories = mLstSubCategory.FindAll(
            delegate(ShopSubCategory pSubCat) { return (pSubCat.FkCategoryId == pCategoryFilter.CategoryId); });

        pCallback(response);
    }

    // Response handler for store categories
    private void ListStoreCategoriesResponseHandler(GSFSession session, GSFResponseMessage pResponse,
                                       GSFRequestMessage request, params object[] viewContext )
    {
        // Rebuilds the category and subcategory caches from the theme list. Each theme with no
        // parent becomes a category, and each other theme becomes a subcategory of its parent.
        GSFGetStoreThemesSvc.GSFResponse resMsg =
            (GSFGetStoreThemesSvc.GSFResponse)pResponse.Body;

        // A null body returns without invoking any callback, so the caller of GetCategories gets
        // no reply.
        if (null == resMsg)
        {
            Debug.LogError("Categories server response is NULL");
			return;
        }
		
		// Ordinal values sent by the server may have bad data, 
		// sort everything explicitly by result here instead of trusting the server response
        resMsg.storeThemes.Sort(delegate(GSFStoreTheme pProd1, GSFStoreTheme pProd2)
                                    {
                                     // Sorted ascending by ordinal before the lists are built, so
                                     // categories and subcategories keep that order.
                                     return pProd1.ordinal.CompareTo(pProd2.ordinal);
                                    });   
        
        // New list objects replace the caches, so lists handed to earlier callbacks are not
        // changed by this response. Replacing the asset list drops any product assets still
        // pending from an earlier request.
        mLstCategory = new List<ShopCategory>();
        mLstSubCategory = new List<ShopSubCategory>();
        mLstAssetsToDownload = new List<AssetToRetrieve>();

        foreach (GSFStoreTheme item in resMsg.storeThemes)
        {
            // only report top level categories
            if (item.parentStoreThemeId == null)
            {
                ShopCategory category = new ShopCategory();
                category.CategoryId = item.oid;

                if (item.assetMap.ContainsKey("Text"))
                {
                    // A category is listed only if it has a Text asset. Its images are still
                    // queued below, so an untitled category can load a texture while missing from
                    // the list.
                    mLstCategory.Add(category);

                    // text: ShopCategory is updated to have a name after the CMS data is downloaded. Make sure this category
                    // is put on the shop list instead of the subcategory list
                    List<GSFAsset> categoryText;
                    item.assetMap.TryGetValue("Text", out categoryText);
                    // Text loads go straight to DownloadManager and are not tracked in the asset
                    // list, so the categories response waits only for images and names can arrive
                    // after it.
                    DownloadManager.LoadAsset(categoryText[0], OnCategoryTextLoaded, typeof(TreeNode), category, false, false, USWorldShopManager.Instance.mWorldShopOID);
                }

                if (item.assetMap.ContainsKey("Images"))
                {
                    List<GSFAsset> lstImages;
                    item.assetMap.TryGetValue("Images", out lstImages);
                    for (int i = 0; i < lstImages.Count; i++)
                    {
                        // skip download, for unknown reasons these icons show up in the category group
                        if (lstImages[i].groupName != "Inventory Icon" &&
                            lstImages[i].groupName != "Wheel Icon" &&
                            ((lstImages[i].groupName != "Interior Icon" &&
                              lstImages[i].groupName != "Exterior Icon") ||
                             lstImages[i].resName.Contains("tier1")))
                        {
                            // Inventory Icon and Wheel Icon images are skipped. Interior Icon and
                            // Exterior Icon images are kept only when the resource name contains
                            // "tier1", and every other group is kept. Example: group "Exterior
                            // Icon" with a resource name containing "tier2" is skipped.
                            AssetToRetrieve asset = new AssetToRetrieve();
                            asset.asset = lstImages[i];
                            asset.objectType = WSObjectType.Category;
                            asset.attachedObject = category;
                            asset.downloaded = false;
                            asset.reported = false;
                            asset.subCategory = null;

                            mLstAssetsToDownload.Add(asset);
                        }
                    }
                }
            }
            else
            {
                // Subcategories are linked to their category through the parent theme id, which
                // GetSubCategories filters on.
                ShopSubCategory subCategory = new ShopSubCategory();
                subCategory.SubCategoryId = item.oid;
                subCategory.FkCategoryId = item.parentStoreThemeId;

                if (item.assetMap.ContainsKey("Text"))
                {
                    mLstSubCategory.Add(subCategory);

                    List<GSFAsset> subCategoryText;
                    item.assetMap.TryGetValue("Text", out subCategoryText);
                    DownloadManager.LoadAsset(subCategoryText[0], OnSubCategoryTextLoaded, typeof(TreeNode), subCategory, false, false, USWorldShopManager.Instance.mWorldShopOID);
                }

                if (item.assetMap.ContainsKey("Images"))
                {
                    List<GSFAsset> subCategoryImages;
                    item.assetMap.TryGetValue("Images", out subCategoryImages);
                    for (int i = 0; i < subCategoryImages.Count; i++)
                    {
                        // Same image filter as for categories above.
                        if (subCategoryImages[i].groupName != "Inventory Icon" &&
                            subCategoryImages[i].groupName != "Wheel Icon" &&
                            ((subCategoryImages[i].groupName != "Interior Icon" &&
                              subCategoryImages[i].groupName != "Exterior Icon") ||
                             subCategoryImages[i].resName.Contains("tier1")))
                        {
                            AssetToRetrieve asset = new AssetToRetrieve();
                            asset.asset = subCategoryImages[i];
                            asset.objectType = WSObjectType.SubCategory;
                            asset.attachedObject = subCategory;
                            asset.downloaded = false;
                            asset.reported = false;
                            asset.subCategory = null;

                            mLstAssetsToDownload.Add(asset);
                        }
                    }
                }
            }
        }

        // Only category and subcategory images were queued, so this starts just those downloads.
        DownloadWorldShopAssets(mLstAssetsToDownload);

        // With no images queued, no image callback will ever fire, so the response is sent here
        // instead. The filter decides whether the categories callback or the subcategories
        // callback receives it.
        if (mLstAssetsToDownload.Count == 0)
        {
            if (this.mFilterCategory == null)
            {
                GetCategoriesResponse response = new GetCategoriesResponse();
                response.categories = this.mLstCategory;
                this.mGetCategoriesResponse(response);
            }
            else
            {
                GetSubCategoriesResponse response = new GetSubCategoriesResponse();
                response.subCategories = this.mLstSubCategory.FindAll(
                    delegate (ShopSubCategory pSubCat) { return (pSubCat.FkCategoryId == this.mFilterCategory); });

                this.mGetSubCategoriesResponse(response);
            }
        }
    }

    // category text
    private void OnCategoryTextLoaded(
        string pPath, 
        object pTreenodeObj,
        object pParam)
    {
        // Sets the category name from the child tagged "Name"; if several children carry that tag,
        // the last one wins. An empty or missing tree is logged and leaves the name unset.
        TreeNode treeNode = pTreenodeObj as TreeNode;
        ShopCategory category = (ShopCategory)pParam;
        if (treeNode == null || !treeNode.hasChildren)
        {
            Debug.LogError("Category CMS Text is NULL");
            return;
        }
        foreach (TreeNode value in treeNode.children)
        {
            if (value.tag == "Name")
            {
                category.Name = value.value.ToString();
            }
        }
    }
    // category image
    private void OnCategoryImageLoaded(
        string pPath, 
        object pResource,
        object pParam)
    {
        // Runs once per category image. The image is attached to the category carried in the
        // asset, and every category image in the list is then checked.
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        if (pResource == null || !(pResource is Texture2D))
        {
            Debug.LogError("Category downloaded image is NULL");
            // A failed category image is still marked downloaded, so the "all categories
            // downloaded" response can be sent for this batch.
        }
        else
        {
            ShopCategory category = (ShopCategory)asset.attachedObject;
            category.Image = pResource as Texture2D;
        }
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstCategoryAssets =
           mLstAssetsToDownload.FindAll(
               delegate(AssetToRetrieve pAsset) { return pAsset.objectType == WSObjectType.Category; });

        // The response is sent only when no category image is left pending and no category filter
        // is set. With a filter set, completion is left to the subcategory image handler.
        bool noneLeftToDownload = !lstCategoryAssets.Exists(delegate(AssetToRetrieve pAsset) { return (!pAsset.downloaded); });

        // when all categories are downloaded, and the filter is set to default, send a categories response back
        if (noneLeftToDownload && this.mFilterCategory == null)
        {
            GetCategoriesResponse response = new GetCategoriesResponse();
            response.categories = this.mLstCategory;
            this.mGetCategoriesResponse(response);
        }
    }

	// subcategory text
    private void OnSubCategoryTextLoaded(
        string pPath, 
        object pTreenodeObj,
        object pParam)
    {
        // Same "Name" lookup as for categories; on an empty tree the subcategory keeps no name.
        TreeNode treeNode = pTreenodeObj as TreeNode;
        ShopSubCategory subCategory = (ShopSubCategory)pParam;
        if (treeNode == null || !treeNode.hasChildren)
        {
            Debug.LogError("Sub Category downloaded text is NULL");
            return;
        }
        foreach (TreeNode value in treeNode.children)
            if (value.tag == "Name")
                subCategory.Name = value.value.ToString();
    }

	// subcategory image
    private void OnSubCategoryImageLoaded(
        string pPath, 
        object pResource,
        object pParam)
    {
        // Runs once per subcategory image and attaches it to the subcategory carried in the asset.
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        if (pResource == null || !(pResource is Texture2D))
        {
            Debug.LogError("SubCategory downloaded image is NULL");
            // As with categories, a failed image is still marked downloaded, so the subcategory
            // response can be sent.
        }
        else
        {
            ShopSubCategory subCategory = (ShopSubCategory)asset.attachedObject;
            subCategory.Image = pResource as Texture2D;
        }
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstSubCategoryAssets =
           mLstAssetsToDownload.FindAll(
               delegate(AssetToRetrieve pAsset) { return pAsset.objectType == WSObjectType.SubCategory; });

        // Sent only once every subcategory image is marked downloaded and a category filter is
        // set, meaning GetSubCategories has run since GetCategories.
        bool noneLeftToDownload = !lstSubCategoryAssets.Exists(delegate(AssetToRetrieve pAsset) { return (!pAsset.downloaded); });

        if (noneLeftToDownload && this.mFilterCategory != null)
        {
            GetSubCategoriesResponse response = new GetSubCategoriesResponse();
            response.subCategories = this.mLstSubCategory.FindAll(
                delegate(ShopSubCategory pSubCat) { return (pSubCat.FkCategoryId == this.mFilterCategory); });

        
            this.mGetSubCategoriesResponse(response);
        }
    }
    #endregion
    // Sorts and filters the products of a subcategory and reports them
    private void CompleteLoadingProducts( GSFOID filterSubCategory)
    {
        // Sorts the chosen list in place first, then applies the currency filter. A non-empty
        // result is sent in a response. A missing or empty result sends null, which is the same
        // value used elsewhere to signal that downloads finished, so callers see null for both.
        GetProductItemsResponse response = new GetProductItemsResponse();
        SortLastRequest(this.mSortBy, filterSubCategory);
        List<ShopProductItem> filteredList = FilterLastRequest(this.mFilterCurrency, filterSubCategory);
        if (null != filteredList && filteredList.Count > 0)
        {
            response.shopProducts = filteredList;
            this.mGetProductItemsResponse(response);
        }
        else
        {
            Debugger.LogWarning("Get null filteredList!!");
            this.mGetProductItemsResponse(null);
        }
    }

    /// <summary>
    /// Gets product items for specified subcategory
    /// </summary>
    /// <param name="pCurrencyFilter"></param>
    /// <param name="pSortBy"></param>
    /// <param name="pSubcategoryFilter"></param>
    /// <param name="pCallback"></param>
    public void GetProductItems( ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, ShopSubCategory pSubcategoryFilter, CallbackDelegate<GetProductItemsResponse> pCallback)
    {
        // pSubcategoryFilter must not be null, since its id is read at once. The sort and currency
        // choices are stored for CompleteLoadingProducts.
        mGetProductItemsResponse = pCallback;
        GSFOID filterSubCategory = pSubcategoryFilter.SubCategoryId;
        this.mFilterCurrency = pCurrencyFilter;
        this.mSortBy = pSortBy;

        // A cached subcategory is answered synchronously with its list, followed at once by the
        // null completion signal, matching the order the download path produces.
        if( mProductsBySubCategory.ContainsKey(filterSubCategory))
        {
            CompleteLoadingProducts(filterSubCategory);
            this.mGetProductItemsResponse(null);
        }
        else
        {
            // Otherwise the store inventory for this subcategory is requested, and the reply goes
            // to ListStoreInventoryResponseHandler.
            UserServiceCall(GameSVCS.LIST_STORE_INVENTORY_BY_CATEGORY,
                        new GSFGetAllStoreItemsSvc.GSFRequest(WORLD_SHOP_STORE_ID, filterSubCategory, 8, null),
                        new GSFSession.CallResponseHandler(this.ListStoreInventoryResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
        }
    }

    // response handler for store inventory
    private void ListStoreInventoryResponseHandler(GSFSession session, GSFResponseMessage pResponse,
                                       GSFRequestMessage request, params object[] viewContext )
    {
        // Handles replies for subcategory, new and sale inventory requests. The request body tells
        // it which category, if any, was asked for.
        GSFGetAllStoreItemsSvc.GSFResponse resMsg =
            (GSFGetAllStoreItemsSvc.GSFResponse)pResponse.Body;

        GSFGetAllStoreItemsSvc.GSFRequest reqMsg =
            (GSFGetAllStoreItemsSvc.GSFRequest)request.Body;

        // A null body returns without calling the products callback.
        if (null == resMsg)
        {
            Debug.LogError("Store inventory server response is NULL");
			return;
        }

        // Starts a fresh asset list and product list for this reply.
        mLstAssetsToDownload = new List<AssetToRetrieve>();
        this.mLstProducts = new List<ShopProductItem>();
        // removes the old list and a new on list will be created
        if (reqMsg.categoryID != null && mProductsBySubCategory.ContainsKey(reqMsg.categoryID))
        {
            // Any older cached list for this category is removed, and the new mLstProducts object
            // is then cached under the same key. New and sale requests carry no category, so their
            // products live only in mLstProducts.
            mProductsBySubCategory.Remove(reqMsg.categoryID);
        }
        // Products are cached under the request's category id when one is given, which is what
        // GetProductList and the completion callbacks look up.
        if (reqMsg.categoryID != null)
            mProductsBySubCategory.Add(reqMsg.categoryID, this.mLstProducts);

        foreach ( GSFStoreItem item in resMsg.storeItems)
        {
            // The asset container is the first of item, maze piece, avatar, currency and
            // subscription that is present, in the same order GetStoreItemInfo uses for the model.
            GSFAssetContainer assetContainer = null;
            
            // get asset container from store item. returns any asset container
            if( item.item != null)
                assetContainer = item.item;
            else if( item.mazePiece != null)
                assetContainer = item.mazePiece;
            else if( item.avatar != null)
                assetContainer = item.avatar;
            else if( item.currency != null)
                assetContainer = item.currency;
            else if( item.subscription != null)
                assetContainer = item.subscription;

            // Store items with no container or no asset map are skipped and left out of the
            // product list.
            if( assetContainer == null || assetContainer.assetMap == null)
            {
                Debug.LogWarning("item is not valid");
                continue;
            }

            ShopProductItem mItem = GetStoreItemInfo(item);

            // Every Text asset of the product is queued, each carrying the request's category so
            // completion can find the right product list.
            if (assetContainer.assetMap.ContainsKey("Text"))
            {
                List<GSFAsset> lstText;
                assetContainer.assetMap.TryGetValue("Text", out lstText);
                for (int i = 0; i < lstText.Count; i++)
                {
                    AssetToRetrieve asset = new AssetToRetrieve();
                    asset.asset = lstText[i];
                    asset.objectType = WSObjectType.ProductText;
                    asset.attachedObject = mItem;
                    asset.downloaded = false;
                    asset.reported = false;
                    asset.subCategory = reqMsg.categoryID;

                    mLstAssetsToDownload.Add(asset);
                }
            }

            if (assetContainer.assetMap.ContainsKey("Images"))
            {
                List<GSFAsset> lstImages;
                assetContainer.assetMap.TryGetValue("Images", out lstImages);
                for (int i = 0; i < lstImages.Count; i++)
                {
                    // skip download, for unknown reasons these icons show up in the category group
                    if (lstImages[i].groupName != "Inventory Icon" &&
                        lstImages[i].groupName != "Wheel Icon")
                    {
                        // At most one image is queued per product, because of the break below.
                        // Avatar products accept only an image whose resource name ends in
                        // "icon.png"; other products take the first image outside the Inventory
                        // and Wheel icon groups.
                        if (mItem.productType != ShopProductItem.ProductType.Avatar ||
                            lstImages[i].resName.EndsWith("icon.png"))
                        {

                            AssetToRetrieve asset = new AssetToRetrieve();
                            asset.asset = lstImages[i];
                            asset.objectType = WSObjectType.Item;
                            asset.attachedObject = mItem;
                            asset.downloaded = false;
                            asset.reported = false;
                            asset.subCategory = reqMsg.categoryID;

                            mLstAssetsToDownload.Add(asset);

                            break;
                        }
                    }
                }
            }
            // The product is added before its text or image has loaded, so its name and images are
            // filled in later on this same object.
            this.mLstProducts.Add(mItem);
        }

        // Starting the loads also calls CompleteIfNeeded for each product asset, which reports the
        // list once the last one has been started.
        DownloadWorldShopAssets(mLstAssetsToDownload);

        // With no assets queued, the list is completed here directly, since no load or
        // CompleteIfNeeded call would report it.
        if (mLstAssetsToDownload.Count == 0)
        {
            CompleteLoadingProducts(reqMsg.categoryID);
        }
    }

	//gets all item types
    private void OnProductImageLoaded(
        string pPath, 
        object pResource,
        object pParam)
    {
        // Runs once per product image. An "Interior Icon" image goes to Image2DInterior and any
        // other group to Image2D; a "ProductImageLoaded" notification then lets the view refresh
        // just that item.
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        if (pResource == null || !(pResource is Texture2D))
        {
            Debug.LogError("Product downloaded image is NULL");
        }
        else
        {
            ShopProductItem item = (ShopProductItem)asset.attachedObject;
            if (asset.asset.groupName == "Interior Icon")
            {
				item.Image2DInterior = pResource as Texture2D; //source of item icon
			}
            else
            {
                item.Image2D = pResource as Texture2D;
            }
			NotificationService<ShopProductItem>.Notify("ProductImageLoaded", item);
        }
        // As in the category handlers, a failed product image is still marked downloaded. The
        // batch can therefore finish and send the null completion signal.
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstCategoryAssets =
            mLstAssetsToDownload.FindAll(delegate(AssetToRetrieve assetItem)
                                             {
                                                 // Product images and texts form one completion
                                                 // group. The product list itself was already sent
                                                 // from CompleteIfNeeded, so only the null end signal
                                                 // is sent here.
                                                 return (assetItem.objectType == WSObjectType.Item ||
                                                         assetItem.objectType == WSObjectType.ProductText);
                                             });

        bool noneLeftToDownload = !lstCategoryAssets.Exists(
            delegate(AssetToRetrieve itemAsset)
                {
                    return !itemAsset.downloaded;
                });

        // Reached once the last image or text of the batch has loaded.
        if (noneLeftToDownload)
        {
            this.mGetProductItemsResponse(null);
        }
    }

	// Product name and description
    private void OnProductTextLoaded(
        string pPath, 
        object pTreenodeObj,
        object pParam)
    {
        // Fills Name, Description, CollectionName and the preview offset from the tagged children,
        // then notifies "ProductTextLoaded". A missing text is logged but still marked downloaded,
        // so the batch can finish.
        TreeNode treeNode = pTreenodeObj as TreeNode;
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        ShopProductItem item = (ShopProductItem)asset.attachedObject;
        if (treeNode == null || !treeNode.hasChildren)
        {
            Debug.LogError("Product downloaded text is NULL");
        }
        else
        {
            foreach (TreeNode value in treeNode.children)
            {
                if (value.tag == "Name")
                {
                    item.Name = value.value.ToString();
                }
                else if (value.tag == "Description")
                {
                    item.Description = value.value.ToString();
                }
                else if (value.tag == "Collection_Name")
                {
                    item.CollectionName = value.value.ToString();
                }
                else if (value.tag == "Preview Offset")
                {
                    item.PreviewPosOffset = value.AsVector3();
                }
            }
			NotificationService<ShopProductItem>.Notify("ProductTextLoaded", item);
        }
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstCategoryAssets =
            mLstAssetsToDownload.FindAll(delegate(AssetToRetrieve assetItem)
                                             {
                                                 return (assetItem.objectType == WSObjectType.Item ||
                                                         assetItem.objectType == WSObjectType.ProductText);
                                             });

        bool noneLeftToDownload = !lstCategoryAssets.Exists(
            delegate(AssetToRetrieve itemAsset)
                {
                    return !itemAsset.downloaded;
                });

        if (noneLeftToDownload)
        {
            this.mGetProductItemsResponse(null);
        }
    }

    // sell product image
    private void OnSellProductImageLoaded(
        string pPath, 
        object pResource,
        object pParam)
    {
        // Sell images attach their texture to the one response object shared by all sell assets of
        // this item, using the same interior versus other group rule as product images.
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        ProductItemInfoResponse response = (ProductItemInfoResponse)asset.attachedObject;
        if (pResource == null || !(pResource is Texture2D))
        {
            Debug.LogError("Sell Product downloaded image is NULL");
        }
        else if (asset.asset.groupName == "Interior Icon")
        {
            response.productItemInfo.Image2DInterior = pResource as Texture2D;
        }
        else
        {
            response.productItemInfo.Image2D = pResource as Texture2D;
        }
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstCategoryAssets =
            mLstAssetsToDownload.FindAll(delegate(AssetToRetrieve pAsset)
                                             {
                                                 // Every sell image and sell text entry in the shared
                                                 // list is checked, including entries left from
                                                 // earlier sell requests. The callback receives the
                                                 // response carried by the asset that finished last.
                                                 return pAsset.objectType == WSObjectType.SellItem ||
                                                        pAsset.objectType == WSObjectType.SellProductText;
                                             });

        bool noneLeftToDownload = !lstCategoryAssets.Exists(
            delegate(AssetToRetrieve pAsset)
                {
                    return !pAsset.downloaded;
                });

        if (noneLeftToDownload)
        {
            this.mProductItemInfoResponse(response);
        }
    }

	// sell product name and description
    private void OnSellProductTextLoaded(
        string pPath, 
        object pTreenodeObj,
        object pParam)
    {
        // Fills the same fields as product text, but on a response's product. On an empty tree it
        // returns before marking the asset downloaded, so this entry stays pending for later
        // completion checks.
        TreeNode treeNode = pTreenodeObj as TreeNode;
        AssetToRetrieve asset = (AssetToRetrieve)pParam;
        ProductItemInfoResponse response = (ProductItemInfoResponse)asset.attachedObject;
        ShopProductItem item = response.productItemInfo;
        if (treeNode == null || !treeNode.hasChildren)
        {
            Debug.LogError("Product downloaded text is NULL");
            return;
        }
        foreach (TreeNode value in treeNode.children)
        {
            if (value.tag == "Name")
            {
                item.Name = value.value.ToString();
            }
            else if (value.tag == "Description")
            {
                item.Description = value.value.ToString();
            }
            else if (value.tag == "Collection_Name")
            {
                item.CollectionName = value.value.ToString();
            }
            else if (value.tag == "Preview Offset")
            {
                item.PreviewPosOffset = value.AsVector3();
            }
        }
        asset.downloaded = true;

        // if the list of downloaded categories is complete, return
        List<AssetToRetrieve> lstCategoryAssets =
            mLstAssetsToDownload.FindAll(delegate(AssetToRetrieve pAsset)
                                             {
                                                 return pAsset.objectType == WSObjectType.SellItem ||
                                                        pAsset.objectType == WSObjectType.SellProductText;
                                             });

        bool noneLeftToDownload = !lstCategoryAssets.Exists(
            delegate(AssetToRetrieve pAsset)
                {
                    return !pAsset.downloaded;
                });

        if (noneLeftToDownload)
        {
            this.mProductItemInfoResponse(response);
        }
    }

    /// <summary>
    /// Requests the "new" inventory list with no category. The reply replaces mLstProducts without
    /// touching the per-subcategory cache, so the null key of GetProductList reads it.
    /// </summary>
    public void GetNewProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback)
    {
        this.mGetProductItemsResponse = pCallback;
        this.mFilterCurrency = pCurrencyFilter;
        this.mSortBy = pSortBy;

        // response is the ListStoreInventoryResponseHandler function
        UserServiceCall(GameSVCS.LIST_STORE_INVENTORY_BY_TYPE,
                        new GSFGetAllStoreItemsSvc.GSFRequest(WORLD_SHOP_STORE_ID, null, (int)MoveInventoryType.MoveInventory_New, null),
                        new GSFSession.CallResponseHandler(this.ListStoreInventoryResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
    }

    /// <summary>
    /// Same as the new list, but with the sale inventory type.
    /// </summary>
    public void GetSaleProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback)
    {
        this.mGetProductItemsResponse = pCallback;
        this.mFilterCurrency = pCurrencyFilter;
        this.mSortBy = pSortBy;

        // response is the ListStoreInventoryResponseHandler function
        UserServiceCall(GameSVCS.LIST_STORE_INVENTORY_BY_TYPE,
                        new GSFGetAllStoreItemsSvc.GSFRequest(WORLD_SHOP_STORE_ID, null, (int)MoveInventoryType.MoveInventory_Sale, null),
                        new GSFSession.CallResponseHandler(this.ListStoreInventoryResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
    }

    /// <summary>
    /// Enter and exit calls carry only the store id; their response handlers are empty, so only a
    /// server error has an effect.
    /// </summary>
    public void EnterStore()
    {
        UserServiceCall(GameSVCS.ENTER_STORE,
                        new GSFEnterStoreSvc.GSFRequest(WORLD_SHOP_STORE_ID),
                        new GSFSession.CallResponseHandler(this.EnterShopResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
    }

    public void ExitStore()
    {
        UserServiceCall(GameSVCS.EXIT_STORE,
                        new GSFExitStoreSvc.GSFRequest(WORLD_SHOP_STORE_ID),
                        new GSFSession.CallResponseHandler(this.ExitShopResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
    }

    private void EnterShopResponseHandler(GSFSession session, GSFResponseMessage pResponse,
                                    GSFRequestMessage request, params object[] viewContext)
    {
    }

    private void ExitShopResponseHandler(GSFSession session, GSFResponseMessage pResponse,
                                    GSFRequestMessage request, params object[] viewContext)
    {
    }

    // sell item info handler, downloads the text and images of the item
    private void SellItemInfoResponseHandler(GSFSession session, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        // Builds the sell info reply. The empty container is replaced by the first container the
        // store item has, in the same order as elsewhere.
        GSFAssetContainer assetContainer = new GSFAssetContainer();
        ProductItemInfoResponse response = new ProductItemInfoResponse();
        GSFSellItemInfoSvc.GSFResponse resMsg = (GSFSellItemInfoSvc.GSFResponse)pResponse.Body;
		
		// A null body is only logged, and the sell info callback is not called.
		if (resMsg != null)
		{
	        response.productItemInfo = GetStoreItemInfo(resMsg.storeItem);
	        if (response.productItemInfo != null && resMsg.storeItem != null)
	        {
	            // A store item with no container of any kind takes the else branch below, which
	            // turns the reply into a not-sellable result.
	            if (resMsg.storeItem.item != null || resMsg.storeItem.mazePiece != null || resMsg.storeItem.avatar != null || resMsg.storeItem.currency != null || resMsg.storeItem.subscription != null)
	            {
	                if (resMsg.storeItem.item != null)
	                {
	                    assetContainer = resMsg.storeItem.item;
	                }
	                else if (resMsg.storeItem.mazePiece != null)
	                {
	                    assetContainer = resMsg.storeItem.mazePiece;
	                }
	                else if (resMsg.storeItem.avatar != null)
	                {
	                    assetContainer = resMsg.storeItem.avatar;
	                }
	                else if (resMsg.storeItem.currency != null)
	                {
	                    assetContainer = resMsg.storeItem.currency;
	                }
	                else if (resMsg.storeItem.subscription != null)
	                {
	                    assetContainer = resMsg.storeItem.subscription;
	                }

	                List<GSFAsset> lstText;
	                // Only the first Text asset is queued; images use the same filter as
	                // categories.
	                if (assetContainer.assetMap.TryGetValue("Text", out lstText))
	                {
	                    AssetToRetrieve asset = new AssetToRetrieve();
	                    asset.asset = lstText[0];
	                    asset.objectType = WSObjectType.SellProductText;
	                    asset.attachedObject = response;
	                    asset.downloaded = false;
	                    asset.reported = false;
	                    asset.subCategory = null;
	                    // Sell assets are appended to the existing shared list instead of a new
	                    // one, so earlier entries remain. DownloadWorldShopAssets skips those
	                    // already marked downloaded.
	                    mLstAssetsToDownload.Add(asset);
	                }
	                List<GSFAsset> lstImages;
	                if (assetContainer.assetMap.TryGetValue("Images", out lstImages))
	                {
                        for (int i = 0; i < lstImages.Count; i++)
                        {
                            //skip download, for unknown reasons these icons show up in the category group
	                        if (lstImages[i].groupName != "Inventory Icon" &&
                                lstImages[i].groupName != "Wheel Icon" &&
                                ((lstImages[i].groupName != "Interior Icon" &&
                                  lstImages[i].groupName != "Exterior Icon") ||
                                 lstImages[i].resName.Contains("tier1")))
                            {
                                AssetToRetrieve asset = new AssetToRetrieve();
                                asset.asset = lstImages[i];
                                asset.objectType = WSObjectType.SellItem;
                                asset.attachedObject = response;
                                asset.downloaded = false;
                                asset.reported = false;
                                asset.subCategory = null;
                                mLstAssetsToDownload.Add(asset);
                            }
	                    }
	                }
	                // Starts the queued sell text and image loads, whose callbacks send the
	                // response once all are done.
	                DownloadWorldShopAssets(mLstAssetsToDownload);
	            }
	            else
	            {
	                // Marks the reply as not sellable: the code is zeroed and the store item and
	                // product info are cleared, so the checks below log and answer at once.
	                resMsg.sellResponse = 0;
	                resMsg.storeItem = null;
	                response.productItemInfo = null;
	            }
	        }

	        // A nonzero sell code or a missing store item is logged; the callback below still
	        // runs.
	        if (resMsg.sellResponse != 0 || resMsg.storeItem == null)
	        {
	            Debug.LogError("This Item Can't be Sold!");
	        }
	        
	        // The callback is called here when there is no product info, or when the shared asset
	        // list is empty so no load callback would fire. Otherwise it is left to the sell load
	        // callbacks.
	        if ((this.mProductItemInfoResponse != null && response.productItemInfo == null) || (this.mProductItemInfoResponse != null && mLstAssetsToDownload.Count == 0))
	        {
	            this.mProductItemInfoResponse(response);
	        }
	    }
        else Debug.LogError("Sell Item Info server response is NULL");
    }

    /// <summary>
    /// Selling reuses the purchase service with a requested quantity of -1, where buying sends 1.
    /// The request is sent only for buy-back products; for others, nothing is sent and the callback
    /// is not called.
    /// </summary>
    public void SellProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback)
    {
        mProductItemTransactionResponse = pCallback;
        lastTransactionType = WSTransactionType.Sell;

        List<GSFStoreItem> lstItems = new List<GSFStoreItem>();
        pProduct.GsfStoreItem.requestedQuantity = -1;
        pProduct.GsfStoreItem.requestedPrice = pProduct.Price;
        pProduct.GsfStoreItem.requestedName = pProduct.Name;
        lstItems.Add(pProduct.GsfStoreItem);

        if (lstItems.Count > 0 && pProduct.IsBuyBack)
        {
            UserServiceCall(GameSVCS.PURCHASE_ITEMS,
                        new GSFPurchaseItemsSvc.GSFRequest(WORLD_SHOP_STORE_ID, lstItems),
                        new GSFSession.CallResponseHandler(this.ProductItemTransactionResponseHandler),
                        new GSFSession.CallErrorHandler(this.SellErrorHandler));
        }
    }

    /// <summary>
    /// Runs the base error handling first, then shows a warning dialog to the player about the
    /// failed sale.
    /// </summary>
    private void SellErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        base.ErrorHandler(session, response, request);
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Sorry, item could not be sold at this time");
    }

    // remove slot window that contains reference

    /// <summary>
    /// Thi function doesn't have access to ItemBase or its SlotWindow so the application must 
    /// iterate through all the existing slot window to search the correct window to delete this item.
    /// This can be optimize if ItemBase or a Wrapper contains a refference to its futute SlotWindow.
    /// </summary>
    /// <param name="item"></param>
    private void RemoveItemFromSlotWindow(ItemBase item)
    {
        // Finds the slot window script of the item and detaches the icon from every registered
        // slot window with the same slot id. A null item or one without a slot window does
        // nothing.
        USSlotWindow slotToRemove = null;
        if (null != item
         && null != item.slotWindow)
        {
            slotToRemove = item.slotWindow.GetScript<USSlotWindow>();
        }

        if (null != slotToRemove)
        {
            foreach (KeyValuePair<ItemType, USSlotWindow> kvp in USSlotWindow.slotWindows)
            {
                if (slotToRemove.SlotId == kvp.Value.SlotId)
                {
                    kvp.Value.DetachIcon();
                }
            }
        }
    }

    /// <summary>
    /// Buys without renaming; a null avatar name leaves purchased avatars with their server names.
    /// </summary>
    public void BuyProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback)
    {
        BuyProductItem(pProduct, null, pCallback);
    }

    /// <summary>
    /// Writes the requested quantity, price and name into the product's own store item before
    /// sending. A product with no id sends nothing and the callback is not called.
    /// </summary>
    public void BuyProductItem(ShopProductItem pProduct, string avatarName, CallbackDelegate<ProductItemTransactionResponse> pCallback)
    {
        mAvatarName = avatarName;
        mProductItemTransactionResponse = pCallback;
        lastTransactionType = WSTransactionType.Buy;

        List<GSFStoreItem> lstItems = new List<GSFStoreItem>();
        pProduct.GsfStoreItem.requestedQuantity = 1;
        pProduct.GsfStoreItem.requestedPrice = pProduct.Price;
        pProduct.GsfStoreItem.requestedName = pProduct.Name;
        lstItems.Add(pProduct.GsfStoreItem);

        if (pProduct.ProductId != null)
        {
            UserServiceCall(GameSVCS.PURCHASE_ITEMS,
                        new GSFPurchaseItemsSvc.GSFRequest(WORLD_SHOP_STORE_ID, lstItems),
                        new GSFSession.CallResponseHandler(this.ProductItemTransactionResponseHandler),
                        new GSFSession.CallErrorHandler(this.ErrorHandler));
        }
    }

    private void ProductItemTransactionResponseHandler(GSFSession session, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        // Turns the purchase reply into a transaction response and applies its effects to
        // inventory, avatars, zones and the inventory grid for both buys and sells.
        GSFPurchaseItemsSvc.GSFResponse resMsg = (GSFPurchaseItemsSvc.GSFResponse)pResponse.Body;
        int temp = resMsg.purchaseResponse;
        ProductItemTransactionResponse response = new ProductItemTransactionResponse();
        // The two codes named in the log messages get player-facing text; any other code,
        // including 0, gets an empty description.
        switch (resMsg.purchaseResponse)
        {
            case 163:
                response.errorDescription = "The product you want to buy is not enabled for purchase.";
                Debug.LogError("Error purchasing item: INVALID_PURCHASES");
                break;
            case 164:
                response.errorDescription = "You don't have enough money to buy this item.";
                Debug.LogError("Error purchasing item: INSUFFICIENT_FUNDS");
                break;
            default:
                response.errorDescription = string.Empty;
                break;
        }

        ItemFilterType itemFilterType = ItemFilterType.Invalid;
        // Zero is success. Any other code resets lastTransactionType to None, so neither the buy
        // nor the sell branch runs and the highlights are cleared.
        if (0 == temp) // success
        {
            response.transactionOk = true;
        }
        else
        {
            response.transactionOk = false;
            lastTransactionType = WSTransactionType.None;
        }

        if (lastTransactionType == WSTransactionType.Buy)
        {
            // On a buy, the first purchased item is built into the inventory, avatars are added,
            // and the purchased mazes are passed to the zone manager. firstItem ends up as the
            // last adoption item when any exist, otherwise the first purchased item.
            ItemBase firstItem = null;

            // Add player's item to inventroy
            GSFPlayerItem firstPlayerItem = null;
            bool pIsNew = false;
            if (resMsg.purchasedPlayerItems.Count > 0)
            {
                firstPlayerItem = resMsg.purchasedPlayerItems[0];
                firstItem = InventoryManager.Instance.BuildGSFItem(firstPlayerItem, true, pIsNew);
            }

            // Add the new Avatar(s)
            if (resMsg.purchasedPlayerAvatars.Count > 0)
            {
                // Each purchased avatar is renamed locally when a name was given, added, and has
                // its assets loaded. The rename is also sent to the server with no response
                // handler.
                foreach (GSFPlayerAvatar avatar in resMsg.purchasedPlayerAvatars)
                {
                    if (mAvatarName != null)
                        avatar.name = this.mAvatarName;

                    // no need for a callback at this point, store will respond to adding the avatar
                    AvatarManager.Instance.AddAvatar(avatar, null);
                    AvatarManager.Instance.LoadAvatarAssets(avatar, AvatarAssetsHandler, null);
                    if (mAvatarName != null)
                        UserServiceCall(GameSVCS.SET_AVATAR_NAME,
                            new GSFUpdateAvatarNameSvc.GSFRequest(mAvatarName, avatar.oid),
                            null,
                            new GSFSession.CallErrorHandler(this.ErrorHandler), 0);
                }

                // giftItems is created only when avatars were bought. The adoption items are
                // looked up in the inventory or built, and the filter type comes from the first of
                // them.
                response.giftItems = new List<GSFPlayerItem>();
                // Add adoption (free) items
                foreach (GSFPlayerItem item in resMsg.avatarAdoptionItems)
                {
                    firstItem = InventoryManager.Instance.GetItemById(item.oid);
                    if (firstItem == null)
                        firstItem = InventoryManager.Instance.BuildGSFItem(item, true);

                    if (itemFilterType == ItemFilterType.Invalid)
                        itemFilterType = InventoryManager.Instance.GetItemFilterType(firstItem);

                    response.giftItems.Add(item);
                }
            }

            // Update the zone list
            ZoneManager.Instance.AddMazes(resMsg.purchasedPlayerMazes);

            // The bought item becomes the grid's highlighted item, and any sold highlight is
            // cleared.
            if (firstItem != null)
            {
                if (itemFilterType == ItemFilterType.Invalid)
                    itemFilterType = InventoryManager.Instance.GetItemFilterType(firstItem);

                mLastTransactionItem = firstItem.playerItem.item.oid;
                USPopulateInventoryGrid.Instance.HighlightedBoughtItem = mLastTransactionItem;
                USPopulateInventoryGrid.Instance.HighlightedSoldItem = null;
            }
        }
        else if (lastTransactionType == WSTransactionType.Sell)
        {
            // On a sale, the returned item is looked up in the inventory, falling back to the
            // saved item, and is then detached from slot windows and removed. An empty returned
            // list is logged and nothing is removed.
            if (resMsg.returnedPlayerItems.Count > 0)
            {
                itemFilterType = InventoryManager.currentFilterCategory;
                ItemBase sellingItem = InventoryManager.Instance.GetItemById(resMsg.returnedPlayerItems[0].oid);
                if (sellingItem == null)
                {
                    sellingItem = mItemToBeSold;
                    Debugger.LogWarning("Sold item not found in inventory; using saved item");
                }
                RemoveItemFromSlotWindow(sellingItem);
                InventoryManager.Instance.RemoveItem(sellingItem);
                mLastTransactionItem = sellingItem.playerItem.item.oid;
                this.mItemToBeSold = null;
                USPopulateInventoryGrid.Instance.HighlightedSoldItem = mLastTransactionItem;
                USPopulateInventoryGrid.Instance.HighlightedBoughtItem = null;
            }
            else
            {
                Debugger.LogError("Error selling item - not sold");
            }
        }
        else if (lastTransactionType == WSTransactionType.None)
        {
            // Failed transactions clear both highlights.
            USPopulateInventoryGrid.Instance.HighlightedBoughtItem = null;
            USPopulateInventoryGrid.Instance.HighlightedSoldItem = null;
        }

        // The inventory grid is reloaded only when a filter type was found; player stats are
        // always refreshed after a reply.
        if (itemFilterType != ItemFilterType.Invalid)
            InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, itemFilterType);

        PlayerStatsUpdater.Instance.GetPlayerStats();

        // A null callback is skipped; otherwise it receives the response for failures as well as
        // successes.
        if (this.mProductItemTransactionResponse != null)
        {
            this.mProductItemTransactionResponse(response);
        }
    }

    /// <summary>
    /// Called once per purchased avatar after its assets load; when the dressing menu is open, one
    /// avatar slot is added to the switcher.
    /// </summary>
    private void AvatarAssetsHandler(List<AvatarAssets> avatarAssets, object param)
    {
        if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing))
        {
            DressAvatarManager.Instance.AvatarSwitcher.AddAvatars(1);
        }
    }
}

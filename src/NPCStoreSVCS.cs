/*
 * Loads the product list of an NPC store from the server, builds a ShopProductItem for each store
 * item and hands a sorted and filtered list to the caller's callback. GetProductItems either
 * reuses the cached mProducts or sends a request whose handler fills mProducts and queues the
 * product images. The image queue is walked by DownloadNPCStoreAssets, and CompleteLoadingProducts
 * runs once every queued image has been requested, or at once if none were queued. Text and images
 * arrive later through their own callbacks and are announced through NotificationService.
 * Purchases go through BuyProductItem, whose handler refreshes the inventory, highlights the
 * bought item and calls the saved callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCStoreSVCS : BaseCommunicationManager, INPCStoreServices {

    #region Delegates

    // These are the delegates to the methods you'll need to pass when calling the 
    // services in this class.
    private CallbackDelegate<GetProductItemsResponse> mGetProductItemsResponse;
    private CallbackDelegate<ProductItemTransactionResponse> mProductItemTransactionResponse;
    private CallbackDelegate<GetPlayerMoneyResponse> mGetPlayerMoneyResponse;
    private CallbackDelegate<ProductItemInfoResponse> mProductItemInfoResponse;

    #endregion

    #region Enums

    private enum NPCSObjectType
    {
        Item, 
        Currency
    }

    internal enum NPCSTransactionType
    {
        Buy,
        None,
    }

    #endregion

    #region Class Members

    /// <summary>
    /// One queued image download: the asset, its kind, the ShopProductItem it belongs to
    /// (attachedObject) and whether its load has already been requested.
    /// </summary>
    private class AssetToRetrieve
    {
        public GSFAsset asset;
        public NPCSObjectType objectType;
        public object attachedObject;
        public bool downloaded;
    }

    // item bought in last transaction
    // - items could have changed 3d model after upgrades, so if item upgrade
    // its necessary to highlight the last item bought. 
    // - can be a player item (for pilot and item lockers)
    // - can be an item (for maze upgrades)
    // - can be a building pice (for maze decorations)
    private ShopCurrency mFilterCurrency = null;
    /// <summary>
    /// Sort and currency filter from the latest GetProductItems call, reapplied by
    /// CompleteLoadingProducts each time the list is assembled.
    /// </summary>
    private ShopEnums.ItemSorting mSortBy = ShopEnums.ItemSorting.None;
    private GSFOID mLastTransactionItem = null;
    internal NPCSTransactionType lastTransactionType = NPCSTransactionType.None;
   
    // internal reference to all the products in the current request
    private List<ShopProductItem> mProducts = new List<ShopProductItem>();
    private List<ShopProductItem> CurrentLstProducts 
    { 
        get { return mProducts; }
    }
    private List<AssetToRetrieve> mLstAssetsToDownload = new List<AssetToRetrieve>();

    /// <summary>
    /// Store used by every store request here; it is write-only from outside, through
    /// currentNPCStoreID.
    /// </summary>
    private GSFOID mCurrentNPCStoreID;
    public GSFOID currentNPCStoreID 
    {
        set { mCurrentNPCStoreID = value; } 
    }
    /// <summary>
    /// Store whose products are held in mProducts; GetProductItems compares it with
    /// mCurrentNPCStoreID to decide whether the cache can be reused.
    /// </summary>
    private GSFOID mPreviousNPCStoreID = null;

    #endregion

    #region Public methods

    /// <summary>
    /// With both ids null and mProducts empty, the next GetProductItems fails the Count &gt; 0 test
    /// and fetches the inventory again.
    /// </summary>
    public void CleanUp()
    {
        mCurrentNPCStoreID = null;
        mPreviousNPCStoreID = null;
        mProducts.Clear();
    }

    public void GetStoreId(GSFOID ZoneId, GSFOID npcId)
    {
        UserServiceCall(157, new GSFListStoresSvc.GSFRequest(ZoneId, npcId), ListStoresHandler, ErrorHandler);        
    }

    public void ListStoresHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        GSFListStoresSvc.GSFResponse response = (GSFListStoresSvc.GSFResponse) pResponse.Body;
        // When the server returns no stores, the notification carries null.
        GSFStore store = response.stores.Count > 0 ? response.stores[0] : null;
        NotificationService<GSFStore>.Notify("Got NPC Store", store);
    }

    /// <summary>
    /// Only Item entries not yet flagged are requested; any other kind is skipped without being
    /// flagged.
    /// </summary>
    void DownloadNPCStoreAssets(List<AssetToRetrieve> pLstAssets)
    {        
        foreach (AssetToRetrieve asset in pLstAssets)
        {
            if (asset.downloaded)
                continue;

            switch (asset.objectType)
            {               
                case NPCSObjectType.Item:
                    DownloadManager.LoadAsset(asset.asset, OnProductImageLoaded, typeof(Texture2D), asset, false);
                    break;
                default:
                    continue;
            }

            // Runs right after the load request, so completion is counted by requests issued, not
            // by OnProductImageLoaded having fired.
            CompleteIfNeeded(asset);
        }
    }

    /// <summary>
    /// Flags the asset, then scans the whole queue; the call that flags the last Item entry
    /// triggers CompleteLoadingProducts, so with three images it fires on the third.
    /// </summary>
    void CompleteIfNeeded(AssetToRetrieve item)
    {
        item.downloaded = true;
         
        List<AssetToRetrieve> listImages = mLstAssetsToDownload.FindAll(asset => asset.objectType == NPCSObjectType.Item); 
        if (!listImages.Exists(asset => !asset.downloaded))
        {
            CompleteLoadingProducts();
        }
    }
      
    /// <summary>
    /// Maps a server store item onto a ShopProductItem; null input gives null. Name, Description
    /// and CollectionName start empty and are filled later by OnProductTextLoaded.
    /// </summary>
    ShopProductItem GetStoreItemInfo(GSFStoreItem pStoreItem)
    {
        ShopProductItem prodItem = null;
        if (pStoreItem !=  null)
        {            
            prodItem = new ShopProductItem();
            prodItem.CreationDate = pStoreItem.createDate;
            prodItem.Description = string.Empty;
            prodItem.CollectionName = string.Empty;
            prodItem.FkSubCategoryId = pStoreItem.storeTheme != null ? pStoreItem.storeTheme.oid : null;
            prodItem.Name = string.Empty;
            prodItem.NewProduct = false;
            // A sale price counts only when set and above zero: price 100 with salePrice 80 gives
            // Price 80 and IsSale true; salePrice 0 gives Price 100 and IsSale false.
            prodItem.Price = (pStoreItem.salePrice != null && pStoreItem.salePrice > 0) ? pStoreItem.salePrice.Value : pStoreItem.price;
            prodItem.IsSale = (pStoreItem.salePrice != null && pStoreItem.salePrice > 0);
            prodItem.ProductId = pStoreItem.oid;
            prodItem.StockQty = pStoreItem.quantity;
            prodItem.IsBuyBack = pStoreItem.isBuyBack;
            prodItem.PurchaseLimit = pStoreItem.purchaseLimit;
            prodItem.GsfStoreItem = pStoreItem;
            prodItem.IsLocked = pStoreItem.locked;
            int tierIndex = 0;
            // Picks the first prefab whose resName contains "Tier1" and remembers its index; with
            // no match it falls back to index 0.
            if (pStoreItem.item != null && pStoreItem.item.assetMap.ContainsKey("Prefab_Unity3D"))
            {
                List<GSFAsset> list = pStoreItem.item.assetMap["Prefab_Unity3D"];
                for (int j = 0; j < list.Count && prodItem.Model3D == null; j++)
                {
                    if (list[j].resName.Contains("Tier1"))
                    {
                        tierIndex = j;
                        prodItem.Model3D = list[j];
                    }
                }
                if (prodItem.Model3D == null)
                {
                    prodItem.Model3D = list[0]; // First one (primitive) by default                
                }
            }
            // RequiredLevel comes from the "Level" counts of the lock rules; TierLocked is set
            // when the required tier exceeds the current one, e.g. required 3, current 2 gives
            // true.
            if (pStoreItem.locked)
            {                
                LockRulesParser.Counts levels = LockRulesParser.Instance.GetPropertyCountsFromAllRules(pStoreItem.ruleProperty, false, "Level");
                prodItem.RequiredLevel = levels.required;
                LockRulesParser.Counts tiers = LockRulesParser.Instance.GetPropertyCountsFromAllRules(pStoreItem.ruleProperty, false, "Tier");
                prodItem.TierLocked = tiers.required > tiers.current;                
            }
            // Sets Model3D again at tierIndex; maze pieces never went through the search, so for
            // them tierIndex is 0.
            if (pStoreItem.item != null && pStoreItem.item.assetMap.ContainsKey("Prefab_Unity3D")) // for powerups and items
            {
                prodItem.Model3D = pStoreItem.item.assetMap["Prefab_Unity3D"][tierIndex];
            }
            else
            if (pStoreItem.mazePiece != null && pStoreItem.mazePiece.assetMap.ContainsKey("Prefab_Unity3D")) // for maze pieces
            {
                prodItem.Model3D = pStoreItem.mazePiece.assetMap["Prefab_Unity3D"][tierIndex];
            }            
            // FkCurrency stays null when no loaded currency has this currencyID, which also keeps
            // the product out of any currency filter.
            prodItem.FkCurrency = CurrencySVCS.Instance.currencies.Find(pCurr => pCurr.CurrencyId == pStoreItem.currencyID);
        }
        return prodItem;
    }

    /// <summary>
    /// Returns the cached list itself when no filter is given, or a new list holding only products
    /// whose currency id matches.
    /// </summary>
    public List<ShopProductItem> FilterLastRequest(ShopCurrency pCurrencyFilter)
    {
        List < ShopProductItem > list  = CurrentLstProducts; 
        if (list == null)
        {
            Debugger.LogError("Product list for the requested subcategory is not loaded.");
            return null;
        }

        if (pCurrencyFilter != null) {
            return list.FindAll(p => p.FkCurrency != null && p.FkCurrency.CurrencyId == pCurrencyFilter.CurrencyId);
        } else {
            return list;
        }
    }

    /// <summary>
    /// Sorts mProducts in place and returns that same list, so the order persists for later
    /// filtering and calls.
    /// </summary>
    public List<ShopProductItem> SortLastRequest(ShopEnums.ItemSorting pSortBy)
    {
        List < ShopProductItem > list = CurrentLstProducts;
        if (list == null)
        {
            Debugger.LogError("Product list for the requested subcategory is not loaded.");
            return null;
        }

        switch(pSortBy)
        {
            case ShopEnums.ItemSorting.None:
                break;
            // Price ascending, ties by name: prices 5 "B", 5 "A", 3 "C" give C, A, B.
            case ShopEnums.ItemSorting.ByLowerPrice:
                mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) {
                    int result = pProd1.Price.CompareTo(pProd2.Price);
                    if (result == 0)
                    {
                        return pProd1.Name.CompareTo(pProd2.Name);
                    }

                    return result;
                });
                break;
            // Ascending sort then Reverse, so equal prices also come out in reversed order.
            case ShopEnums.ItemSorting.ByHigherPrice:
                mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) { 
                    return pProd1.Price.CompareTo(pProd2.Price); });
                mProducts.Reverse();
                break;
            case ShopEnums.ItemSorting.ByNewer:
                // Arguments are swapped against ByOlder to get the newest first; both read
                // CreationDate.Value.
                mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) {
                    return pProd2.CreationDate.Value.CompareTo(pProd1.CreationDate.Value); });
                break;
            case ShopEnums.ItemSorting.ByOlder:
                mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) { 
                    return pProd1.CreationDate.Value.CompareTo(pProd2.CreationDate.Value); });
                break;
            case ShopEnums.ItemSorting.ByNameAtoZ:
                mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) { 
                    return pProd1.Name.CompareTo(pProd2.Name); });
                break;
            case ShopEnums.ItemSorting.ByNameZtoA:
            mProducts.Sort(delegate(ShopProductItem pProd1, ShopProductItem pProd2) { 
                return pProd1.Name.CompareTo(pProd2.Name); });
                mProducts.Reverse();
                break;
            // Orders by required level, then price, then name; products that are not locked keep
            // the RequiredLevel they were created with.
            case ShopEnums.ItemSorting.ByLockLevel:
                mProducts.Sort(delegate (ShopProductItem pProd1, ShopProductItem pProd2)
                {
                    int result = pProd1.RequiredLevel.CompareTo(pProd2.RequiredLevel);
                    if (result == 0)
                    {
                        result = pProd1.Price.CompareTo(pProd2.Price);
                        if (result == 0)
                            return pProd1.Name.CompareTo(pProd2.Name);
                    }
                    return result;
                });
                break;
            default:
                break;
        }

        return list;
    }

    #endregion

    #region Service Calls

    /// <summary>
    /// Calls all the required methods to assemble the list of products to display.
    /// </summary>
    void CompleteLoadingProducts()
    {
        // Sorting before filtering lets FindAll keep the sorted order in its subset.
        GetProductItemsResponse productResponse = new GetProductItemsResponse();
        //sort first, then filter, so if sort by more expensively cost currency by less , then apply currency filter, filter will not reorder previous sorting!
        SortLastRequest(mSortBy);
        List<ShopProductItem> listFiltrada = FilterLastRequest(mFilterCurrency);
        productResponse.shopProducts = (listFiltrada);
        // Uses the callback saved by GetProductItems; it is called once per assembled list.
        mGetProductItemsResponse(productResponse);
    }

    public void GetProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback)
    {
        // save for later changes in filtering and sorting
        mGetProductItemsResponse = pCallback;
        this.mFilterCurrency = pCurrencyFilter;
        this.mSortBy = pSortBy;

        // If we had loaded them before, apply saved filtering to recalculate and give to callback
        if (mProducts.Count > 0 && mPreviousNPCStoreID == mCurrentNPCStoreID && !NeedsRefreshing())
        {
            CompleteLoadingProducts();
            return;
        }   
     
        mPreviousNPCStoreID = mCurrentNPCStoreID;
        mProducts.Clear();
        // The response is handled by ListStoreInventoryResponseHandler, which fills mProducts and
        // starts the image downloads.
        UserServiceCall(344, new GSFGetAllStoreItemsSvc.GSFRequest(mCurrentNPCStoreID, null, 8, null), ListStoreInventoryResponseHandler, ErrorHandler);

    }

    /// <summary>
    /// Only the first locked product is checked. The NPC comes from HomeShopManager, else
    /// USNPCStoreManager, and a refresh is needed when its relationship level differs from the
    /// current "Level" count in that product's lock rules. It returns false when no product is
    /// locked or when the NPC has no known relationship.
    /// </summary>
    bool NeedsRefreshing()
    {
        
        foreach (ShopProductItem item in mProducts)
        {
            if (item.IsLocked)
            {
                LockRulesParser.Counts levels = LockRulesParser.Instance.GetPropertyCountsFromAllRules(item.GsfStoreItem.ruleProperty, false, "Level");
                GSFOID storeID = HomeShopManager.Instance.currentNPC;
                if (storeID == null)
                    storeID = USNPCStoreManager.Instance.currentNPC;
                if (storeID != null && NPCManager.Instance.listRelationships.ContainsKey(storeID))
                {
                    return NPCManager.Instance.listRelationships[storeID].level != levels.current;
                }
                return false;
            }

        }
        return false;
    }
    
    public void GetRelationshipLevels()
    {
        UserServiceCall(417, new GSFGetNpcRelationshipLevelsSvc.GSFRequest(), GetRelationshipLevelCallback, ErrorHandler);        
    }

    void GetRelationshipLevelCallback(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetNpcRelationshipLevelsSvc.GSFResponse response = (GSFGetNpcRelationshipLevelsSvc.GSFResponse)pResponse.Body;
        // Both the level list and the default level are replaced on every response rather than
        // merged.
        USNPCStoreManager.Instance.relationshipLevels = new List<GSFNpcRelationshipLevel>();
        NPCManager.Instance.defaultLevel = new NPCManager.NPCRelationship();
        foreach (GSFNpcRelationshipLevel item in response.npcRelationshipLevels)
        {
            USNPCStoreManager.Instance.relationshipLevels.Add(item);
            //defaul is the last that has negative value
            if (NPCManager.Instance.defaultLevel.max == -1 && item.level == 2)
            {
                NPCManager.Instance.defaultLevel.max = item.relationshipValue - 1;
            }
        }   
    }
    /// <summary>
    /// Received inventory response.
    /// </summary>
    void ListStoreInventoryResponseHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetAllStoreItemsSvc.GSFResponse response = (GSFGetAllStoreItemsSvc.GSFResponse) pResponse.Body;
        if (response == null) {
            Debug.LogError("Store inventory server response is NULL");
            return;
        }
        // A new queue per response, so flags from an earlier store do not carry over.
        mLstAssetsToDownload = new List<AssetToRetrieve>();
        foreach(GSFStoreItem item in response.storeItems)
        {
            GSFAssetContainer asc = null;
            // A store item with both an item and a maze piece uses the item's assets; one with
            // neither, or without an asset map, is left out of mProducts.
            if (item.item != null) { 
                asc = item.item;
            } else if(item.mazePiece != null) {
                asc = item.mazePiece;
            }
            if (asc == null || asc.assetMap == null) {
                Debug.LogWarning("item is not valid");
                continue;
            }

            ShopProductItem prodItem = GetStoreItemInfo(item);

            // Text
            if (asc.assetMap.ContainsKey("Text")) {
                List<GSFAsset> list;
                asc.assetMap.TryGetValue("Text", out list);
                // Only the first Text asset is loaded; OnProductTextLoaded fills in the name
                // fields of prodItem.
                DownloadManager.LoadAsset(list[0], OnProductTextLoaded, typeof(TreeNode), prodItem, false);
            }

            // Image
            if (asc.assetMap.ContainsKey("Images")) {
                List<GSFAsset> list;
                asc.assetMap.TryGetValue("Images", out list);
                for(int i = 0 ; i < list.Count; i++) {
                    // Inventory and Wheel icons are dropped; Interior and Exterior icons are kept
                    // only when resName contains lowercase "tier1"; every other group is kept.
                    if (list[i].groupName != "Inventory Icon" && list[i].groupName != "Wheel Icon" &&
                        ((list[i].groupName != "Interior Icon" && list[i].groupName != "Exterior Icon") || list[i].resName.Contains("tier1")))
                    {
                        AssetToRetrieve a = new AssetToRetrieve();
                        a.asset = list[i];
                        a.objectType = NPCSObjectType.Item;
                        a.attachedObject = prodItem;
                        a.downloaded = false;
                        mLstAssetsToDownload.Add(a);
                    }
                }
            }
            
            // The product is added before its text or images arrive, so a list handed out early
            // can hold empty names and no images.
            mProducts.Add(prodItem);
        }

        DownloadNPCStoreAssets(mLstAssetsToDownload);

        // With nothing queued, DownloadNPCStoreAssets never reaches CompleteIfNeeded, so the list
        // is completed here instead.
        if (mLstAssetsToDownload.Count ==0)
        {
            CompleteLoadingProducts();
        }

    
    }

    void OnProductImageLoaded(string pPath, object pResource, object pParam)
    {

        AssetToRetrieve param = (AssetToRetrieve)pParam;

        // On a missing or non-texture resource the product is left unchanged and no notification
        // is sent.
        if (pResource == null || !(pResource is Texture2D)) {
            Debug.LogError("Product downloaded image is NULL");
            return;
        }

        // Got the image correct, edit the product item
        ShopProductItem prodItem = (ShopProductItem)param.attachedObject;
        // Interior icons go to Image2DInterior; every other kept image, Exterior included, goes to
        // Image2D.
        if (param.asset.groupName == "Interior Icon")
        {
            prodItem.Image2DInterior = ((pResource as Texture2D));
        }
        else
        {
            prodItem.Image2D = ((pResource as Texture2D));
        }
        // Just make sure the product gets notified of its own new data
        NotificationService<ShopProductItem>.Notify("ProductImageLoaded", prodItem);
    }

    void OnProductTextLoaded(string pPath, object pTreenode, object pParam)
    {
        ShopProductItem prodItem = (ShopProductItem) pParam;
        if ((pTreenode as TreeNode).hasChildren == false) {
            Debug.LogError("Product downloaded text is NULL");
            return;
        }
        // Only the Name, Description and Collection_Name tags are read; other children are
        // ignored.
        foreach(TreeNode node in (pTreenode as TreeNode).children) {
            if (node.tag == "Name") {
                prodItem.Name = node.value.ToString();
            }
            else if (node.tag == "Description") {
                prodItem.Description = node.value.ToString();
            }
            else if (node.tag == "Collection_Name") {
                prodItem.CollectionName = node.value.ToString();
            }
        }

        // Just make sure the product gets notified of its own new data
        NotificationService<ShopProductItem>.Notify("ProductTextLoaded", prodItem);
    }

    #region Store enter exit
    public void EnterStore()
    {
		// Both branches send mCurrentNPCStoreID, which is null in the first.
		if (mCurrentNPCStoreID == null) 
		{
		    UserServiceCall(337, new GSFEnterStoreSvc.GSFRequest(null), EnterShopResponseHandler, ErrorHandler);
        }
        else 
        {
            UserServiceCall(337, new GSFEnterStoreSvc.GSFRequest(mCurrentNPCStoreID), EnterShopResponseHandler, ErrorHandler);
        }
    }

    public void ExitStore()
    {
      UserServiceCall(338, new GSFExitStoreSvc.GSFRequest(mCurrentNPCStoreID), ExitShopResponseHandler, ErrorHandler);
    }

    void EnterShopResponseHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
    }

    void ExitShopResponseHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
    }

    #endregion

    #region Item Transactions (BUY and SELL)

    public void BuyProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback)
    {
        mProductItemTransactionResponse = pCallback;
        lastTransactionType = NPCSTransactionType.Buy;

        List<GSFStoreItem> lstItems = new List<GSFStoreItem>();
        // Changes the product's own store item: it asks for one unit at the displayed Price, which
        // is the sale price when there is one.
        pProduct.GsfStoreItem.requestedQuantity = 1;
        pProduct.GsfStoreItem.requestedPrice = pProduct.Price;
        lstItems.Add(pProduct.GsfStoreItem);
        // With a null ProductId no request is sent and the saved callback is never called.
        if (pProduct.ProductId != null)
        {
            UserServiceCall(158, new GSFPurchaseItemsSvc.GSFRequest(mCurrentNPCStoreID, lstItems), ProductItemTransactionResponseHandler, ErrorHandler);
        }
    }

    private void ProductItemTransactionResponseHandler(GSFSession session, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPurchaseItemsSvc.GSFResponse response = (GSFPurchaseItemsSvc.GSFResponse) pResponse.Body;
        int purchaseResponse = response.purchaseResponse;
        
        ProductItemTransactionResponse productResponse = new ProductItemTransactionResponse();

        switch (response.purchaseResponse) 
        {
            case 163:
                productResponse.errorDescription = "The product you want to buy is not enabled for purchase.";
                Debug.LogError("Error purchasing item: INVALID_PURCHASES");
                break;
            case 164:
                productResponse.errorDescription = "You don't have enough money to buy this item.";
                Debug.LogError("Error purchasing item: INSUFFICIENT_FUNDS");
                break;
            default: 
                productResponse.errorDescription = string.Empty;
                break; 
        }

        ItemFilterType itemFilterType = ItemFilterType.Invalid;
        // Only 0 counts as success; any other code, the two mapped ones included, fails and resets
        // lastTransactionType.
        if (purchaseResponse == 0) {
            productResponse.transactionOk = true;
        } else {
            productResponse.transactionOk = false;
            lastTransactionType = NPCSTransactionType.None;
        }

        ItemBase item = null;
        GSFPlayerItem playerItem = null;
        bool isMazeItem; // wheter is a buildings piece or not  
        // A bought maze piece is wrapped in a new GSFPlayerItem that carries the MazeItem category
        // and the piece's assets, so InventoryManager can build it like any other player item.
        if (response.purchasedPlayerBuildObjects.Count > 0) { // MAZE PIECES
			isMazeItem = true;
            itemFilterType = ItemFilterType.MazeItem; // send a fake item to refresh
            playerItem = new GSFPlayerItem();
            playerItem.oid = (response.purchasedPlayerBuildObjects[0].oid);
            playerItem.item = new GSFItem();
            playerItem.item.oid = (response.purchasedPlayerBuildObjects[0].mazePiece.oid);
            playerItem.item.itemCategories = new List<GSFItemCategory>();
            playerItem.item.itemCategories.Add(InventoryManager.Instance.GetItemCategory(ItemFilterType.MazeItem));
            playerItem.item.assetMap = (response.purchasedPlayerBuildObjects[0].mazePiece.assetMap);
        } else {
			isMazeItem = false;
            // Only the first purchased object is used for the highlight and the inventory filter.
            if (response.purchasedPlayerItems.Count > 0) { // PILOTS AND ITEMS
                playerItem = response.purchasedPlayerItems[0];
            }
        }

        if (playerItem != null) {
            // Invoke event so that the panel can create a new item label
            // that gets added to the gui
            item = InventoryManager.Instance.BuildGSFItem(playerItem, true, isMazeItem);
            // The maze case has already set MazeItem; for other items the filter is derived from
            // the built item.
            if (itemFilterType == ItemFilterType.Invalid) 
            {
                itemFilterType = InventoryManager.Instance.GetItemFilterType(item);
            }
            mLastTransactionItem = item.playerItem.item.oid;
        }

        // mLastTransactionItem changes only when something was bought, so a failed purchase
        // highlights the previous bought item again.
        USPopulateInventoryGrid.Instance.HighlightedBoughtItem = mLastTransactionItem;
        USPopulateInventoryGrid.Instance.HighlightedSoldItem = null;
        // The inventory is reloaded with the chosen filter, Invalid when nothing was bought, and
        // player stats are refreshed before the caller's callback runs.
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, itemFilterType, false);
        PlayerStatsUpdater.Instance.GetPlayerStats();

        if (mProductItemTransactionResponse != null) 
        {
            mProductItemTransactionResponse(productResponse);
        }
    }   
    #endregion

    #endregion
}

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Services for the NPC store.
/// </summary>
public interface INPCStoreServices
{
    /// <summary>
    /// FilterLastRequest and SortLastRequest work on the cached result of the last GetProductItems
    /// call. The summary says they return null when the last server call was something else.
    /// </summary>
    void CleanUp();

    #region GetProductItems
    /// <summary>
    /// This function only passes a product items list to back in the response.
    /// </summary>
    void GetProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback);
    
    #endregion

	#region ProductItemTransaction
    /// <summary>
    /// This function buys the product with in-game curreny
    /// </summary>
    /// <param name="pProduct">The product to buy.</param>
    /// <param name="pCallback">Response callback function.</param>
    void BuyProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback);
    #endregion
	
	#region Cache Filter/Sort
	/// <summary>
	/// If the last request was Get..ProductItems then it will perform a filter on the cached result and return
	/// the results. Useful for updateing the prodcut list UI without making a server call.
	/// </summary>
	/// <param name="pCurrencyFilter">The currency to filter the results by.</param>
	/// <returns>A new list of product items filtered by the parameters. Returns null if the last server call was not a get product items.</returns>	
	List<ShopProductItem> FilterLastRequest(ShopCurrency pCurrencyFilter);
	/// <summary>
	/// If the last request was Get..ProductItems then it will perform a sort on the cached result and return
	/// the results. Useful for updateing the prodcut list UI without making a server call.
	/// </summary>
	/// <param name="pSortBy">Enum of search parameters.</param>
	/// <returns>A new list of product items sorted by the parameters. Returns null if the last server call was not a get product items. Never null returned as list, use >= 0 checks to avoid null ref exception.</returns>
	List<ShopProductItem> SortLastRequest(ShopEnums.ItemSorting pSortBy);
	#endregion
	

    #region Store Access

    /// <summary>
    /// These store-access calls return void and take no callback, so their results cannot reach the
    /// caller through the call itself.
    /// </summary>
    void GetStoreId(GSFOID ZoneId, GSFOID npcId);
    void EnterStore();
    void ExitStore();
    /// <summary>
    /// The NPC store alone has this call. IWorldShopServices has no relationship levels.
    /// </summary>
    void GetRelationshipLevels();
    
    #endregion
}

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is where all the logic in responding and calling the server occurs
/// </summary>
public interface IWorldShopServices
{
    #region Get..Info
    /// <summary>
    /// Retrieves categories only.
    /// </summary>
    void GetCategories(CallbackDelegate<GetCategoriesResponse> pCallback);

    /// <summary>
    /// Retrieves subcategories only.
    /// </summary>
    void GetSubCategories(ShopCategory pCategoryFilter, CallbackDelegate<GetSubCategoriesResponse> pCallback);
    
    /// <summary>
    /// This function only passes a product items list to back in the response.
    /// </summary>
    void GetProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, ShopSubCategory pSubcategoryFilter, CallbackDelegate<GetProductItemsResponse> pCallback);

    /// <summary>
    /// This function only passes a product items list to back in the response. Only returns results
    /// that are marked as new.
    /// </summary>
    void GetNewProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback);
    
    /// <summary>
    /// This function only passes a product items list to back in the response. Only returns results mareked
    /// as being on sale.
    /// </summary>
    void GetSaleProductItems(ShopCurrency pCurrencyFilter, ShopEnums.ItemSorting pSortBy, CallbackDelegate<GetProductItemsResponse> pCallback);
    #endregion

	#region ProductItemTransaction
    /// <summary>
    /// This function buys the product, placing it in the player's inventory.
    /// </summary>
    /// <param name="pProduct">The product to buy.</param>
    /// <param name="pCallback">Response callback function.</param>
    void BuyProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback);

    /// <summary>
    /// This function buys the product in a special transaction, where the avatar name is passed aswell
	/// </summary>
	/// <param name="pProduct">The product to buy.</param>
	/// <param name="avatarName">The new avatar Name created for the user.</param>
	/// <param name="pCallback">Response callback function.</param>
    void BuyProductItem(ShopProductItem pProduct, string avatarName, CallbackDelegate<ProductItemTransactionResponse> pCallback);
    
    /// <summary>
    /// This function sells the product.
    /// </summary>
    /// <param name="pProduct">The product to sell.</param>
    /// <param name="pCallback">Response callback function.</param>
    void SellProductItem(ShopProductItem pProduct, CallbackDelegate<ProductItemTransactionResponse> pCallback);
	/// <summary>
	/// Takes a GSFItem rather than a ShopProductItem and answers with a ProductItemInfoResponse,
	/// unlike the buy and sell calls above.
	/// </summary>
	void GetSellingItemInfo(GSFItem pItemInfo, CallbackDelegate<ProductItemInfoResponse> pCallback);
    #endregion
	
	#region Cache Filter/Sort
	/// <summary>
	/// If the last request was Get..ProductItems then it will perform a filter on the cached result and return
	/// the results. Useful for updateing the prodcut list UI without making a server call.
	/// </summary>
	/// <param name="pCurrencyFilter">The currency to filter the results by.</param>
	/// <param name="filterSubCategory">The subcategory to filter the results by.</param>
	/// <returns>A new list of product items filtered by the parameters. Returns null if the last server call was not a get product items.</returns>	
	List<ShopProductItem> FilterLastRequest(ShopCurrency pCurrencyFilter, GSFOID filterSubCategory);
	/// <summary>
	/// If the last request was Get..ProductItems then it will perform a sort on the cached result and return
	/// the results. Useful for updateing the prodcut list UI without making a server call.
	/// </summary>
	/// <param name="pSortBy">Enum of search parameters.</param>
	/// <param name="filterSubCategory">The subcategory to filter the results by.</param>
	/// <returns>A new list of product items sorted by the parameters. Returns null if the last server call was not a get product items. Never null returned as list, use >= 0 checks to avoid null ref exception.</returns>
	List<ShopProductItem> SortLastRequest(ShopEnums.ItemSorting pSortBy, GSFOID filterSubCategory);
	#endregion
	
	#region Support
    /// <summary>
    /// Takes an ItemBase, a different type from the GSFItem passed to GetSellingItemInfo. Unlike
    /// the NPC store, the cache calls here also take a subcategory GSFOID, so the result depends on
    /// both filters.
    /// </summary>
    void SetSellingItem(ItemBase pSellMe);
	#endregion
	
    #region Store Access
    /// <summary>
    /// Same shape as the NPC store's access calls: void returns and no callback.
    /// </summary>
    void GetStoreId(GSFOID ZoneId, GSFOID npcId);
    void EnterStore();
    void ExitStore();
    #endregion
}

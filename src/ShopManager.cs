using UnityEngine;

/// <summary>
/// Entry point of the world shop's services: the screens ask it for categories, subcategories and
/// products and buy and sell through it; it hands each call to the world shop service
/// (WorldShopSVCS). It also keeps the item chosen for sale from the inventory until the sale is
/// confirmed.
/// </summary>
public class ShopManager
{
	public static readonly ShopManager Instance = new ShopManager();

	private WorldShopSVCS mServices;
	private ItemBase mItemToSell;
	private ShopProductItem mProductToSell;

	protected ShopManager()
	{
	}

	private WorldShopSVCS services
	{
		get
		{
			if (mServices == null)
			{
				mServices = new WorldShopSVCS();
			}
			return mServices;
		}
	}

	internal WorldShopSVCS.WSTransactionType lastTransactionType
	{
		get { return services.lastTransactionType; }
	}

	public void EnterStore()
	{
		services.EnterStore();
	}

	public void ExitStore()
	{
		services.ExitStore();
	}

	public void GetCategories(CallbackDelegate<GetCategoriesResponse> callback)
	{
		services.GetCategories(callback);
	}

	public void GetSubCategories(ShopCategory category, CallbackDelegate<GetSubCategoriesResponse> callback)
	{
		services.GetSubCategories(category, callback);
	}

	public void GetProductItems(ShopCurrency currencyFilter, ShopEnums.ItemSorting sortBy, ShopSubCategory subCategory, CallbackDelegate<GetProductItemsResponse> callback)
	{
		services.GetProductItems(currencyFilter, sortBy, subCategory, callback);
	}

	public void GetNewProductItems(ShopCurrency currencyFilter, ShopEnums.ItemSorting sortBy, CallbackDelegate<GetProductItemsResponse> callback)
	{
		services.GetNewProductItems(currencyFilter, sortBy, callback);
	}

	public void GetSaleProductItems(ShopCurrency currencyFilter, ShopEnums.ItemSorting sortBy, CallbackDelegate<GetProductItemsResponse> callback)
	{
		services.GetSaleProductItems(currencyFilter, sortBy, callback);
	}

	public void BuyProductItem(ShopProductItem product, CallbackDelegate<ProductItemTransactionResponse> callback)
	{
		services.BuyProductItem(product, callback);
	}

	/// <summary>
	/// Buys an avatar product; the new avatar's name goes with the purchase.
	/// </summary>
	public void BuyAvatar(ShopProductItem product, string avatarName, CallbackDelegate<ProductItemTransactionResponse> callback)
	{
		services.BuyProductItem(product, avatarName, callback);
	}

	public void SellProductItem(ShopProductItem product, CallbackDelegate<ProductItemTransactionResponse> callback)
	{
		services.SellProductItem(product, callback);
	}

	public void ResetCachedItems()
	{
		services.ResetCachedItems();
	}

	/// <summary>
	/// Asks the store what the item would sell for; the item is remembered for the sale.
	/// </summary>
	public void GetSellingItemInfo(ItemBase item, GSFItem gsfItem, CallbackDelegate<ProductItemInfoResponse> callback)
	{
		mItemToSell = item;
		services.SetSellingItem(item);
		services.GetSellingItemInfo(gsfItem, callback);
	}

	/// <summary>
	/// Selling info for an item chosen from the inventory: a null product means it can't be sold;
	/// else the player is asked, and a yes sells it.
	/// </summary>
	public void ObtainSellingItemInfo(ProductItemInfoResponse response)
	{
		mProductToSell = response.productItemInfo;
		if (mProductToSell == null)
		{
			mItemToSell = null;
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, " ", Localization.Instance.Get("LOC_Sell_Warning"));
		}
		else
		{
			ConfirmMessage message = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Recycle", "Recycle " + mProductToSell.Name + " for " + mProductToSell.Price + "?") as ConfirmMessage;
			message.ConfigureConfirmButton(delegate { SellCurrentItem(true); }, "Yes");
			message.ConfigureCancelButton(null, "No");
		}
	}

	/// <summary>
	/// Sells the remembered item. A house with upgrades first sells its upgrades when asked to
	/// (the house calls back here with false once they are sold).
	/// </summary>
	public void SellCurrentItem(bool sellUpgradesFirst)
	{
		House house = mItemToSell as House;
		if (sellUpgradesFirst && house != null && house.HasUpgrades())
		{
			house.SellUpgrades();
			return;
		}
		SellCurrentItemContinue();
	}

	/// <summary>
	/// Sends the pending sale; false when no sale is pending.
	/// </summary>
	public bool SellCurrentItemContinue()
	{
		if (mProductToSell == null)
		{
			return false;
		}
		ShopProductItem product = mProductToSell;
		mProductToSell = null;
		mItemToSell = null;
		SellProductItem(product, OnItemSold);
		return true;
	}

	private void OnItemSold(ProductItemTransactionResponse response)
	{
		if (response == null || !response.transactionOk)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Warning", "Sorry, item could not be sold at this time");
		}
	}

	public void CleanUp()
	{
		mServices = null;
		mItemToSell = null;
		mProductToSell = null;
	}
}

/*
 * Plain result holders passed to shop-service callbacks. Classes with constructors start their
 * collection or item non-null, while the other classes keep null or default fields until a caller
 * sets them.
 */
using System.Collections.Generic;

public class ProductItemTransactionResponse
{
    public bool transactionOk;
    public string errorDescription;
    public ShopProductItem productItem;
    public List<GSFPlayerItem> giftItems;
}

public class GetCategoriesResponse
{
    public List<ShopCategory> categories;

    public GetCategoriesResponse()
    {
        categories = new List<ShopCategory>();
    }
}

/// <summary>
/// CurrencySVCS fills this only with currencies that have a matching player stat, with Amount set;
/// on failure the callback gets null in place of this object.
/// </summary>
public class GetPlayerMoneyResponse
{
    public List<ShopCurrency> lstMoneyByCurrency;
}

public class GetProductItemsResponse
{
    public List<ShopProductItem> shopProducts;

    public GetProductItemsResponse()
    {
        shopProducts = new List<ShopProductItem>();
    }
}

public class GetSubCategoriesResponse
{
	public List<ShopSubCategory> subCategories;

	public GetSubCategoriesResponse()
	{
		subCategories = new List<ShopSubCategory>();
	}
}

public class ProductItemInfoResponse
{
	public ShopProductItem productItemInfo;

	public ProductItemInfoResponse()
	{
		productItemInfo = new ShopProductItem();
	}
}

public class SellPlayerItemResponse
{
    public bool transactionOk;
    public GSFOID playerId;
    public ShopCurrency currency;
    public double newAmount;
    public ShopProductItem soldItem;
}

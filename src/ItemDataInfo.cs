using UnityEngine;

/// <summary>
/// Sits on an item card of a shop and remembers the product it shows, its position in the
/// product list and whether it is priced in real money.
/// </summary>
public class ItemDataInfo : MonoBehaviour
{
	private ShopProductItem mProductItem;
	private int mProductItemId = -1;
	private bool mIsRealMoney = false;

	public void SetProductItemInfo(ShopProductItem productItem, int productItemId)
	{
		mProductItem = productItem;
		mProductItemId = productItemId;
	}

	public ShopProductItem GetProductItemInfo()
	{
		return mProductItem;
	}

	public int GetProductItemId()
	{
		return mProductItemId;
	}

	public void SetIsRealMoney(bool isRealMoney)
	{
		mIsRealMoney = isRealMoney;
	}

	public bool GetIsRealMoney()
	{
		return mIsRealMoney;
	}
}

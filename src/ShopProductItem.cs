using System;
using UnityEngine;

/// <summary>
/// One product of a store as the shop screens show it: built from a GSFStoreItem by the store
/// services (price after sale, lock, required level and tier lock from its lock rules, currency),
/// then filled with its CMS text and images.
/// </summary>
public class ShopProductItem
{
	public enum ProductType
	{
		Item,
		Avatar,
		Currency,
		Subscription
	}

	public ProductType productType = ProductType.Item;

	public GSFOID ProductId;
	public GSFOID FkSubCategoryId;
	public ShopCurrency FkCurrency;
	public GSFStoreItem GsfStoreItem;

	public string Name = string.Empty;
	public string Description = string.Empty;
	public string CollectionName = string.Empty;
	public DateTime? CreationDate;

	public long Price;
	public bool IsSale;
	public bool NewProduct;
	public long StockQty;
	public long PurchaseLimit;
	public bool IsBuyBack;

	/// <summary>
	/// Locked by the store item's rules; RequiredLevel and TierLocked are read from those rules
	/// only when it is locked.
	/// </summary>
	public bool IsLocked;
	public int RequiredLevel;
	public bool TierLocked;

	public GSFAsset Model3D;
	public Texture2D Image2D;
	public Texture2D Image2DInterior;
	public Vector3 PreviewPosOffset = Vector3.zero;
}

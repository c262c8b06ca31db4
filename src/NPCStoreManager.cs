/// <summary>
/// Entry point of the NPC stores' services: finds an NPC's store, lists its products, buys from it
/// and fetches the player's relationship levels with the NPCs; each call goes to the NPC store
/// service (NPCStoreSVCS).
/// </summary>
public class NPCStoreManager
{
	public static readonly NPCStoreManager Instance = new NPCStoreManager();

	private INPCStoreServices mServices;

	protected NPCStoreManager()
	{
	}

	public INPCStoreServices services
	{
		get
		{
			if (mServices == null)
			{
				mServices = new NPCStoreSVCS();
			}
			return mServices;
		}
	}

	public void GetStoreId(GSFOID zoneId, GSFOID npcId)
	{
		services.GetStoreId(zoneId, npcId);
	}

	public void GetProductItems(ShopCurrency currencyFilter, ShopEnums.ItemSorting sortBy, CallbackDelegate<GetProductItemsResponse> callback)
	{
		services.GetProductItems(currencyFilter, sortBy, callback);
	}

	public void BuyProductItem(ShopProductItem product, CallbackDelegate<ProductItemTransactionResponse> callback)
	{
		services.BuyProductItem(product, callback);
	}

	public void GetRelationshipLevels()
	{
		services.GetRelationshipLevels();
	}

	public void CleanUp()
	{
		services.CleanUp();
	}
}

/// <summary>
/// Message numbers of the store calls, under the names the world shop uses.
/// </summary>
public static class GameSVCS
{
	public const int ENTER_STORE = GSFUserMessageTypes.ENTER_STORE;
	public const int EXIT_STORE = GSFUserMessageTypes.EXIT_STORE;
	public const int LIST_STORES = GSFUserMessageTypes.LIST_STORES;
	public const int LIST_STORE_INVENTORY_BY_CATEGORY = GSFUserMessageTypes.GET_ALL_STORE_ITEMS;
	public const int LIST_STORE_INVENTORY_BY_TYPE = GSFUserMessageTypes.GET_ALL_STORE_ITEMS;
	public const int LIST_STORE_THEMES = GSFUserMessageTypes.GET_STORE_THEMES;
	public const int PURCHASE_ITEMS = GSFUserMessageTypes.PURCHASE_ITEMS;
	public const int SELL_ITEM_INFO = GSFUserMessageTypes.GET_STORE_ITEMS_FOR_ITEMS;
	public const int SET_AVATAR_NAME = GSFUserMessageTypes.UPDATE_AVATAR_NAME;
}

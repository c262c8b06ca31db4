/// <summary>
/// Message numbers of the CMS check steps, under the names the TaskStep classes use.
/// </summary>
public static class UserMessageType
{
	/// <summary>
	/// Each GSF_ constant equals the GSFUserMessageTypes value of the same name without the prefix.
	/// </summary>
	public const int GSF_GET_ALL_BUILDINGS = GSFUserMessageTypes.GET_ALL_BUILDINGS;
	public const int GSF_GET_AVATAR_ITEMS = GSFUserMessageTypes.GET_AVATAR_ITEMS;
	/// <summary>
	/// Same value as ServiceEvent.GET_AVATARS, since both copy GSFUserMessageTypes.GET_AVATARS.
	/// </summary>
	public const int GSF_GET_AVATARS = GSFUserMessageTypes.GET_AVATARS;
	public const int GSF_GET_BUILD_OBJECTS = GSFUserMessageTypes.GET_BUILD_OBJECTS;
	public const int GSF_GET_CMS_NOTIFICATIONS = GSFUserMessageTypes.GET_CMS_NOTIFICATIONS;
	public const int GSF_GET_CRISP_ACTIONS = GSFUserMessageTypes.GET_CRISP_ACTIONS;
	public const int GSF_GET_CURRENCIES = GSFUserMessageTypes.GET_CURRENCIES;
	public const int GSF_GET_DEBUG_QUESTS = GSFUserMessageTypes.GET_DEBUG_QUESTS;
	public const int GSF_GET_INVENTORY_OBJECTS = GSFUserMessageTypes.GET_INVENTORY_OBJECTS;
	/// <summary>
	/// The one name that differs: the value is GSFUserMessageTypes.GET_CMS_ITEMCATEGORIES.
	/// </summary>
	public const int GSF_GET_ITEM_CATEGORIES = GSFUserMessageTypes.GET_CMS_ITEMCATEGORIES;
	public const int GSF_GET_NOTIFICATION_BY_PLAYER_ID = GSFUserMessageTypes.GET_NOTIFICATION_BY_PLAYER_ID;
	public const int GSF_GET_PLAYER_NPCS = GSFUserMessageTypes.GET_PLAYER_NPCS;
	public const int GSF_GET_SITE_FRAME = GSFUserMessageTypes.GET_SITE_FRAME;
	public const int GSF_GET_STATS_TYPE = GSFUserMessageTypes.GET_STATS_TYPE;
	public const int GSF_GET_TIERS = GSFUserMessageTypes.GET_TIERS;
	public const int GSF_GET_ZONES = GSFUserMessageTypes.GET_ZONES;
	public const int GSF_INIT_LOCATION = GSFUserMessageTypes.INIT_LOCATION;
	public const int GSF_LOGIN = GSFUserMessageTypes.LOGIN;
}

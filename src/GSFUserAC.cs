/// <summary>
/// User-related Activity Codes
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFUserAC : GSFAC {

	/// <summary>
	/// If requesting service does not have the user defined in the request. Typically, this is a RTE error condition because the requesting service is not functioning properly or there is an API call order error in gateway code.
	/// </summary>
	public const int USER_UNKNOWN = 100;

	/// <summary>
	/// User has edit in progress.
	/// </summary>
	public const int MAZE_EDIT_IN_PROGRESS = 101;

	/// <summary>
	/// Invalid friend-request-code. 
	/// </summary>
	public const int INVALID_CODE = 102;

	/// <summary>
	/// Invalid friend-request-code expecting player-code.
	/// </summary>
	public const int INVALID_CODE_TYPE = 103;

	/// <summary>
	/// Maze data does not pass validation
	/// </summary>
	public const int MAZE_INVALID = 104;

	/// <summary>
	/// Invalid maze search criteria. The only valid criteria are any combination of difficulty or tag. One of them must have a value. The result of this error code indicates that so other criteria are provided that are not supported.
	/// </summary>
	public const int MAZE_SEARH_CRITERIA_INVALID = 105;

	/// <summary>
	/// Maze edit does not start.
	/// </summary>
	public const int MAZE_EDIT_NOT_STARTED = 106;

	/// <summary>
	/// Player pair are friends before. No need to add them as friend again.
	/// </summary>
	public const int ALREADY_FRIEND = 107;

	/// <summary>
	/// There is a pending outgoing friend request.
	/// </summary>
	public const int FRIEND_REQUEST_PENDING = 108;

	/// <summary>
	/// User is blocked by sender or we have implicitly block user to user/user, so friend request cannot be sent/received. 
	/// </summary>
	public const int FRIEND_REQUEST_BLOCKED = 109;

	/// <summary>
	/// User is deleted and friend request cannot be sent. 
	/// </summary>
	public const int FRIEND_REQUEST_DELETED = 110;

	/// <summary>
	/// There is no pending outgoing friend invite the player.
	/// </summary>
	public const int NO_PENDING_INVITE = 111;

	/// <summary>
	/// Maze rating data does not pass validation, invalid value, modification status, user level rating count is over limit. 
	/// </summary>
	public const int MAZE_RATING_INVALID = 112;

	/// <summary>
	/// User home maze cannot be deleted but still in progress.
	/// </summary>
	public const int MAZE_HOME_CANNOT_PUBLISH = 113;

	/// <summary>
	/// User home maze cannot be deleted but still in progress.
	/// </summary>
	public const int MAZE_HOME_CANNOT_DELETE = 114;

	/// <summary>
	/// User cannot edit published maze
	/// </summary>
	public const int MAZE_PUBLISHED = 115;

	/// <summary>
	/// Unable to find the notification with the given username and/or notification Id.
	/// </summary>
	public const int NOTIFICATION_INVALID = 116;

	/// <summary>
	/// Notification has been read previously and attempting to mark as read again.
	/// </summary>
	public const int NOTIFICATION_READ = 117;

	/// <summary>
	/// Name is required.
	/// </summary>
	public const int NAME_REQUIRED = 118;

	/// <summary>
	/// Name is invalid (i.e. inapproriate language)
	/// </summary>
	public const int NAME_INVALID = 119;

	/// <summary>
	/// Invalid notification category.
	/// </summary>
	public const int NOTIFICATION_CATEGORY_INVALID = 120;

	/// <summary>
	/// Invalid notification option
	/// </summary>
	public const int NOTIFICATION_OPTION_INVALID = 121;

	/// <summary>
	/// Player is not allowed to login until SMS cooldown has passed (#legacy).
	/// </summary>
	public const int LOGIN_NOT_ALLOWED = 122;

	/// <summary>
	/// Maze is not yet published.
	/// </summary>
	public const int MAZE_NOT_PUBLISHED = 123;

	/// <summary>
	/// Maze publish is expired.
	/// </summary>
	public const int MAZE_PUBLISH_EXPIRED = 124;

	/// <summary>
	/// Invalid manage friend action. For example, if block a friend who is not friend yet, the code is returned. 
	/// </summary>
	public const int INVALID_MANAGE_FRIEND_ACTION = 125;

	/// <summary>
	/// Invalid friend specified in the request. For example remove a friend who is not friend.
	/// </summary>
	public const int INVALID_FRIEND = 126;

	/// <summary>
	/// The input playerItemID is invalid that is the particular item does not belong to current player.
	/// </summary>
	public const int ITEM_INVALID = 127;

	/// <summary>
	/// The input category is invalid. Probably because the category does not exist or is nt active.
	/// </summary>
	public const int ITEM_CATEGORY_INVALID = 128;

	/// <summary>
	/// The input collectionOID is invalid that is the particular collection doest not belong to current player.
	/// </summary>
	public const int COLLECTION_INVALID = 129;

	/// <summary>
	/// The inventoryOID is invalid.
	/// </summary>
	public const int INVENTORY_INVALID = 130;

	/// <summary>
	/// The input collectionItem is invalid that is the particular colleciton item does not belong to current player.
	/// </summary>
	public const int PLAYER_COLLECTION_ITEM_INVALID = 131;

	/// <summary>
	/// The input ordinal specified is invalid. Generally this means that the query using the ordinal returned no rows.
	/// </summary>
	public const int ORDINAL_INVALID = 132;

	/// <summary>
	/// The friend asked to be unblocked is not found as a player.
	/// </summary>
	public const int FRIEND_PLAYER_INVALID = 133;

	/// <summary>
	/// The player has received a friend request from another player. They can accept or not.
	/// </summary>
	public const int FRIEND_REQUEST_RECEIVED = 134;

	/// <summary>
	/// There is no pending incoming friend invite the player.
	/// </summary>
	public const int NO_RECEIVED_INVITE = 135;

	/// <summary>
	/// This code is returned when any operation on two-use chat happens while someone else is online. The other player is involved in the game.
	/// </summary>
	public const int PLAYER_BUSY = 136;

	/// <summary>
	/// Thrown in the Add Chat Group Member service to indicate add request failed. 
	/// 
	/// Causes:
	/// PrivateChatGroup not in either CREATING or A_CTIVE state.
	/// </summary>
	public const int FAILED_ADD_CHAT_PRIVATE_GROUP_MEMBER = 137;

	/// <summary>
	/// Player Chat Group Limit Exceeded.
	/// </summary>
	public const int PRIVATE_CHAT_GROUP_FULL = 138;

	/// <summary>
	/// The player Chat Group is not configured correctly.
	/// </summary>
	public const int PLAYER_CHAT_GROUP_MEMBER_INVALID = 139;

	/// <summary>
	/// The player Chat Group based on the groupID is already disbanded,
	/// </summary>
	public const int PRIVATE_CHAT_GROUP_DISBANDED = 140;

	/// <summary>
	/// The player Chat Group does not exist or is not configured correctly.
	/// </summary>
	public const int PLAYER_CHAT_GROUP_INVALID = 141;

	/// <summary>
	/// Daily Charity Store quest is already completed for today.
	/// </summary>
	public const int ALREADY_COMPLETED_DAILY_ACTIVITY = 142;

	/// <summary>
	/// Quest ID is invalid.
	/// </summary>
	public const int QUEST_INVALID = 143;

	/// <summary>
	/// Player Quest ID is invalid.
	/// </summary>
	public const int PLAYER_QUEST_INVALID = 144;

	/// <summary>
	/// Inventory was not added correctly for a particular player quest ID.
	/// </summary>
	public const int QUEST_INVENTORY_INVALID = 145;

	/// <summary>
	/// Invalid restoration site slot.
	/// </summary>
	public const int SLOT_INVALID = 146;

	/// <summary>
	/// Game ID is invalid.
	/// </summary>
	public const int GAME_INVALID = 147;

	/// <summary>
	/// Quest State does not contained game size.
	/// </summary>
	public const int QUEST_STATE_INVALID = 148;

	/// <summary>
	/// Player Avatar ID is invalid.
	/// </summary>
	public const int PLAYER_AVATAR_INVALID = 149;

	/// <summary>
	/// Neighborhood ZoneID is invalid.
	/// </summary>
	public const int ZONE_INVALID = 150;

	/// <summary>
	/// Game is not in ACTIVE status.
	/// </summary>
	public const int GAME_INACTIVE = 151;

	/// <summary>
	/// The weekly award for this week does not belong to the current player.
	/// </summary>
	public const int PLAYER_WEEKLY_AWARD_ID_INVALID = 152;

	/// <summary>
	/// Player gift ID is invalid.
	/// </summary>
	public const int PLAYER_GIFT_INVALID = 153;

	/// <summary>
	/// For the period specified in the admin portal, a gift may only be sent once.
	/// </summary>
	public const int GIFT_ALREADY_SENT = 154;

	/// <summary>
	/// Gift has already been opened.
	/// </summary>
	public const int GIFT_ALREADY_OPENED = 155;

	/// <summary>
	/// The player gift has already been received.
	/// </summary>
	public const int GIFT_ALREADY_RECEIVED = 156;

	/// <summary>
	/// Player already made a select sale-gift for this period.
	/// </summary>
	public const int GIFT_NOT_GIFTED = 157;

	/// <summary>
	/// This gift was already rejected by the gift provider.
	/// </summary>
	public const int GIFT_ALREADY_REJECTED = 158;

	/// <summary>
	/// Gift has not been sent.
	/// </summary>
	public const int GIFT_HAS_NOT_BEEN_SENT = 159;

	/// <summary>
	/// Player has already sent his/her friends a sale gift for this period.
	/// </summary>
	public const int ALREADY_SEND_GIFT_FOR_TODAY = 160;

	/// <summary>
	/// Look error when the yardRotation is not valid for a yard.
	/// </summary>
	public const int YARD_ROTATION_INVALID = 161;

	/// <summary>
	/// Look error when the yardPosition is not valid for a yard.
	/// </summary>
	public const int YARD_POSITION_INVALID = 162;

	/// <summary>
	/// Some or all of the items purchased are invalid (see ItemInvalidResponse).
	/// </summary>
	public const int INVALID_PURCHASES = 163;

	/// <summary>
	/// The user doesn't have enough buxx to make all the purchases.
	/// </summary>
	public const int INSUFFICIENT_FUNDS = 164;

	/// <summary>
	/// System cannot find a shard with enough capacity (see eventName, or propertyName, or instanceId).
	/// </summary>
	public const int NO_AVAILABLE_SHARD = 165;

	/// <summary>
	/// Item is not configurd as craftable (see itemName).
	/// </summary>
	public const int INVALID_CRAFTABLE_ITEM = 166;

	/// <summary>
	/// No craftable items available for the ratio.
	/// </summary>
	public const int NO_AVAILABLE_ITEMS_FOR_CRAFT = 167;

	/// <summary>
	/// Item is configured not as consumable and cannot be placed in category (see itemName).
	/// </summary>
	public const int ITEM_NOT_CONSUMABLE = 168;

	/// <summary>
	/// Notification is already read.
	/// </summary>
	public const int NOTIFICATION_ALREADY_READ = 169;

	/// <summary>
	/// Player language or locale could not be updated.
	/// </summary>
	public const int FAILED_UPDATE_LANG_LOCALE_ID = 170;

	/// <summary>
	/// Username is not available.
	/// </summary>
	public const int USERNAME_NOT_AVAILABLE = 171;

	/// <summary>
	/// Offensive content.
	/// </summary>
	public const int BAD_STRING = 172;

	/// <summary>
	/// Has maximum number of outfits.
	/// </summary>
	public const int ALREADY_MAX_OUTFITS = 173;

	/// <summary>
	/// The item is worn by this customer and cannot be removed from the wardrobe.
	/// </summary>
	public const int OUTFIT_ITEM_WORE_BY_AVATAR = 174;

	/// <summary>
	/// Player is already blocked by the user.
	/// </summary>
	public const int FRIEND_ALREADY_BLOCKED = 175;

	/// <summary>
	/// Player is already deleted by the user.
	/// </summary>
	public const int FRIEND_ALREADY_DELETED = 176;

	/// <summary>
	/// Player is already unblocked by the user.
	/// </summary>
	public const int FRIEND_ALREADY_UNBLOCKED = 177;

	/// <summary>
	/// Username is not valid. Usernames can be between 4-25 characters long, alphanumeric only, and have no spaces.
	/// </summary>
	public const int USERNAME_INVALID = 178;

	/// <summary>
	/// Player id is invalid.
	/// </summary>
	public const int PLAYER_INVALID = 179;

	/// <summary>
	/// Avatar is attempting to start a quest without satisfying all start conditions.
	/// </summary>
	public const int NO_START_QUEST = 180;

	/// <summary>
	/// Dynamic surprise box Id is invalid for this player.
	/// </summary>
	public const int DYNAMIC_SURPRISE_INVALID = 181;

	/// <summary>
	/// The player Chat Group for a quest max is at its limit for the quest size and playerID.
	/// </summary>
	public const int CHAT_GROUP_MAX_START = 182;

	/// <summary>
	/// Invalid operation requested from player locked by failed CRIMP authentication.
	/// </summary>
	public const int LOCKED = 183;

	/// <summary>
	/// Player's experience level is invalid
	///
	/// This could happen when player's XP drops below the min threshold after they enter the Choice screen, probably because of grace distance calculation.
	/// </summary>
	public const int PLAYER_EXPERIENCE_LEVEL_INVALID = 184;

	/// <summary>
	/// Player's maze pieces are invalid
	/// </summary>
	public const int PLAYER_MAZE_PIECES_INVALID = 185;

	/// <summary>
	/// Item is unavailable in current tile.
	/// </summary>
	public const int ITEM_UNAVAILABLE = 186;

	/// <summary>
	/// Quest is not purchasable (see questName).
	/// </summary>
	public const int QUEST_NOT_PURCHASABLE = 187;

	/// <summary>
	/// Insufficient points for the avatar to unlock.
	/// </summary>
	public const int INSUFFICIENT_POINTS_STATS_TYPE = 188;

	/// <summary>
	/// Bracelet crafting failed and was rolled back.
	/// </summary>
	public const int BRACELET_CRAFTING_TRANSACTION_FAILED = 189;

	/// <summary>
	/// 191 and 192 have no description. Their meaning comes only from the names.
	/// </summary>
	public const int NOT_SINGLE_QUEST = 191;

	public const int QUEST_NOT_IN_CMS = 192;

	/// <summary>
	/// The avatar doesn't meet the difficulty criteria for attempting bracelet crafting.
	/// </summary>
	public const int BRACELET_CRAFTING_DIFFICULTY_LEVEL_CRITERIA_FAILED = 193;

	/// <summary>
	/// Npc points adjustment is restricted by server properties on how much.
	/// </summary>
	public const int NPC_POINTS_ADJUSTMENT_LIMIT = 197;

	/// <summary>
	/// XP adjustment is restricted by experience levels.
	/// </summary>
	public const int XP_ADJUSTMENT_BY_LEVEL_LIMIT = 198;

	/// <summary>
	/// Stat growth exceeds maximum possible value from stat type growth rate.
	/// </summary>
	public const int OVER_LIMIT = 199;

	/// <summary>
	/// Client's quest existence needs to be synchronized with server.
	/// </summary>
	public const int SYNC = 190;

	/// <summary>
	/// Client trying to make particular NPC interaction; NPC is either not present in current Neighborhood or has been removed from server-side inventory.
	/// </summary>
	public const int INVALID_NPC = 200;

	/// <summary>
	/// Client trying to make particular NPC interaction; NPC is not present in current zone.
	/// </summary>
	public const int NOT_IN_ZONE = 201;

	/// <summary>
	/// Server has rejected XP adjustment due to bogus quest challenge location.
	/// </summary>
	public const int INVALID_LOC = 202;

	/// <summary>
	/// Client-supplied experience rule ID does not match server-side corresponding rule.
	/// </summary>
	public const int INVALID_RULE_ID = 203;

	/// <summary>
	/// Surprise box opening failed because server could not find the ruled avatar item by client-supplied ID.
	/// </summary>
	public const int INVALID_RULED_OBJECT_ID = 204;

	/// <summary>
	/// Surprise box opening failed because award ID does not exist in data source or belong to supplied surprise box.
	/// </summary>
	public const int INVALID_AWARD_ID = 205;

	/// <summary>
	/// XP adjustment failed because player energy level was not valid. In this case, server trusted the energy value and used it as is.
	/// </summary>
	public const int INVALID_ENERGY_LEVEL = 206;

	/// <summary>
	/// Player inventory sync failed because the artifact is not available for player by property or player activity status.
	/// </summary>
	public const int MISSING_CONFIG = 207;

	/// <summary>
	/// Player inventory redemption failed because either artifact is already used or redeemeed by cutsomer/other player.
	/// </summary>
	public const int CALLAREL_ALREADY_USED = 208;

	/// <summary>
	/// Retail gateway to get artifact from CALLAREL is failing due to credential or other unexpected CALLAREL errors.
	/// </summary>
	public const int CALLAREL_ERROR = 209;

	/// <summary>
	/// Checkout validation failed as the SKU id is not available in the skuTable.
	/// </summary>
	public const int INVALID_SKU = 210;

	/// <summary>
	/// 215 to 218 are undocumented key-confirmation codes. Values 211 to 214 are not defined here.
	/// </summary>
	public const int INVALID_KEY = 215;

	public const int KEY_ALREADY_CONFIRMED = 216;

	public const int KEY_EXPIRED = 217;

	public const int KEY_CONFIRM_FAILED = 218;

	/// <summary>
	/// The account is locked for a period of time in case of a security risk.
	/// </summary>
	public const int CS_TOOL_LOCKED_ACCOUNT = 219;

	/// <summary>
	/// The account is locked in a period of time for a security risk.
	/// </summary>
	public const int CRISP_LOCKED_ACCOUNT = 220;

	/// <summary>
	/// The account is locked in a period of time for a security risk.
	/// </summary>
	public const int CRISP_LOCKED_SEND_MESSAGE = 221;

	/// <summary>
	/// 222 to 228 have no descriptions. Handle them by name only.
	/// </summary>
	public const int CRISP_UNAVAILABLE = 222;

	public const int CALLAREL_CONFIG = 223;

	public const int CALLAREL_MISSING_ACTION = 224;

	public const int CALLAREL_BLOCKED = 225;

	public const int QUESTS_LOCKED = 226;

	public const int QUEST_ALREADY_COMPLETED = 227;

	public const int PARENT_BLOCKED_CHAT = 228;

	/// <summary>
	/// An error occurred while accessing assets from CDN.
	/// </summary>
	public const int FAILURE_FETCHING_ASSETS = 240;

	/// <summary>
	/// A event identifier passed is invalid.
	/// </summary>
	public const int EVENT_INVALID = 241;

	/// <summary>
	/// PlayerEvent identifier passed is invalid.
	/// </summary>
	public const int PLAYER_EVENT_INVALID = 242;

	/// <summary>
	/// Page is invalid (generally a type, page not found or does not belong to supplied yard).
	/// </summary>
	public const int INVALID_PAGE = 243;

	/// <summary>
	/// Inventory is unavailable due to another player using it.
	/// </summary>
	public const int INVENTORY_USED = 244;

	/// <summary>
	/// Inventory cannot be stored in warehouse, it is not storable.
	/// </summary>
	public const int INVENTORY_NOT_STORABLE = 245;

	/// <summary>
	/// Player warehouse is full or inventory qty exceeds warehouse capacity.
	/// </summary>
	public const int EXCEED_STORE_CAPACITY = 246;

	/// <summary>
	/// Player is already invited to village.
	/// </summary>
	public const int ALREADY_INVITED_TO_VILLAGE = 247;

	/// <summary>
	/// Player receiving the village invite rejection didn't receive the invite.
	/// </summary>
	public const int NOT_RECEIVED_VILLAGE_INVITE = 248;

	/// <summary>
	/// 249 is undocumented.
	/// </summary>
	public const int OCCUPIED = 249;

	/// <summary>
	/// Player is in blocked zone, cannot use chat feature.
	/// </summary>
	public const int BLOCKED_CHAT = 250;

	/// <summary>
	/// Vote cannot be cast because it is not within the defined period for voting.
	/// </summary>
	public const int VOTE_PERIOD_CONSTRAINT = 251;

	/// <summary>
	/// Player or user tried to clear the like with no previous like registered. This error indicates a mismatch between the front-end and back-end status.
	/// </summary>
	public const int UNLIKE_WITH_NO_LIKE = 252;

	/// <summary>
	/// 253 to 262 are undocumented codes.
	/// </summary>
	public const int INVENTORY_ON_DECORATION = 253;

	public const int NOT_ENOUGH_FUNDS_ADD_INVENTORY = 254;

	public const int NOT_ENOUGH_FUNDS_ADD_EXTRA_INVENTORY = 255;

	public const int NOT_ENOUGH_FUNDS_EDIT_INVENTORY = 256;

	public const int INVALID_USER_STORE = 257;

	public const int CATEGORY_OR_THEME_UNDEFINED = 258;

	public const int INVENTORY_NOT_PLACEABLE = 259;

	public const int CALLAREL_EXPIRED = 260;

	public const int EMAIL_NOT_AVAILABLE = 261;

	public const int INVALID_PLAYER_CONTAINER = 262;

	/// <summary>
	/// The system is not open for that operation at this time.
	/// </summary>
	public const int SYSTEM_LOCKED = 263;

	/// <summary>
	/// Request failed because the player item to grow is incorrect.
	/// </summary>
	public const int PLAYER_ITEM_NOT_GROWABLE = 264;

	/// <summary>
	/// Request failed because the player item to grow has already been planted.
	/// </summary>
	public const int PLAYER_ITEM_ALREADY_PLANTED = 265;

	/// <summary>
	/// CRISP system is not available or system error
	/// </summary>
	public const int CRISP_NOT_RESPONDING = 266;

	/// <summary>
	/// Village item cannot be placed.
	/// </summary>
	public const int VILLAGE_ITEM_NOT_PLACEABLE = 267;

	/// <summary>
	/// Messaging to an invalid playerID.
	/// </summary>
	public const int MESSAGING_TO_PLAYER_INVALID = 267;

	/// <summary>
	/// Invalid/Unknown messageID in player message.
	/// </summary>
	public const int MESSAGING_MSG_ID_INVALID = 268;

	/// <summary>
	/// 269 and 270 are the sent and received friend-request limit codes, with no further
	/// description.
	/// </summary>
	public const int FRIEND_REQUEST_SENT_LIMIT = 269;

	public const int FRIEND_REQUEST_RECEIVED_LIMIT = 270;

	/// <summary>
	/// The avatar item that the avatar is trying to attach is already attached to the avatar.
	/// </summary>
	public const int ALREADY_ATTACHED = 271;

	/// <summary>
	/// If the item that the avatar is trying to detach is not currently attached to the avatar, this error is triggered.
	/// </summary>
	public const int NOT_ATTACHED = 272;

	/// <summary>
	/// Invalid parameters.
	/// </summary>
	public const int INVALID_PARAMATERS = 273;

	/// <summary>
	/// Player cannot kick himself out.
	/// </summary>
	public const int CANNOT_KICKOUT_ONESELF = 274;

	/// <summary>
	/// Not enough locked templates left for editing.
	/// </summary>
	public const int NO_AVAILABLE_LOCKED_TEMPLATES = 275;

	/// <summary>
	/// Not enough unlockde templates left for editing.
	/// </summary>
	public const int NO_AVAILABLE_UNLOCKED_TEMPLATES = 276;

	/// <summary>
	/// 277 to 295 are undocumented. 289 is not defined here.
	/// </summary>
	public const int PLAYER_ITEM_NOT_HARVESTABLE = 277;

	public const int PLAYER_ITEM_HAS_BEEN_HARVESTED = 278;

	public const int INVALID_GIFT_BOX_ID = 279;

	public const int NO_VILLAGE_PLAYERS = 280;

	public const int CANNOT_VILLAGE_INVITE_ONESELF = 281;

	public const int PLAYER_QUEST_NOT_SHARED = 282;

	public const int QUEST_PLAYERS_OVER_UPPER_LIMIT = 283;

	public const int QUEST_PLAYERS_UNDER_LOWER_LIMIT = 284;

	public const int PLAYER_QUEST_NOT_STARTED = 285;

	public const int NAME_TAKEN = 286;

	public const int ITEM_INTERACTION_STATE_INVALID = 287;

	public const int PLAYER_ITEM_INELIGIBLE_FOR_SENDING = 288;

	public const int FRIEND_REQUEST_EXPIRED = 290;

	public const int MY_MAX_FRIEND = 291;

	public const int MY_FRIEND_MAX_FRIEND = 292;

	public const int INVALID_PARENT = 293;

	public const int INVALID_INPUT = 294;

	public const int CLEAR_ITEMS_BEFORE_SELLING = 295;

	/// <summary>
	/// The given website name is invalid.
	/// </summary>
	public const int INVALID_SITE_NAME = 296;

	/// <summary>
	/// The given token is invalid. This prevents medling with request to peek other's lead link. 
	/// </summary>
	public const int INVALID_TOKEN = 297;

	/// <summary>
	/// 298 and 299 are undocumented.
	/// </summary>
	public const int FRIEND_ID_NOT_FILLED_IN_SEND_BRACELET_REQUEST = 298;

	public const int INVALID_SIZE = 299;

	/// <summary>
	/// The outfit/skin pair is already unlocked for this avatar.
	/// </summary>
	public const int ALREADY_UNLOCKED = 300;

	/// <summary>
	/// Partially complete account information has prevented meaningful functionality.
	/// </summary>
	public const int PARTIAL_ACCOUNT = 301;
}

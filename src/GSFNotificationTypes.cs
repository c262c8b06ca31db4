/// <summary>
/// Integer constants for kinds of notification, numbered 1 through 58, with each value used once
/// and no gaps. They are plain ints rather than an enum, so there is no type check and any int can
/// stand where one is expected.
/// </summary>
public class GSFNotificationTypes
{
	/// <summary>
	/// Numbering starts at 1, so 0 matches none of these constants and can be told apart from every
	/// named kind.
	/// </summary>
	public const int FRIEND_REQUEST_PENDING = 1;
	public const int FRIEND_REQUEST_ACCEPTED = 2;
	public const int FRIEND_REQUEST_DECLINED = 3;
	public const int REFRESH_NOTIFICATION_LIST = 4;
	public const int FRIEND_DELETED = 5;
	public const int JOIN_CHAT_GROUP = 6;
	public const int PLAYER_LEFT_CHAT_GROUP = 7;
	public const int NEW_PLAYER_JOINED = 8;
	public const int PLAYER_DECLINE_REQUEST = 9;
	public const int PLAYER_REJOINED = 10;
	public const int SEND_GIFT = 11;
	public const int ACCEPT_GIFT = 12;
	public const int DECLINE_GIFT = 13;
	public const int AWARD_OFFERRED = 14;
	/// <summary>
	/// Quest kinds are spread out: 15 to 21 here, then 50 and 52 further down, so a range test over
	/// one block would miss some.
	/// </summary>
	public const int QUEST_FAILED = 15;
	public const int QUEST_ITEM_COLLECTED = 16;
	public const int SEND_QUEST_INVITE = 17;
	public const int ACCEPT_QUEST_INVITE = 18;
	public const int DECLINE_QUEST_INVITE = 19;
	public const int QUEST_STARTED = 20;
	public const int QUEST_COMPLETED = 21;
	public const int STATUS_CHANGED = 22;
	public const int HOME_INVITE = 23;
	public const int FORCED_LOGOUT = 24;
	public const int REQUEST_EVENT = 25;
	public const int ACCEPT_EVENT = 26;
	public const int REJECT_EVENT = 27;
	public const int SEND_VILLAGE_INVITE = 28;
	public const int SYSTEM_SHUTDOWN = 29;
	public const int NEW_AVATAR_REGISTERED = 30;
	public const int SEND_GAME = 31;
	public const int VILLAGE_KICK_OUT = 32;
	public const int MAX_PLAYER_LEVEL = 33;
	public const int MAX_NPC_LEVEL = 34;
	public const int DYNAMIC_SURPRISE_AWARDED = 35;
	public const int GIFT_PLAYER_IMMEDIATE = 36;
	public const int GIFT_OTHER_IMMEDIATE = 37;
	public const int ACCEPT_VILLAGE_INVITE = 38;
	public const int REJECT_VILLAGE_INVITE = 39;
	public const int ACCEPT_HOME_INVITE = 40;
	public const int REJECT_HOME_INVITE = 41;
	public const int EXPIRED_GIFT = 42;
	/// <summary>
	/// Its counterpart MIN_PLAYERS_TO_START_NOT_REACHED is 51, not 44, so paired kinds are not
	/// always adjacent.
	/// </summary>
	public const int MIN_PLAYERS_TO_START_REACHED = 43;
	public const int NPC_ACCEPTED_REQUEST = 44;
	public const int MEMBERSHIP_SUBSCRIPTION_AWARDED = 45;
	public const int CRISP_MESSAGE = 46;
	public const int EVENT_IN_PROGRESS = 47;
	public const int EVENT_ENDED = 48;
	public const int SEND_MESSAGE = 49;
	public const int PLAYER_LEFT_QUEST = 50;
	public const int MIN_PLAYERS_TO_START_NOT_REACHED = 51;
	public const int PLAYER_CONFIRMED_QUEST = 52;
	public const int OBJECT_UNPLACED = 53;
	public const int MIN_PLAYERS_TO_PLAY_NOT_REACHED = 54;
	public const int INVENTORY_ITEM_REMOVED = 55;
	public const int TRANSACTION_ACCEPTED = 56;
	public const int TRANSACTION_COMPLETED = 57;
	/// <summary>
	/// 58 is the highest value; a new constant given 59 keeps every value unique.
	/// </summary>
	public const int ANNOUCEMENT = 58;
}

/// <summary>
/// Declares forty-one integer constants numbered 501 through 541, with no gaps or repeats. By name,
/// they are grouped around locations, buildings, NPC agents, a data cache, user store items,
/// village roles and invitations, quests and player homes. Because they are const, C# copies their
/// values into every assembly that references them at compile time, so renumbering one means
/// rebuilding those callers. A new code placed at 542 keeps the range contiguous.
/// </summary>
public class GSFLocationAC : GSFAC 
{
	public const int LOC_UNKNOWN = 501;
	public const int BUILDING_UNKNOWN = 502;
	public const int LOC_CLOSING = 503;
	public const int SYNC_NOTIFY_FAIL = 504;
	public const int NPC_ALREADY_ACTIVE = 505;
	public const int NPC_NOT_ACTIVE = 506;
	public const int NPC_SCRIPT_COMPLETE = 507;
	public const int NPC_SCRIPT_GEN = 508;
	public const int NPC_IS_NOT_FOUND = 509;
	public const int NPC_AGENT_PAUSED = 510;
	public const int NPC_AGENT_RESUMED = 511;
	public const int DCACHE_PUT_FAIL = 512;
	public const int DCACHE_GET_FAIL = 513;
	public const int DCACHE_REMOVE_FAIL = 514;
	public const int ADD_USER_STORE_ITEM = 515;
	public const int UPDATE_USER_STORE_ITEM = 516;
	public const int REMOVE_USER_STORE_ITEM = 517;
	public const int PURCHASE_USER_STORE_ITEM = 518;
	public const int US_INVALID_ITEM = 519;
	public const int US_PRICE_MISMATCH = 520;
	public const int OCCUPIED = 521;
	public const int ROLE_CATEOGRY_VIOLATION = 522;
	public const int NOT_OWNER = 523;
	public const int NO_ROLE_ASSIGNED = 524;
	public const int VILLAGE_ROLE_EMPTY = 525;
	public const int VILLAGE_NOT_PRIVATE = 526;
	public const int KICKED_NOT_IN_VILLAGE = 527;
	public const int UPDATE_VILLAGE_ROLE_FAILED = 528;
	public const int VILLAGE_ROLE_PLAYER_NOT_FOUND = 529;
	public const int NO_MAYOR_ASSIGNED = 530;
	public const int ITEM_NOT_IN_VILLAGE = 531;
	public const int NOT_INVITED_TO_VILLAGE = 532;
	public const int SENDER_NOT_IN_VILLAGE = 533;
	public const int PUBLIC_CLOSED_VILLAGE = 534;
	public const int QUEST_NOT_ACTIVE = 535;
	public const int PLAYER_NOT_QUEST_PARTICIPANT = 536;
	public const int PLAYER_HOME_LOCKED = 537;
	public const int HOME_INVITE_EXPIRED = 538;
	public const int NOT_INVITED_TO_HOME = 539;
	public const int QUEST_PLAYER_CAPACITY_LIMIT_REACHED = 540;
	public const int QUEST_MIN_TO_START_NOT_REACHED = 541;
}

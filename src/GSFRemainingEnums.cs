/*
 * Holds protocol and game enums, flag and result code constants, and small data structs shared by
 * the client and server message code.
 */
using UnityEngine;

public enum Endianness {
	LittleEndian,
	BigEndian
}

public enum FadeDirection { 
	FadeIn, 
	FadeOut 
}

public enum GSFFriendStatus {
	OK,
	BLOCKED,
	INVITE_PENDING,
	DELETED,
	INVITE_RECEIVED,
	ONE_TIME_INVITE,
	EXPIRED
}

public enum GSFGetPlayerQuestAction {
	ALL,
	AVAILABLE,
	ACCEPTED,
	STARTED,
	REJECTED,
	COMPLETED,
	CLOSED,
	FAILED
}

public enum GSFGiftStatus {
	NOT_USED,
	EARNED,
	SENT,
	OPENED,
	REJECTED,
	RECEIVED
}

/// <summary>
/// Each flag is a distinct power of two, so flags combine with bitwise OR. For example, Response |
/// Notify is 3, and (flags &amp; Received) != 0 tests one flag without disturbing the others.
/// </summary>
public static class GSFHeaderFlags {
	public const int Response 		= 1;
	public const int Notify 		= 2;
	public const int TraceLog 		= 4;
	public const int Received 		= 8;
	public const int Discardable 	= 16;
}

public enum GSFManageCollectionItemProcessMethod {
	ADD_SINGLE_ITEM,
	DROP_SINGLE_ITEM,
	RESET
}

public enum GSFManageFriendAction {
	BLOCK,
	UNBLOCK
}

public enum GSFManageGiftRequestAction {
	SEND_GIFT,
	REMOVE_GIFT,
	ACCEPT_GIFT,
	DECLINE_GIFT
}

public enum GSFManagePlayerEventAction {
	ACCEPT,
	REJECT
}

public enum GSFManageQuestInviteAction {
	SEND_INVITE,
	REMOVE_INVITE,
	ACCEPT_INVITE,
	DECLINE_INVITE,
	JOIN_QUEST
}

public enum GSFPlaceItemAction {
	ATTACH_ONLY,
	MAZE,
	YARD,
	DETACH,
	DETACHMAZE
}

public enum GSFPlayerGiftAction {
	ALL,
	GIFTED,
	UNGIFTED,
	REJECTED,
	OPENED,
	UNOPENED
}

public enum GSFPlayerQuestInviteAction {
	ALL,
	OUTSTANDING,
	REJECTED,
	ACCEPTED
}

/// <summary>
/// OK is 0 and INCOMPLETE is -1. The error codes are grouped by tens, for example DB codes at 20 to
/// 22 and COMM codes at 40 to 59, so a range test can classify a code.
/// </summary>
public static class GSFResultCode {
	public const int INCOMPLETE 		=		-1;
	public const int OK					=		0;
	public const int APP				=		5;
	public const int APP_DB			=		6;
	public const int ERR				=		10;
	public const int QUEUE				=		11;
	public const int DB				=		20;
	public const int DB_QUEUE			=		21;
	public const int DB_NO_RETRY		=		22;
	public const int NO_MEM			=		30;
	public const int COMM 				=		40;  
	public const int CONN_FAILED		=		41;
	public const int DISCONNECT		=		42;
	public const int SHUTDOWN			=		43;
	public const int IO				=		44;
	public const int TIMEOUT			=		45;
	public const int BUSY				=		46;
	public const int COMM_INIT			=		47;
	public const int CANCEL			=		48;
	public const int WOULD_BLOCK		=		49;
	public const int PROTOCOL_VER		=		50;		   
	public const int SERIALIZE			=		51;   
	public const int PENDING_IO		=		52;   
	public const int ASYNC				=		53;   
	public const int CONN				=		54;
	public const int CHNL_CLOSED		=		55;  
	public const int CONN_EXHST		=		56;  
	public const int NO_DEST			=		57;   
	public const int CHRONO			=		58;
	public const int NOT_READY			=		59;
}

/// <summary>
/// IN_PROGRESS is 0 and is the default for an unset status.
/// </summary>
public enum GSFSessionStatus {
	IN_PROGRESS,
	LOGGED_OUT,
	TIMED_OUT,
	FORCED_LOGOUT,
	LOGOUT_IN_PROGRESS,
	INCORRECT_PASSWORD,
	INVALID_LOGIN,
	SYSTEM_ERROR,
	USER_NOT_ACTIVE,
	USER_UNAPPROVED,
	ACCOUNT_EXPIRED,
	USER_EXISTS
}

public enum MountPointType {
	Null,
	BONChead,
	BONCchest,
	BONRhand,
	playerAnimation
}

public enum MultiplayerGameState
{
	Waiting,
	Started,
	Ended,
	Aborted
}

/// <summary>
/// Nixed is 0, so default(ParticipantState) is Nixed rather than None.
/// </summary>
public enum ParticipantState {
	Nixed,
	None,
	Petrified,
	AWAITING_CHOICE
}

/// <summary>
/// As a struct, an unset QuestAward holds amount 0 and a null awardUrl.
/// </summary>
public struct QuestAward {
	public int amount;
	public string awardUrl;
}

public enum QuestType {
	Basic,
	Mobquest,
	Multiplayer,
	WorldEvent
}

public enum QuestTypes {
	STRAIGHT_COLLECTION, //simple quest, collect items and return them
	INDIRECT_COLLECTION, //interact with objects to collect items based on that interaction
	MULTIPLE_COLLECTION, //collect n quantity of item at a time a set amount of times
	DELIVERY, //delivery an item
	MINIGAME, //microgame
	FOLLOW, //follow a created drone to a specific location
	CINEMATIC //play in-game animation/cinematic
}

/// <summary>
/// Being a struct, a copy read out of a collection is separate from the stored entry. Changes to
/// refCount or doNotUnload must be written back to take effect.
/// </summary>
public struct ResourceEntry {
	public AssetBundle assetBundle;
	public WWW www;
	public GSFOID groupID;
	public object resource;
	public bool doNotUnload;
	public int refCount;
}

public enum RobotEventType {
	MechaIdle,
	MechaWalk,
	MechaElectrify,
	MechaHit,
	MechaShoot,
	MechaNixDamage,
	MechanixIntroCutscene,
	MechanixWinCutscene,
	MechanixLoseCutscene
}

public enum RockMonsterEvent {
	CelineIdle,
	CelineStare,
	CelineScream,
	CelineHit
}

/// <summary>
/// The only values are 18, 19, 20 and -1. default(ServiceClass) is 0, which matches no named
/// member.
/// </summary>
public enum ServiceClass {
	UserServer = 18,
	SyncServer = 19,
	Location   = 20,
	Client     = -1
}

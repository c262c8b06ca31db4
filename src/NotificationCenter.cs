using UnityEngine;

/// <summary>
/// Callback overloads with one, two and three arguments share the name and differ only by
/// type-parameter count.
/// </summary>
public delegate void Callback<T>(T arg1); 

public delegate void Callback<T,U>(T arg1, U arg2); 

public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3); 

/// <summary>
/// Same members and values as MessengerMode, but it is a separate type. The two convert only
/// through an explicit cast.
/// </summary>
public enum NotificationMode
{
	/// <summary>
	/// Don't worry about whether there is a listener when a broadcast is attempted
	/// Don't check if the listener list has changed during broadcast operations
	/// </summary>
	DONT_REQUIRE_LISTENER=0,
	
	/// <summary>
	/// Logs if there's ever a broadcast with no listeners
	/// Logs an error if the listener list changes during a broadcast operation
	/// </summary>
	REQUIRE_LISTENER
}


/// <summary>
/// Provides the caller with a list of all current notification IDs.
/// </summary>
public enum NotificationTypes
{
	 /// <summary>
	 /// IDs are explicit and grouped by topic, not by number; e.g. SendGift = 11 comes after
	 /// StatusChanged = 22. There are gaps, and FriendRequestSendOut and AchievementNotification
	 /// sit apart at 10000 and 10001. Give any new member an explicit value that is not already
	 /// used.
	 /// </summary>
	 FriendRequestPending = 1
	,FriendRequestAccepted = 2
	,FriendRequestDeclined = 3
    ,RefreshNotificationList = 4
    ,FriendsDeleted = 5
    
    ,AwardOffered = 14
    
    ,SendQuestInvite = 17
    ,AcceptQuestInvite = 18
    ,DeclineQuestInvite = 19
    
    ,QuestStarted = 20
    ,QuestCompleted = 21	
	
    ,StatusChanged = 22
    
    ,SendGift = 11
    ,AcceptGift = 12
    ,DeclineGift = 13
    ,ExpiredGift = 42
    
    ,SpawnDynamicSurprise = 35
    ,GiftPlayerImmediate = 36
    ,GiftOtherImmediate = 37
    
    ,HomeInvitation  =  23
    ,AcceptHomeInvitation  =  40
    ,RejectHomeInvitation  =  41
    
    ,SystemShutdown = 29
    
    ,MaxPlayerLevel = 33
    ,MaxNpcLevel = 34
    
    ,ForcedLogout = 24
    
    ,MembershipSubscriptionAwarded = 45

	,CrispMessage = 46
	
	,FriendRequestSendOut = 10000
	,AchievementNotification = 10001

	//MULTIPLAYER TAGS
	,QuestItemCollected = 16
	,QuestFailed = 15

	/// <summary>
	/// This is a notification when all of the multiplayer co-ops is currently able to play.  ie. min # of players for co-ops.
	/// </summary>
	,EventInProgress = 47
    ,NewPlayerJoined = 8

    /// <summary>
	/// This is the end time notification from the server.
	/// </summary>
	,EventEnded = 48

    /// <summary>
	/// This is a notification when the minimum amount of players have been reached for the start of a multiplayer event. 
	/// </summary>
	,MinPlayersToStartReached = 43
	,PlayerLeftQuest = 50
	,MinPlayersToStartNotReached = 51
	,PlayerConfirmedQuest = 52

    //QUEST ITEM REMOVAL
    ,InventoryItemRemoved = 55

    //MULTIPLAYER UNPLACED OBJECT (ONLY DETACHED FROM PLAYER MANIPULATION)
    ,ObjectUnplaced = 53
    ,MinPlayersToPlayNotReached = 54
	,TransactionAccepted = 56
	,TransactionCompleted = 57
}

/*
 * Routes each kind of server notification to the game system that handles it. InitListener
 * registers one handler per notification type with InboundNotificationService, and RemoveListener
 * takes the same pairs off again. Most handlers pass the whole Notification to a manager singleton
 * such as QuestManager, FriendManager, GiftingSvcManager or NotificationQueue. Several also
 * re-broadcast it through NotificationService<Notification> under a string event key, so UI code
 * can subscribe by name. A forced logout is split into two steps: the handler sets a flag and
 * shows a warning, and the real logout only runs when the player presses OK.
 */
using UnityEngine;
// these are the different types of messages

public class NotifyManager
{
    /// <summary>
    /// Single shared instance, built when the class is first touched; no handler runs until some
    /// caller invokes InitListener on it.
    /// </summary>
    public static readonly NotifyManager Instance = new NotifyManager();
    
    /// <summary>
    /// Each Register call here has a matching UnRegister, with the same type and method, in
    /// RemoveListener, so a type added or removed in one list must be changed in the other as well.
    /// </summary>
    public void InitListener()
    {
        InboundNotificationService.Instance.Register(NotificationTypes.AwardOffered, AwardOfferedHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.FriendRequestPending, FriendRequestPendingHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.FriendsDeleted, FriendDeleteHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.FriendRequestAccepted, FriendRequestAcceptHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.FriendRequestDeclined, FriendRequestDeclineHandler);

        InboundNotificationService.Instance.Register(NotificationTypes.RefreshNotificationList, RefreshNotificationListHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.HomeInvitation, HomeInvitationHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.AcceptHomeInvitation, AcceptHomeInvitationHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.RejectHomeInvitation, RejectHomeInvitationHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.StatusChanged, StatusChangedHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.SendQuestInvite, QuestInviteHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.AcceptQuestInvite, AcceptQuestInviteHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.DeclineQuestInvite, DeclineQuestInviteHandler);

        InboundNotificationService.Instance.Register(NotificationTypes.QuestStarted, QuestStartedHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.QuestCompleted, QuestCompletedHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.QuestFailed, QuestFailedHandler);

        InboundNotificationService.Instance.Register(NotificationTypes.SendGift, ReceivedGiftHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.AcceptGift, AcceptGitfHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.DeclineGift, DeclinedGiftHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.ExpiredGift, ExpiredGiftHandler);

        InboundNotificationService.Instance.Register(NotificationTypes.SystemShutdown, SystemShutdownHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.MaxPlayerLevel, MaxPlayerLevelHandler);
        InboundNotificationService.Instance.Register(NotificationTypes.SpawnDynamicSurprise, SpawnDynamicSurpriseHandler);

        InboundNotificationService.Instance.Register(NotificationTypes.GiftPlayerImmediate, GiftPlayerImmediate);
        InboundNotificationService.Instance.Register(NotificationTypes.GiftOtherImmediate, GiftOtherImmediate);

        InboundNotificationService.Instance.Register(NotificationTypes.ForcedLogout, ForceLogout);
        InboundNotificationService.Instance.Register(NotificationTypes.CrispMessage, CrispMessage);

        InboundNotificationService.Instance.Register(NotificationTypes.QuestItemCollected, QuestItemCollected);
        InboundNotificationService.Instance.Register(NotificationTypes.NewPlayerJoined, NewPlayerJoined);
        InboundNotificationService.Instance.Register(NotificationTypes.PlayerLeftQuest, PlayerLeftQuest);
        InboundNotificationService.Instance.Register(NotificationTypes.MinPlayersToStartReached, MinPlayersToStartReached);
        InboundNotificationService.Instance.Register(NotificationTypes.MinPlayersToStartNotReached, MinPlayersToStartNotReached);
        InboundNotificationService.Instance.Register(NotificationTypes.MinPlayersToPlayNotReached, MinPlayersToPlayNotReached);
        InboundNotificationService.Instance.Register(NotificationTypes.PlayerConfirmedQuest, PlayerConfirmedQuest);

        InboundNotificationService.Instance.Register(NotificationTypes.ObjectUnplaced, ObjectUnplaced);

        InboundNotificationService.Instance.Register(NotificationTypes.InventoryItemRemoved, InventoryItemRemoved);
        InboundNotificationService.Instance.Register(NotificationTypes.TransactionAccepted, TransactionAccepted);
        InboundNotificationService.Instance.Register(NotificationTypes.TransactionCompleted, TransactionCompleted);

        InboundNotificationService.Instance.Register(NotificationTypes.EventInProgress, EventInProgress);
        InboundNotificationService.Instance.Register(NotificationTypes.EventEnded, EventEnded);
    }

    /// <summary>
    /// Undoes InitListener pair by pair, passing the same handler methods that were registered, so
    /// these handlers stop receiving notifications.
    /// </summary>
    public void RemoveListener()
    {
        InboundNotificationService.Instance.UnRegister(NotificationTypes.AwardOffered, AwardOfferedHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.FriendRequestPending, FriendRequestPendingHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.FriendsDeleted, FriendDeleteHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.FriendRequestAccepted, FriendRequestAcceptHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.FriendRequestDeclined, FriendRequestDeclineHandler);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.RefreshNotificationList, RefreshNotificationListHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.HomeInvitation, HomeInvitationHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.AcceptHomeInvitation, AcceptHomeInvitationHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.RejectHomeInvitation, RejectHomeInvitationHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.StatusChanged, StatusChangedHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.SendQuestInvite, QuestInviteHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.AcceptQuestInvite, AcceptQuestInviteHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.DeclineQuestInvite, DeclineQuestInviteHandler);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.QuestStarted, QuestStartedHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.QuestCompleted, QuestCompletedHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.QuestFailed, QuestFailedHandler);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.SendGift, ReceivedGiftHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.AcceptGift, AcceptGitfHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.DeclineGift, DeclinedGiftHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.ExpiredGift, ExpiredGiftHandler);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.SystemShutdown, SystemShutdownHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.MaxPlayerLevel, MaxPlayerLevelHandler);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.SpawnDynamicSurprise, SpawnDynamicSurpriseHandler);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.GiftPlayerImmediate, GiftPlayerImmediate);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.GiftOtherImmediate, GiftOtherImmediate);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.ForcedLogout, ForceLogout);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.CrispMessage, CrispMessage);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.QuestItemCollected, QuestItemCollected);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.NewPlayerJoined, NewPlayerJoined);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.PlayerLeftQuest, PlayerLeftQuest);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.MinPlayersToStartReached, MinPlayersToStartReached);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.MinPlayersToStartNotReached, MinPlayersToStartNotReached);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.MinPlayersToPlayNotReached, MinPlayersToPlayNotReached);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.PlayerConfirmedQuest, PlayerConfirmedQuest);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.ObjectUnplaced, ObjectUnplaced);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.InventoryItemRemoved, InventoryItemRemoved);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.TransactionAccepted, TransactionAccepted);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.TransactionCompleted, TransactionCompleted);

        InboundNotificationService.Instance.UnRegister(NotificationTypes.EventInProgress, EventInProgress);
        InboundNotificationService.Instance.UnRegister(NotificationTypes.EventEnded, EventEnded);
    }
    
    /// <summary>
    /// Passes the whole message to QuestManager, which reads the quest from sendingObjectId; no
    /// named event is broadcast for this type.
    /// </summary>
    public void EventInProgress(Notification msg)
    {
        // sendingObjectId: QPID
        QuestManager.Instance.EventInProgressNotify(msg);
    }

    public void EventEnded(Notification msg)
    {
        // sendingObjectId: QPID
        QuestManager.Instance.EventEndedNotify(msg);
    }

    /// <summary>
    /// Updates QuestManager first, then clears the collected object from the task the local player
    /// is running, if that task belongs to the same player quest.
    /// </summary>
    public void QuestItemCollected(Notification msg)
    {
        // fromPlayerId: the player who collected it
        // toPlayerId: the player we're telling about the item getting collected
        // sendingObjectId: the TPID of the TGO
        // objectId: the TGOID of the TGO which was collected
        // objectId2: the child TGOID, if there was one
        QuestManager.Instance.OnQuestItemCollected(msg);
        // Checking currentTask for null first stops the PlayerQuestId read from throwing when no
        // task is active; a collection in any other quest leaves the task's actions alone.
        if(TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.PlayerQuestId == msg.sendingObjectId)
        {
            foreach(TaskAction action in TaskController.Instance.currentTask.CurrentActions)
            {
                // Each current action receives both ids, so a child object (objectId2) can be
                // removed together with its parent.
                action.RemoveSpawnedItem(msg.objectId, msg.objectId2);
            }
        }
    }
    
    /// <summary>
    /// QuestManager is handed the message before the "NewPlayerJoinedEvent" broadcast is made, so
    /// its copy of the roster is updated first.
    /// </summary>
    public void NewPlayerJoined(Notification msg)
    {
        QuestManager.Instance.NewPlayerJoinedNotify(msg);
        NotificationService<Notification>.Notify("NewPlayerJoinedEvent", msg);
    }
    
    /// <summary>
    /// Same order as NewPlayerJoined: QuestManager first, then the "PlayerLeftEvent" broadcast.
    /// </summary>
    public void PlayerLeftQuest(Notification msg)
    {
        QuestManager.Instance.OnPlayerLeftNotify(msg);
        NotificationService<Notification>.Notify("PlayerLeftEvent", msg);
    }
    
    /// <summary>
    /// Only the "reached" case also broadcasts an event; the two "not reached" handlers below go to
    /// QuestManager alone.
    /// </summary>
    public void MinPlayersToStartReached(Notification msg)
    {
        QuestManager.Instance.MinPlayersToStartReachedNotify(msg);
        NotificationService<Notification>.Notify("MinPlayersToStartEvent", msg);
    }
    
    /// <summary>
    /// No named event is raised here, so only QuestManager learns that the start threshold was
    /// missed.
    /// </summary>
    public void MinPlayersToStartNotReached(Notification msg)
    {
        QuestManager.Instance.MinPlayersToStartNotReachedNotify(msg);
    }
    
    public void MinPlayersToPlayNotReached(Notification msg)
    {
        QuestManager.Instance.MinPlayersToPlayNotReachedNotify(msg);
    }

    public void PlayerConfirmedQuest(Notification msg)
    {
        // objectId: QPID
        // fromPlayerId: confirmer
        // toPlayerId: you, yes you
        QuestManager.Instance.OnPlayerConfirmedQuest(msg);
    }
    
    /// <summary>
    /// Removes the object in objectId from the player through ConsumableItemsManager, then lets the
    /// delivery particle effects decide whether to react; InventoryItemRemoved does exactly the
    /// same work.
    /// </summary>
    public void ObjectUnplaced(Notification msg)
    {
        ConsumableItemsManager.Instance.RemoveFromPlayer(msg.objectId, true, true);

        ItemDeliveryParticleEffects.Instance.NotifyIfNeeded();
    }
    
    public void InventoryItemRemoved(Notification msg)
    {
        ConsumableItemsManager.Instance.RemoveFromPlayer(msg.objectId, true, true);

        ItemDeliveryParticleEffects.Instance.NotifyIfNeeded();
    }
    
    /// <summary>
    /// The two transaction types are only re-broadcast, under "TransactionAcceptedEvent" and
    /// "TransactionCompletedEvent", for listeners keyed on those names.
    /// </summary>
    public void TransactionAccepted(Notification msg)
    {
        NotificationService<Notification>.Notify("TransactionAcceptedEvent", msg);
    }
    
    public void TransactionCompleted(Notification msg)
    {
        NotificationService<Notification>.Notify("TransactionCompletedEvent", msg);
    }
    
    /// <summary>
    /// Gift expiry, and the system shutdown below, are passed whole to their managers without any
    /// checks here.
    /// </summary>
    public void ExpiredGiftHandler(Notification msg)
    {
        GiftingSvcManager.Instance.ExpiredGift(msg);
    }
    
    public void SystemShutdownHandler(Notification msg)
    {
        SystemMessageManager.Instance.HandleSystemShutdown(msg);
    }
    
    public void GiftPlayerImmediate(Notification msg)
    {
    }

    public void GiftOtherImmediate(Notification msg)
    {
    }

    /// <summary>
    /// The message content is ignored; its arrival only makes CrispManager fetch the player's data
    /// again.
    /// </summary>
    public void CrispMessage(Notification msg)
    {
        CrispManager.Instance.GetPlayerCrispData();
    }

    /// <summary>
    /// The session is not ended here. The flag is set, earlier queued dialogs are cleared so the
    /// warning is not stuck behind them, and the logout waits for the player to press OK.
    /// </summary>
    public void ForceLogout(Notification msg)
    {

        ClientManager.Instance.forcedLogout = true;
        MessageDialogManager.Instance.ClearQueue();
        // The result of Create is cast straight to WarningMessage, so Create must return that type
        // for MessageType.Warning or the cast throws.
        WarningMessage messageDialog = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
       "Logout",
       "You have been logged out of Amazing World due to another client logging in on this account.");
        // Links the dialog's OK button to onClickCallbackLogout, which performs the actual logout.
        messageDialog.SetOnOKCallback(onClickCallbackLogout);

    }

    /// <summary>
    /// Logs the client out, then runs SyncManager's logout. forcedLogout is cleared only after both
    /// calls, so it stays true while they run.
    /// </summary>
    public void onClickCallbackLogout()
    {
        ClientManager.Instance.Logout();
        SyncManager.Instance.SyncLogout();

        ClientManager.Instance.forcedLogout = false;
    }

    /// <summary>
    /// Only objectId is passed on; the rest of the notification is not used.
    /// </summary>
    public void SpawnDynamicSurpriseHandler(Notification msg)
    {
        GiftingSvcManager.Instance.SpawnDynamicSurprise(msg.objectId);
    }
    
    public void ReceivedGiftHandler(Notification msg)
    {
        GiftingSvcManager.Instance.ReceivedDirectGift(msg);
    }
    
    /// <summary>
    /// Accepted and declined gifts both just refresh the gift list through UpdateGifts; neither
    /// reads the message.
    /// </summary>
    public void AcceptGitfHandler(Notification msg)
    {
        GiftingSvcManager.Instance.UpdateGifts();
    }
    
    public void DeclinedGiftHandler(Notification msg)
    {
        GiftingSvcManager.Instance.UpdateGifts();
    }
    
    /// <summary>
    /// PlayerStatsUpdater sees the award first, then QuestManager, then the reward sequence. In
    /// between, the inventory is marked dirty when the award is not a stat.
    /// </summary>
    public void AwardOfferedHandler(Notification msg)
    {
        
        PlayerStatsUpdater.Instance.HandleAwardOffered(msg);

        // The handler is registered only for AwardOffered, but it is public, so this check keeps
        // calls for other types from touching the inventory flag.
        if ( msg.notificationType == NotificationTypes.AwardOffered )
        {
            // A null stat type means objectId names no player stat, so the award is treated as an
            // inventory item and the inventory list is flagged for reloading.
            if ( PlayerStatsUpdater.Instance.GetStatTypeFromOID( msg.objectId ) == null )
            {
                InventoryManager.Instance.isInventoryListDirty = true;
            }
        }
        
        QuestManager.Instance.OnAwardOffered(msg);
        RewardSequenceAsyncManager.Instance.AwardOffered(msg);
    }

    /// <summary>
    /// Queued under the "AddNotification" key with the blockedFriendsRequests setting, which is
    /// shared by the other friend and invite handlers.
    /// </summary>
    public void FriendRequestPendingHandler( Notification msg )
    {
        NotificationQueue.Instance.AddNotification("AddNotification", msg, NotificationQueue.blockedFriendsRequests);
    }

    /// <summary>
    /// Queues the message for the player, then tells FriendManager which player (fromPlayerId)
    /// accepted.
    /// </summary>
    public void FriendRequestAcceptHandler( Notification msg )
    {
        NotificationQueue.Instance.AddNotification("AddNotification", msg, NotificationQueue.blockedFriendsRequests);
        FriendManager.Instance.FriendAcceptCallback( msg.fromPlayerId );
    }

    public void FriendRequestDeclineHandler( Notification msg )
    {
    }

    /// <summary>
    /// Queues the invite the same way as friend requests, then broadcasts "QuestInvitationEvent"
    /// for listeners that react straight away.
    /// </summary>
    public void QuestInviteHandler( Notification msg )
    {
        NotificationQueue.Instance.AddNotification( "AddNotification", msg, NotificationQueue.blockedFriendsRequests );
        NotificationService<Notification>.Notify("QuestInvitationEvent", msg);
    }

    public void AcceptQuestInviteHandler( Notification msg )
    {
        // don't do anything with this notification - this is just sent to update
        // the email list.
    }

    public void DeclineQuestInviteHandler( Notification msg )
    {

    }
    
    /// <summary>
    /// QuestManager is updated before "QuestStartEvent" is broadcast, so listeners see the quest as
    /// already started.
    /// </summary>
    public void QuestStartedHandler( Notification msg )
    {
        // objectId: the QPID
        QuestManager.Instance.QuestStartedNotify(msg);
        NotificationService<Notification>.Notify("QuestStartEvent", msg);
    }

    /// <summary>
    /// Picks a path from the type of objectId: a player quest (OT_QUPT) goes to QuestManager,
    /// OT_QUESTITE is only broadcast as "QuestCompletedEvent", and any other type only logs a
    /// warning.
    /// </summary>
    public void QuestCompletedHandler( Notification msg )
    {
        // ObjectType is compared with the enum value cast to long, so both sides are compared as
        // numbers.
        if ( msg.objectId.ObjectType == (long)GSFObjectTypes.OT_QUPT )
        {
            QuestManager.Instance.OnCompleteNotify(msg);
        }
        else if ( msg.objectId.ObjectType == (long)GSFObjectTypes.OT_QUESTITE )
        {
            NotificationService<Notification>.Notify("QuestCompletedEvent", msg);
        }
        else
        {
            Debugger.LogWarning("objectType not match");
        }
    }
    
    public void QuestFailedHandler(Notification msg)
    {
        QuestManager.Instance.OnQuestFailed(msg);
    }
    
    /// <summary>
    /// playerInviteId is written on FriendManager before InviteFriend runs, so the sender's id is
    /// already stored when the invite is processed.
    /// </summary>
    public void HomeInvitationHandler( Notification msg )
    {
        // we need to call FriendManager to invite the player to the planet, all they need to know is the PlayerID
        FriendManager.Instance.playerInviteId = msg.fromPlayerId;
        FriendManager.Instance.InviteFriend( FriendManager.InviteStatus.Invite, msg.fromPlayerId, 
            msg.fromPlayerName, 0.0f );
    }

    /// <summary>
    /// Tells FriendManager the invite was accepted, then queues the message under its own
    /// "HomeInviteAccepted" key rather than the generic "AddNotification".
    /// </summary>
    public void AcceptHomeInvitationHandler( Notification msg )
    {
        FriendManager.Instance.InviteFriend( FriendManager.InviteStatus.Accepted, msg.fromPlayerId, msg.fromPlayerName, 0.0f );
        NotificationQueue.Instance.AddNotification( "HomeInviteAccepted", msg, NotificationQueue.blockedFriendsRequests );
    }
    
    /// <summary>
    /// Mirrors the accept path, with InviteStatus.Rejected and the "HomeInviteRejected" queue key.
    /// </summary>
    public void RejectHomeInvitationHandler( Notification msg )
    {
        // As in the accept path, fromPlayerId is passed together with the sender's name.
        FriendManager.Instance.InviteFriend( FriendManager.InviteStatus.Rejected, msg.fromPlayerId, msg.fromPlayerName, 0.0f );
        NotificationQueue.Instance.AddNotification( "HomeInviteRejected", msg, NotificationQueue.blockedFriendsRequests );
    }
    
    /// <summary>
    /// Passes the sender's id, the object id and the quantity from the message as separate
    /// arguments, so FriendManager receives only those three fields.
    /// </summary>
    public void StatusChangedHandler(Notification msg )
    {
        FriendManager.Instance.UpdateFriendStatus( msg.fromPlayerId, msg.objectId, msg.quantity );
    }

    /// <summary>
    /// Only the id of the sender is passed on; FriendManager works out from it which friend to
    /// drop.
    /// </summary>
    public void FriendDeleteHandler( Notification msg )
    {
        FriendManager.Instance.FriendDeleteCallback( msg.fromPlayerId );
    }

    public void RefreshNotificationListHandler( Notification msg )
    {
    }

    /// <summary>
    /// Rebuilds UI from the loaded tree node; the path and param arguments are ignored.
    /// </summary>
    private void OnLoadNotificationPanel( string path, TreeNode treenode, object param )
    {
        UIManager.Instance.SerializeFrom( treenode );
    }

    /// <summary>
    /// The event key is built from the enum name, giving "MaxPlayerLevelEvent", which follows the
    /// same "&lt;Name&gt;Event" pattern as the literal keys above.
    /// </summary>
    public void MaxPlayerLevelHandler( Notification msg )
    {
        NotificationService<Notification>.Notify( NotificationTypes.MaxPlayerLevel.ToString() + "Event", msg );
    }
}

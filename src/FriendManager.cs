#region
using System;
using System.Collections.Generic;
using UnityEngine;
using Object=System.Object;
#endregion

/// <summary>
/// FriendManager.  This class handles Friends requests.
/// </summary>
public class FriendManager : BaseCommunicationManager
{
	/// <summary>
	/// Homeinvites time out in 30 seconds
	/// as long as the other party does not answer
	/// </summary>
	public const float homeInviteTimeOutDelay = 30.0f;

	/// <summary>
	/// Read by CancelInvitation and DoneFadeRejection to decide which invite to reject. Nothing in
	/// this class assigns it.
	/// </summary>
	public GSFOID                              playerInviteId;
	/// <summary>
	/// private members
	/// </summary>
	private List<GSFPlayerFriend>              mPlayerFriends = null;
	public List<GSFOnlineStatus>               statusList     = null;
	private Notification                       mNotification;
	private Dictionary<string, GSFPlayerFriend> mPlayerFriendsDict  = new Dictionary<string, GSFPlayerFriend>();
	private List<GSFPlayerFriend>              mFilteredFriends     = new List<GSFPlayerFriend>();
	private Dictionary<GSFOID, GSFPlayerAvatar> avatars             = new Dictionary<GSFOID, GSFPlayerAvatar>();
	private List<GSFOID>                       mPlayerInviteStatus  = new List<GSFOID>();
	public static readonly FriendManager Instance                   = new FriendManager();
	private bool                               mIsHomeInviteHost    = false;
	private GSFOID                             mHomeInvitePlayerId  = null;
	private InviteStatus                       mInviteStatus        = InviteStatus.Invite;
	private GSFOID                             mInviteId            = null;
	private string                             mInviteName          = string.Empty;
	private float                              mInviteDelay         = 0.0f;

	public List<GSFPlayerFriend> playerFriends
	{
		get
		{
			return mPlayerFriends;
		}
	}

	public Dictionary<string, GSFPlayerFriend> playerFriendsDict
	{
		get
		{
			if (mPlayerFriendsDict == null)
			{
				mPlayerFriendsDict = new Dictionary<string, GSFPlayerFriend>();
			}
			
			return mPlayerFriendsDict;
		}
	}

	#region Friends Layout References
	public static string INVITE_HOME_LAYOUT = "UI/Layouts/Home_Invite_Layout.txt";
	/// <summary>
	/// We need to keep track of layout paths.
	/// We use this to unload layouts when leaving the game.
	/// </summary>
	private List<string>    mPaths           = new List<string>();
	public List<string> paths
	{
		get
		{
			return mPaths;
		}
	}
	#endregion
	
	/// <summary>
	/// This function sends a friend request to the provided player.
	/// If the player is not a friend yet.
	/// </summary>
	/// <param name="playerId">
	/// Player id the one who gets a request.
	/// </param>
	/// <param name="action">
	/// Action the status of the friend.
	/// </param>
	public void ManageFriendByPlayerId(GSFOID playerId, int action, string comment)
	{
		// The request goes out before mNotification is set. This relies on the response handler
		// running later, so it reads the notification built for this call.
		ManageFriendRequest(playerId, action,  comment);	
		if (action == (int)MessageActionType.send)
		{
			mNotification                = new Notification(playerId);
			mNotification.toPlayerId     = playerId;
			mNotification.notificationType = NotificationTypes.FriendRequestSendOut;
		}
		else
		{
			mNotification = null;
		}
		
	}
	
	/// <summary>
	/// Updates the list of players needs to contain.
	/// This function needs an id of the Friendplayer.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	public void UpdatePlayerList(GSFOID friendPlayerID)
	{
		// When a filtered list exists, only that list is edited and broadcast. mPlayerFriends and
		// the dictionary keep the friend.
		if (mFilteredFriends.Count > 0)
		{
			foreach (GSFPlayerFriend friend in mFilteredFriends)
			{
				if (friend.friendPlayerId == friendPlayerID)
				{
					// Removing inside foreach is only allowed because the break follows straight
					// away. Without it, the next iteration would throw.
					mFilteredFriends.Remove(friend);
					break;
				}
			}
			NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mFilteredFriends);
		}
		else 
		{
			if (mPlayerFriends != null)  {
				foreach (GSFPlayerFriend friend in mPlayerFriends)
				{
					if (friend.friendPlayerId == friendPlayerID)
					{
						mPlayerFriends.Remove(friend);
						break;
					}
				}	
			}   
			NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);
		}
	}
	
	public string GetFriendName(GSFOID PlayerId)
	{

		if (mPlayerFriends == null)
		{
			return null;
		}
		foreach (GSFPlayerFriend friend in mPlayerFriends)
		{
			if (friend.friendPlayerId == PlayerId)
			{
				return friend.friendName;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A friend status of 2 is online.
	/// </summary>
	/// <param name="PlayerId">
	/// A <see cref="GSFOID"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsOnLine(GSFOID PlayerId)
	{
		if (mPlayerFriends == null)
		{
			return false;
		}
		foreach (GSFPlayerFriend friend in mPlayerFriends)
		{
			if (friend.friendPlayerId == PlayerId)
			{
				// The online value 2 comes from the server's status values, after
				// ConvertOnlineStatus has mapped them.
				return (friend.friendStatus == (int)GSFOnlineStatus.GSFValue.ONLINE);
			}
		}
		return false;
	}
	
	public GSFPlayerFriend GetFriend(GSFOID PlayerId)
	{		
		if (mPlayerFriends == null)
		{
			return null;
		}
		foreach (GSFPlayerFriend friend in mPlayerFriends)
		{
			if (friend.friendPlayerId == PlayerId)
			{
				return friend;							
			}
		}
		return null;
	}
	
	#region Helpers
	/// <summary>
	/// Closes the windows.
	/// </summary>
	public void CloseWindows()
	{
		UIWidget window = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (window != null)
		{
			window.DestroySelf();
		}
	}

	/// <summary>
	/// Frees the resources needed by the invitation layout.
	/// </summary>
	public void FreeResources()
	{
		foreach (string path in mPaths)
		{
			DownloadManager.Instance.ConditionalUnload(path);
		}
		mPaths.Clear();
	}

	#endregion
	
	/// <summary>
	/// Gets the online statuses.
	/// </summary>
	/// <param name='getStatusRequestHandler'>
	/// Get status request handler.
	/// </param>
	public void GetOnlineStatuses(GSFSession.CallResponseHandler getStatusRequestHandler)
	{
		UserServiceCall(GSFUserMessageTypes.GET_ONLINE_STATUSES, new GSFGetOnlineStatusesSvc.GSFRequest(), 
			getStatusRequestHandler, new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Send out an invitation to a friend to come to your house.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	/// <param name="accept">
	/// If the invitation is accepted.
	/// </param>
	/// <param name="isHost">
	/// Is the player the host.
	/// </param>
	public void InviteHome(GSFOID friendPlayerID, bool accept, bool isHost, bool permenant = false)
	{
		// A host invite is refused while the friend is still in mPlayerInviteStatus, meaning an
		// earlier invite has not been answered, rejected or timed out.
		if (isHost && mPlayerInviteStatus.Contains(friendPlayerID))
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, 
				"Home invitation has already been sent out.");
			return;
		}
		
		List<GSFOID> playerIds = new List<GSFOID>();
		playerIds.Add(friendPlayerID);
		// These fields are read in InviteHomeHandler when the response arrives. A second call
		// before then overwrites them, so the handler acts on the latest invite.
		mIsHomeInviteHost = isHost;
		mHomeInvitePlayerId = friendPlayerID;
		UserServiceCall(GSFUserMessageTypes.MANAGE_HOME_INVITATIONS, new GSFManageHomeInvitationsSvc.GSFRequest(
			playerIds, accept, isHost, permenant), InviteHomeHandler, new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Adds the friend to the list of all friends.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	public void AddFriend(GSFOID friendPlayerID)
	{
		UserServiceCall(GSFUserMessageTypes.ADD_FRIEND, new GSFAddFriendSvc.GSFRequest(friendPlayerID, string.Empty,null), AddFriendHandler, new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Finds the friend by word name.  The user should be able to search
	/// for other friends that they have added to the friend list.
	/// </summary>
	/// <param name="playerWordName">
	/// Player word name.
	/// </param>
	/// <param name="pCallError">
	/// P call error.
	/// This lets the caller display errors if the search
	/// method fails for some reason.
	/// </param>
	public void FindFriendByWordName(string playerWordName, GSFSession.CallErrorHandler pCallError)
	{		
		UserServiceCall(GSFUserMessageTypes.FIND_PLAYER_BY_NICKNAME, new GSFFindPlayerByNicknameSvc.GSFRequest(playerWordName, 1, 10), FindFriendByWordNameHandler, pCallError);
	}
	
	/// <summary>
	/// Accepteds the invitation.
	/// </summary>
	/// <returns>
	/// The invitation.
	/// </returns>
	/// <param name='friendId'>
	/// Friend identifier.
	/// </param>
	public bool AcceptedInvitation(GSFOID friendId)
	{
		// True means no invite to this friend is still pending.
		return (!mPlayerInviteStatus.Contains(friendId));		
	}
	
	/// <summary>
	/// Removes the invitation.
	/// </summary>
	/// <param name='friendId'>
	/// Friend identifier.
	/// </param>
	public void RemoveInvitation(GSFOID friendId)
	{
		if (mPlayerInviteStatus.Contains(friendId))
		{
			mPlayerInviteStatus.Remove(friendId);
		}
	}
	
	/// <summary>
	/// Finds the friend by friend player identifier.
	/// </summary>
	/// <param name='friendPlayerId'>
	/// Friend player identifier.
	/// </param>
	private void FindFriendByFriendPlayerId(GSFOID friendPlayerId)
	{
		UserServiceCall(GSFUserMessageTypes.GET_FRIEND_BY_FRIEND_PLAYER_ID, new GSFGetFriendByFriendPlayerIdSvc.GSFRequest(friendPlayerId), FindFriendByFriendPlayerHandler, new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Finds the friend by player friend identifier.
	/// </summary>
	/// <param name='playerFriendId'>
	/// Player friend identifier.
	/// </param>
	private void FindFriendByPlayerFriendId(GSFOID playerFriendId)
	{
		UserServiceCall(GSFUserMessageTypes.FIND_FRIEND_BY_PLAYER_FRIEND_ID, new GSFFindFriendByPlayerFriendIdSvc.GSFRequest(playerFriendId), FindFriendByPlayerFriendHandler,  new GSFSession.CallErrorHandler(ErrorHandler));	
	}
	
	/// <summary>
	/// Gets the active friend list.
	/// </summary>
	/// We update the list ONLY if we needed the start.
	/// Do not update if blocked list has changed.
	public void GetActiveFriendList(bool isDirty)
	{
		// With isDirty false and a list already cached, no server call is made. Listeners just get
		// the cached list again.
		if (isDirty || mPlayerFriends == null)
		{			
			Debugger.LogComment("Sent get active list service call");
			// Requests page 1 with up to 2000 friends, so friends beyond 2000 are not loaded.
			UserServiceCall(GSFUserMessageTypes.GET_ACTIVE_FRIEND_LIST, new GSFGetActiveFriendListSvc.GSFRequest(null, 1, 2000), GetActiveFriendHandler,  new GSFSession.CallErrorHandler(ErrorHandler));		
		}
		else
		{			
			NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);			
		}
	}

	public void GetActiveFriendList()
	{
		GetActiveFriendList(false);
	}
	
	private void AddFriendToList(GSFPlayerFriend playerFriend)
	{
		if (String.IsNullOrEmpty(playerFriend.friendName))
		{
			// Friends with no name get a placeholder, so list UI never shows an empty name.
			playerFriend.friendName = "defaultname";
		}
				
		if (mPlayerFriends != null)
		{
			mPlayerFriends.Add(playerFriend);
		}
		
		if (mPlayerFriendsDict != null)
		{
			// Dictionary.Add throws if the friend is already there. This path does not check
			// ContainsKey, unlike FindFriendByPlayerFriendHandler.
			mPlayerFriendsDict.Add(playerFriend.friendPlayerId.ToString(), playerFriend);
		}

		NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);
	}
	
	public void UpdateFriendStatus(GSFOID friendPlayerId, GSFOID statusCode, int quantity)
	{
		// Without loaded statuses or friends, incoming status pushes are dropped rather than
		// stored.
		if (statusList == null || mPlayerFriends == null)
		{
			return;
		}
		
		// -1 marks "unchanged". UpdateFriendData only writes values that are 0 or higher.
		int newStatus = -1;
		int newLevel  = -1;
		
		switch (statusCode.ObjectType)
		{
		case OID.ObjectType.ONLINESTATUS:
			newStatus = ConvertOnlineStatus(statusCode);
			break;
		case OID.ObjectType.LEVEL:
			newLevel = quantity;
			break;
		default:
			Debugger.LogWarning("Unsupported friend status type: " + statusCode.ObjectType);
			break;
		}
		
		if (mPlayerFriends != null)
		{
			// examine all of the friends
			foreach (GSFPlayerFriend friend in mPlayerFriends) 
			{
				// look for any matches with the specificed id
				if (friend.friendPlayerId == friendPlayerId) 
				{
					UpdateFriendData(friend, newStatus, newLevel);
					break;
				}
			}
		}
		
		if (mPlayerFriendsDict != null)
		{
			// update the dictionary version as well
			string playerId = friendPlayerId.ToString();
			if (mPlayerFriendsDict.ContainsKey(playerId))
			{
				UpdateFriendData(mPlayerFriendsDict[playerId], newStatus, newLevel);
			}
		}
		
		// notify the world that the friends list has been updated
		NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);		
	}
	
	/// <summary>
	/// Sets the friends level / status values
	/// Will conditionally update the values depending on what
	/// needs to be updated
	/// </summary>
	private void UpdateFriendData(GSFPlayerFriend friend, int friendStatus, int friendLevel)
	{
		if (friendStatus >= 0)
		{
			friend.friendStatus = friendStatus;
		}
		
		if (friendLevel >= 0)
		{
			// level is internal to the player info cache
			// for the friends list
			PlayerInfoCache.PlayerInfo cache = PlayerInfoCache.Instance.GetCachedDetails(friend.friendPlayerId);
			if (cache != null && cache.details != null)
			{
				cache.details.level = friendLevel;
			}
		}
	}

	/// <summary>
	/// Sets if the player can be found as a friend.
	/// </summary>
	/// <param name='isFindable'>
	/// Is findable.
	/// </param>
	public void SetPlayerFindable(bool isFindable)
	{
		UserServiceCall(GSFUserMessageTypes.SET_PLAYER_FINDABLE, new GSFSetPlayerFindableSvc.GSFRequest(isFindable), SetPlayerFindableHandler,  new GSFSession.CallErrorHandler(ErrorHandler));	
	}
	

	public void ListSentMessageLimits()
	{
		UserServiceCall(GSFUserMessageTypes.LIST_LIMITS, new GSFListLimitsSvc.GSFRequest(), ListSentMessageLimitsHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}

	public void GetFriendshipRequestCounts()
	{
		UserServiceCall(GSFUserMessageTypes.GET_FRIENDSHIP_REQUEST_COUNTS, new GSFGetFriendshipRequestCountsSvc.GSFRequest(), GetFriendshipRequestCountsHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}

	public void ListLimits()
	{
		UserServiceCall(GSFUserMessageTypes.LIST_LIMITS, new GSFListLimitsSvc.GSFRequest(), ListLimitsHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}

	public void ListReceivedMessageLimits()
	{
		UserServiceCall(GSFUserMessageTypes.LIST_LIMITS, new GSFListLimitsSvc.GSFRequest(), ListReceivedMessageLimitsHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}
	

	/// <summary>
	/// Gets the blocked player list.
	/// </summary>
	private void GetBlockedPlayers()
	{
		UserServiceCall(GSFUserMessageTypes.GET_BLOCKED_PLAYERS, new GSFGetBlockedPlayersSvc.GSFRequest(1, 20), GetBlockedPlayersHandler, new GSFSession.CallErrorHandler(ErrorHandler));	
	}

	/// <summary>
	/// Gets the current friend requests.
	/// </summary>
	public void GetFriendRequests()
	{
		UserServiceCall(GSFUserMessageTypes.GET_FRIEND_REQUESTS, new GSFGetFriendRequestsSvc.GSFRequest(), GetFriendRequestsHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Updates the friend comment.  This if for the looks only to add a comment who this friend is.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	/// <param name="comment">
	/// Comment.
	/// </param>
	private void UpdateFriendComment(GSFOID friendPlayerID, string comment)    
	{
		UserServiceCall(GSFUserMessageTypes.UPDATE_FRIEND_COMMENT, new GSFUpdateFriendCommentSvc.GSFRequest(friendPlayerID, comment), UpdateCommentHandler, new GSFSession.CallErrorHandler(ErrorHandler));	
	}	   
	
	/// <summary>
	/// Manages the block player.  If you manually block a friend.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	/// <param name="status">
	/// enum Status.
	/// </param>
	public void ManageBlockPlayer(GSFOID friendPlayerID, GSFManageFriendAction status)
	{
		UserServiceCall(GSFUserMessageTypes.MANAGE_BLOCK_PLAYER, new GSFManageBlockPlayerSvc.GSFRequest(friendPlayerID, (int)status),
			ManageBlockHandler, new GSFSession.CallErrorHandler(ErrorHandler));	
	}
	
	/// <summary>
	/// Removes the friend.  This removes a friend from the player friend list.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	/// <param name="sendNotification">
	/// If it sends the friend a notice that you have
	/// deleted them.
	/// </param>
	public void RemoveFriend(GSFOID friendPlayerID, bool sendNotification)
	{
		UserServiceCall(GSFUserMessageTypes.REMOVE_FRIEND, new GSFRemoveFriendSvc.GSFRequest(friendPlayerID, sendNotification),
			RemoveFriendHandler, new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	/// <summary>
	/// Manages the friend request.
	/// </summary>
	/// <param name="friendPlayerID">
	/// Friend player I.
	/// </param>
	/// <param name="action">
	/// Action : Block, Remove etc.
	/// </param>
	/// <param name="comment">
	/// Comment.
	/// </param>
	private void ManageFriendRequest(GSFOID friendPlayerID, int? action, string comment)
	{
		UserServiceCall(GSFUserMessageTypes.MANAGE_FRIEND_REQUEST, new GSFManageFriendRequestSvc.GSFRequest(friendPlayerID, action, comment, null,string.Empty),            
		   ManageFriendRequestHandler,new GSFSession.CallErrorHandler(ErrorHandler));
	}
	
	public void GetSuggestedFriends(int page, int pageSize)
	{
		UserServiceCall(GSFUserMessageTypes.LIST_FINDABLE_PLAYERS, new GSFListFindablePlayersSvc.GSFRequest(page, pageSize), GetSuggestedFriendsRequestHandler,  new GSFSession.CallErrorHandler(ErrorHandler));
	}

	/// <summary>
	/// Cleans up.
	/// </summary>
	public void CleanUp()
	{
		if (mPlayerFriends != null) { 
			mPlayerFriends.Clear();
			mPlayerFriends = null;
		}
		
		if (mPlayerFriendsDict != null) 
		{
			mPlayerFriendsDict.Clear();
			// After CleanUp the dictionary is empty and ready for the next session.
			mPlayerFriendsDict = new Dictionary<string, GSFPlayerFriend>();
		}

		mPlayerInviteStatus.Clear();
		
		// Dropping queued invites on cleanup keeps them from being replayed in a later session.
		mReceivedInvitations.Clear();
	}
	
	#region UIHelper
	/// <summary>
	/// Invites to chat.
	/// </summary>
	/// <param name='pFriendId'>
	/// P friend identifier.
	/// </param>
	public void InviteToChat(GSFOID pFriendId)
	{
		ChatManager.Instance.SetActivePrivateChat(pFriendId);
		
		UIWidget friendsList = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout");
		if (friendsList != null) 
		{
			USFriendListPanelManager script = friendsList.GetScript<USFriendListPanelManager>();
			if (script != null) 
			{
				script.OpenOnTab(script.chatTab);
			}
		}
	}	 
	

	
	/// <summary>
	/// Cancels the invitation for the player at hand.
	/// </summary>
	public void CancelInvitation()
	{
		if (playerInviteId != null)
		{
			if (UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout") != null)
			{
				// Rejecting here also closes the dialog and moves on to the next queued invite.
				RejectHomeInvite((object)playerInviteId);
			}
		}
	}
	#endregion


	#region gsfservices Response Handlers
	
	/// <summary>
	/// Handles the home invite response.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void InviteHomeHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{	
		// Only the host side shows the "invited" dialog and starts the timed wait. Replies sent
		// with isHost false reach here with mIsHomeInviteHost false and do nothing.
		if (mIsHomeInviteHost && mHomeInvitePlayerId != null)
		{
			MessageDialogManager.Instance.ClearQueue();
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Friend Invited", "You have invited " + GetFriendName(mHomeInvitePlayerId) + " to your home!");
			message.SetOnOKCallback(FriendHomeInviteCallback);
			message.SetOnCloseCallback(FriendHomeInviteCloseCallback);
			Debug.LogError("invite " + mHomeInvitePlayerId + "(" + GetFriendName(mHomeInvitePlayerId)+")");
			// Queues a Rejected-state layout load delayed by the full timeout. If the friend has
			// not answered within 30 seconds, the "busy" message is shown. The call also adds the
			// friend to mPlayerInviteStatus, which blocks a duplicate invite.
			InviteFriend(InviteStatus.Rejected, mHomeInvitePlayerId, GetFriendName(mHomeInvitePlayerId), homeInviteTimeOutDelay);
		}		
	}

	/// <summary>
	/// Friends the home invite callback.
	/// </summary>
	/// <returns>
	/// The home invite callback.
	/// </returns>
	private void FriendHomeInviteCallback() 
	{
	}
	
	/// <summary>
	/// Friends the home invite close callback.
	/// </summary>
	/// <returns>
	/// The home invite close callback.
	/// </returns>
	private void FriendHomeInviteCloseCallback() 
	{
	}

	/// <summary>
	/// Adds the friend handler.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void AddFriendHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{	
	}	
	
	/// <summary>
	/// Finds the friend by friend player handler.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void FindFriendByFriendPlayerHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFGetFriendByFriendPlayerIdSvc.GSFResponse results = (GSFGetFriendByFriendPlayerIdSvc.GSFResponse)response.Body;
		
		results.playerFriend.friendStatus = ConvertOnlineStatus(results.onlineStatus);
		
		AddFriendToList(results.playerFriend);
	}
	
	/// <summary>
	/// Sets the player findable handler.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void SetPlayerFindableHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{		
	}
	
	/// <summary>
	/// Friend Status handler.
	/// </summary>
	/// <param name='playerID'>
	/// Player I.
	/// </param>
	/// <param name='onlineStatusIn'>
	/// Online statuses in.
	/// </param>
	private void FriendStatusHandler(GSFOID playerID, GSFOID onlineStatusIn)
	{
		int status = ConvertOnlineStatus(onlineStatusIn);
		
		// Find this friend in the mPlayerFriends list
		if (mPlayerFriends != null)
		{
			GSFPlayerFriend friend = mPlayerFriends.Find(
				delegate(GSFPlayerFriend cur) {
					return cur.friendPlayerId == playerID;});
			if (friend != null)
			{
				friend.friendStatus = status;
			}
			else
			{   
				Debugger.LogError("Friend " + playerID + "not found in friends list");
			}
		}
		
		// Find this friend in the mPlayerFriendsDict dictionary
		string playerIDStr = playerID.ToString();
		
		if (mPlayerFriendsDict != null && mPlayerFriendsDict.ContainsKey(playerIDStr))
		{
			mPlayerFriendsDict[playerIDStr].friendStatus = status;
		} 
	}
	
	/// <summary>
	/// Converts the status of the online.
	/// </summary>
	/// <returns>
	/// The online status.
	/// </returns>
	/// <param name='onlineStatusId'>
	/// Online status identifier.
	/// </param>
	private int ConvertOnlineStatus(GSFOID onlineStatusId)
	{
		// We need to find the online status
		// based on the correct OID.
		if (onlineStatusId != null)
		{
			// statusList must be loaded before this runs. If it is null and the id is not null,
			// this throws.
			foreach (GSFOnlineStatus status in statusList)
			{
				// This is only done if the status ID
				// is loaded up correctly.
				if (status.oid.ToLong() == onlineStatusId.ToLong())
				{
					return (int)status.v.Value;
				}
			}
			
			Debugger.LogError("Online status not found");
		}
		else
		{
			Debugger.LogError("Online status is null");
		}
		
		// 0 is the fallback for a null or unknown status, and IsOnLine treats it as not online.
		return 0;
	}
	
	
	/// <summary>
	/// List Limits handler.
	/// This function sends out a notification that friend limits
	/// were listed and returned.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void ListLimitsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFListLimitsSvc.GSFResponse results = (GSFListLimitsSvc.GSFResponse)response.Body;
		
		NotificationService<List<GSFLimit>>.Notify("ListedLimits", results.limitValues);
	}	

	
	/// <summary>
	/// Gets the friendship request counts handler.
	/// This function sends out a notification that friend content counts were
	/// returned.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void GetFriendshipRequestCountsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFGetFriendshipRequestCountsSvc.GSFResponse results = (GSFGetFriendshipRequestCountsSvc.GSFResponse)response.Body;
		
		List<int> counts = new List<int>();
		counts.Add(results.receivedCount);
		counts.Add(results.sentCount);
		
		NotificationService<List<int>>.Notify("FriendShipRequest", counts);
	}
	
	
	/// <summary>
	/// List sent message limits.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void ListSentMessageLimitsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFListLimitsSvc.GSFResponse results = (GSFListLimitsSvc.GSFResponse)response.Body;
		
		// Find the message limit with this name - send it out in a notification
		foreach (GSFLimit limit in results.limitValues)
		{
			if (limit.ptag == "playerSentMessage")
			{
				NotificationService<GSFLimit>.Notify("ListedSentMessageLimits", limit);
				return;
			}
		}
	}
	
	/// <summary>
	/// List received message limits.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void ListReceivedMessageLimitsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFListLimitsSvc.GSFResponse results = (GSFListLimitsSvc.GSFResponse)response.Body;
		
		// Find the message limit with this name - send it out in a notification
		foreach (GSFLimit limit in results.limitValues)
		{
			if (limit.ptag == "playerReceivedMessage")
			{
				NotificationService<GSFLimit>.Notify("ListedReceivedMessageLimits", limit);
				return;
			}
		}
	}

	/// <summary>
	/// Finds the friend by name requests response.
	/// This functions sends out a notification if the friend is
	/// found.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void FindFriendByWordNameHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFFindPlayerByNicknameSvc.GSFResponse result = (GSFFindPlayerByNicknameSvc.GSFResponse)response.Body;
		
		if (result.players != null && result.players.Count > 0)
		{
			if (result.players[0] != null)
			{
				
				NotificationService<GSFFindPlayerByNicknameSvc.GSFResponse>.Notify("FindFriendByWordNameFound", result);
				
			}
			else 
			{
				NotificationService<string>.Notify("FindFriendByWordNameNotFound", "NotFound");
			}
		}
		else 
		{
			NotificationService<string>.Notify("FindFriendByWordNameNotFound", "NotFound");
		}
	}
	
	/// <summary>
	/// Finds the friend by player friend handler (Okay so two different methods first from the Friend Player Id
	/// and then for the Player Friend Id).
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void FindFriendByPlayerFriendHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFFindFriendByPlayerFriendIdSvc.GSFResponse results = (GSFFindFriendByPlayerFriendIdSvc.GSFResponse)response.Body;
		
		//first add the friend to the up to date member friendList
		mPlayerFriends.Add(results.playerFriend);
		
		//Fill up the playerFriend Dictionary
		if (!mPlayerFriendsDict.ContainsKey(results.playerFriend.friendPlayerId.ToString()))
		{
			mPlayerFriendsDict.Add(results.playerFriend.friendPlayerId.ToString(), results.playerFriend);	
		}
		
		//Then notify the Friendlist to redraw
		NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);
	}
	
	/// <summary>
	/// Gets the active friend handler.
	/// This function needs to be run before calling the
	/// blocked players.
	/// This has the status of the people in it that know.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void GetActiveFriendHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFGetActiveFriendListSvc.GSFResponse results = (GSFGetActiveFriendListSvc.GSFResponse)response.Body;
		// Replaces the list reference outright, so any filtered view or listener that kept the old
		// list no longer sees updates made through mPlayerFriends.
		mPlayerFriends = results.activeFriends;
		List<GSFOID> statuses = results.onlineStatuses;
		//If playerfriends statuses are loaded already
		if (statusList != null && statusList.Count > 0)
		{
			for (int i = 0; i < statuses.Count; i++)
			{
				// Indexes mPlayerFriends by the position in statuses, so the server's
				// online-status list must be parallel to activeFriends, with the same order and at
				// least as many friends as statuses. If there are fewer friends than statuses this
				// throws.
				GSFPlayerFriend friend = mPlayerFriends[i];
				if (friend == null)
				{
					continue;
				}
				
				string friendPlayerIdStr = string.Empty;
				if (friend.friendPlayerId != null && 
					mPlayerFriendsDict != null)
				{ 
					friendPlayerIdStr = friend.friendPlayerId.ToString();
	
					if (!mPlayerFriendsDict.ContainsKey(friendPlayerIdStr))
					{
						mPlayerFriendsDict.Add(friendPlayerIdStr, friend);
					}
				}
				
				friend.friendStatus = ConvertOnlineStatus(statuses[i]);
				
				if (String.IsNullOrEmpty(friend.friendName))
				{

					friend.friendName = "defaultname";
				}

				
			}
		}

		NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);	

	}
	

	/// <summary>
	/// This function handles blocked players request.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void GetBlockedPlayersHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
	}
	
	
	/// <summary>
	/// Gets the friend requests handler.
	/// This function returns a return of the current outstanding requests.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void GetFriendRequestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFGetFriendRequestsSvc.GSFResponse results = (GSFGetFriendRequestsSvc.GSFResponse)response.Body;
		
		List<GSFPlayerFriend> playerFriends = results.friendRequests;
		// Each pending request becomes a queued notification. There is no check against requests
		// that are already queued.
		foreach (GSFPlayerFriend friend in playerFriends)
		{
			Notification newNotification = new Notification(friend.friendPlayerId);
			newNotification.fromPlayerId = friend.friendPlayerId;
			newNotification.fromPlayerName = friend.friendName;			
			newNotification.notificationType = NotificationTypes.FriendRequestPending;
		                    
		   	NotificationQueue.Instance.AddNotification(NotificationTypes.FriendRequestPending.ToString(), newNotification, NotificationQueue.blockedFriendsRequests);
		}
	}

	/// <summary>
	/// Updates the comment handler.
	/// This service call will not return a response for success.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void UpdateCommentHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
	}
	
	/// <summary>
	/// Manages the block handler.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void ManageBlockHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
	}

	/// <summary>
	/// Removes the friend handler.
	/// This function will remove the friends as requested.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void RemoveFriendHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFRemoveFriendSvc.GSFRequest removeRequest = (GSFRemoveFriendSvc.GSFRequest)request.Body;
		
		// The friend is removed locally only after the server answers, using the id from the
		// original request body.
		RemoveFriend(removeRequest.friendPlayerID);
	}
	
	/// <summary>
	/// Manages the friend request handler.
	/// This function will manage the friend request as needed.
	/// </summary>
	/// <param name="session">
	/// Session.
	/// </param>
	/// <param name="response">
	/// Response.
	/// </param>
	/// <param name="request">
	/// Request.
	/// </param>
	/// <param name="viewContext">
	/// View context.
	/// </param>
	private void ManageFriendRequestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFManageFriendRequestSvc.GSFRequest friendRequest = (GSFManageFriendRequestSvc.GSFRequest)request.Body;
		
		// The MessageAction.accept is used to add a regular friend to the player's 
		// friends list
		if (friendRequest.action != null && 
			 friendRequest.action.Value == (int)MessageActionType.accept)
		{
			GSFManageFriendRequestSvc.GSFResponse acceptResponse = (GSFManageFriendRequestSvc.GSFResponse)response.Body;
		
			acceptResponse.playerFriend.friendStatus = ConvertOnlineStatus(acceptResponse.onlineStatus);
            AddFriendToList(acceptResponse.playerFriend);			
		}
		
		// mNotification is set only for send actions, so only sent requests get an
		// "AddNotification" entry. It is not cleared afterwards.
		if (mNotification != null)
		{
			 NotificationQueue.Instance.AddNotification("AddNotification", mNotification, NotificationQueue.blockedFriendsRequests);
		}
	}
	#endregion
	
	#region gsfservices Delete and Accept handlers
	/// <summary>
	/// Friends the delete callback.  This routine will delete
	/// the friend that has been sent to this routine.
	/// </summary>
	/// <returns>
	/// The delete callback.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void FriendDeleteCallback(GSFOID id)
	{
		RemoveFriend(id);
	}
	
	/// <summary>
	/// Removes the friend.
	/// </summary>
	/// <returns>
	/// The friend.
	/// </returns>
	/// <param name='friendPlayerId'>
	/// Friend player identifier.
	/// </param>
	private void RemoveFriend(GSFOID friendPlayerId)
	{
		//Remove this friend from the friendlist
		if (mPlayerFriends != null)
		{
			foreach (GSFPlayerFriend friend in mPlayerFriends)
			{
				if (friend.friendPlayerId == friendPlayerId)
				{
					mPlayerFriends.Remove(friend);
					break;
				}				
			}
		}
		
		//Remove this friend from the dictionary
		if (mPlayerFriendsDict != null)
		{
			mPlayerFriendsDict.Remove(friendPlayerId.ToString());
		}
		
		NotificationService<List<GSFPlayerFriend>>.Notify("FriendListUpdateEvent", mPlayerFriends);
	}
	
	/// <summary>
	/// Friends the accept callback.  Function accepted friend
	/// workers.
	/// </summary>
	/// <returns>
	/// The accept callback.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void FriendAcceptCallback(GSFOID id)
	{
		FindFriendByFriendPlayerId(id);
	}
	
	/// <summary>
	/// Invites the friend to the Home of the player.
	/// </summary>
	/// <param name="status">
	/// Status.
	/// </param>
	/// <param name="id">
	/// Identifier.
	/// </param>
	/// <param name="playerName">
	/// Player name.
	/// </param>
	/// <param name="delay">
	/// Delay.
	/// </param>
	public void InviteFriend(InviteStatus status, GSFOID id, string playerName, float delay)
	{
		// Only outgoing or received invites that are still open are tracked as pending. An
		// accepted invite is not added.
		if (status != InviteStatus.Accepted) 
		{
			mPlayerInviteStatus.Add( id );
		}
		
		// it is likely this method will be called by the server.  Thus, we have
		// no way of knowing whether or not we are in a state where it is appropriate
		// for us to get this invitation.  If the player is not in a state where this
		// invitation should be handled, just reject the invitation and handle it
		// gracefully.
		// The invite details are kept in fields because HandleInviteLayoutLoaded receives no
		// invite data; each load sets them from its own call just before handling.
		DownloadManager.LoadAsset(INVITE_HOME_LAYOUT, (p, n, prm) =>
		{
			mInviteStatus = status;
			mInviteId     = id;
			mInviteName   = playerName;
			mInviteDelay  = delay;
			HandleInviteLayoutLoaded(p, n, prm);
		}, typeof(TreeNode), delay);
	}
	
	/// <summary>
	/// Handles the incoming layout.
	/// </summary>
	/// <param name="path">
	/// Path.
	/// </param>
	/// <param name="node">
	/// Node.
	/// </param>
	/// <param name="param">
	/// Parameter.
	/// </param>
	public void HandleInviteLayoutLoaded(string path, System.Object node, System.Object param)
	{
        // The layout is deserialised only once. Later loads reuse the widget tree that is already
        // open.
        if (UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout") == null)
		{
			UIManager.Instance.SerializeFrom(node as TreeNode);
		}

		switch (mInviteStatus)
		{
			case InviteStatus.Invite:
				DisplayInvitedByFriend(mInviteId, mInviteName, mInviteDelay);
				break;
			case InviteStatus.Accepted:
				AcceptedHomeInvite(mInviteId, mInviteName);
				break;
			case InviteStatus.Rejected:
				RejectedHomeInvite(mInviteId, mInviteName, mInviteDelay);
				break;
		}		
	}

	/// <summary>
	/// Accepted the home invite from a friend.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='pid'>
	/// Pid.
	/// </param>
	private void AcceptedHomeInvite(GSFOID pid, string name)
	{
		string acceptMessage = "[PLAYERNAME] has accepted your invite.  Travel home now?";
		acceptMessage = acceptMessage.Replace("[PLAYERNAME]", name);
		
		mPlayerInviteStatus.Remove(pid);
		
        // Returns after the pid has already been cleared, so the acceptance is recorded but no
        // dialog is shown during loading.
        if (AWLoadingScreen.isActive)
		{
			return;
		}
		
		if (MessageDialogManager.Instance.GetCurrentMessage() != null)
		{
			if (MessageDialogManager.Instance.GetCurrentMessage() is WarningMessage)
			{
				//close warnings first
				(MessageDialogManager.Instance.GetCurrentMessage() as WarningMessage).CloseMessage();
			}
		}
		
		// we are standing on our isolated island...
		if (!ZoneManager.Instance.isInZone &&
			ClientManager.Instance.player.oid == ZoneManager.Instance.yardPlayerId)
		{
			acceptMessage = "[PLAYERNAME] has accepted your invite.";
			acceptMessage = acceptMessage.Replace("[PLAYERNAME]", name);
			MessageDialogManager.Instance.ClearQueue();
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Accepted Invite", acceptMessage);
			message.SetOnOKCallback(onClickCallback);
			message.SetOnCloseCallback(onCloseCallback);
		}
		else
		{
			if (!EventReceiver.HasRegisteredEvent("AcceptedHomeInviteYes: Click", typeof(EventDelegate)))
			{
				EventReceiver.RegisterEvent(new EventDelegate()
				{
					eventName = "AcceptedHomeInviteYes: Click",
					callback  = AcceptedYes
				});
			}
			
			if (!EventReceiver.HasRegisteredEvent("AcceptedHomeInviteNo: Click", typeof(EventDelegate)))
			{
				EventReceiver.RegisterEvent(new EventDelegate()
				{
					eventName = "AcceptedHomeInviteNo: Click",
					callback  = AcceptedNo
				});
			}

			if (UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout") != null)
			{
				UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
				UIManager.Instance.InsertFrontFrameAt((UIFrame)inviteLayout, 0);
				inviteLayout.eventHandling = (uint)UIWidget.EventHandling.All;
				inviteLayout.visible = true;
				
				UIWidget acceptedWindow = inviteLayout.FindWidget("AcceptedWindow");
				acceptedWindow.visible = true;
				UIWidget decline = inviteLayout.FindWidget("Decline");
				decline.visible = false;
				UIWidget accepted = inviteLayout.FindWidget("AcceptWindow");
				accepted.visible = false;
				
				acceptedWindow.BringToFront();
				
				UITextArea panel = acceptedWindow.FindWidget("Text") as UITextArea;
				panel.text = acceptMessage;
				
				UIWidget header = inviteLayout.FindWidget("Header");
				header.BringToFront ();				
			}
		}
	}

	/// <summary>
	/// Ons the click callback.
	/// </summary>
	private void onClickCallback()
	{
		UIWidget window = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (window != null)
		{
			window.DestroySelf();
		}
	}
	
	/// <summary>
	/// Ons the close callback.
	/// </summary>
	private void onCloseCallback()
	{
		UIWidget window = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (window != null)
		{
			window.DestroySelf();
		}
	}
	
	
	/// <summary>
	/// Rejected the home invite.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='pid'>
	/// Pid.
	/// </param>
	private void RejectedHomeInvite(GSFOID pid, string name, float delay)
	{
        if (AWLoadingScreen.isActive)
		{
			return;
		}
        if (UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout") != null)
        {
            UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
			UIManager.Instance.InsertFrontFrameAt ((UIFrame)inviteLayout, 0);
            // Uses Children event handling here, while the accept dialogs use All.
            inviteLayout.eventHandling = (uint)UIWidget.EventHandling.Children;
            inviteLayout.visible = true;
			
            UIWidget decline = inviteLayout.FindWidget("Decline");
			decline.visible = false;
			// The "busy" text appears through USDelayedAppearance after the given delay, not
			// straight away.
			USDelayedAppearance anim = decline.AddScript<USDelayedAppearance>();
			anim.delay = delay;
			anim.root  = inviteLayout;
			
            UITextArea panel = decline.FindWidget("Text") as UITextArea;
			string rejectMessage = "Sorry, [PLAYERNAME] is busy.";
			rejectMessage = rejectMessage.Replace("[PLAYERNAME]", name);
			anim.AddFriend(Time.time, pid, panel, rejectMessage);

			UIWidget header = inviteLayout.FindWidget("Header");
			header.BringToFront();
			
			// Event registration is global and outlives the dialog, so an existing delegate is
			// reused and only its pid parameter is updated to point at the current friend.
			if (!EventReceiver.HasRegisteredEvent("DeclineHomeInvite: Click", typeof(EventDelegate)))
			{
				EventReceiver.RegisterEvent(new EventDelegate()
				{
					eventName = "DeclineHomeInvite: Click",
					callback  = Decline,
					param     = pid
				});
			}
			else
			{
				SetParamsForDelegate("DeclineHomeInvite: Click", pid);
			}
			
		}
	}
	
	/// <summary>
	/// Sets the parameters for the delegate.
	/// </summary>
	/// <param name='eventName'>
	/// Event name.
	/// </param>
	/// <param name='pid'>
	/// Pid.
	/// </param>
	private void SetParamsForDelegate(string eventName, GSFOID pid)
	{
		foreach (GameEvents e in EventReceiver.GetRegisteredEventList(eventName))
		{
			if (e is EventDelegate)
			{
				((EventDelegate)e).param = pid;
			}
		}
	}
	
	/// <summary>
	/// Displaies the invited by friend.
	/// </summary>
	/// <returns>
	/// The invited by friend.
	/// </returns>
	/// <param name='pid'>
	/// Pid.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	private void DisplayInvitedByFriend(GSFOID pid, string name, float timeAdjustment)
	{	
		// If any of these menus is open the player counts as busy, and incoming invites are
		// rejected.
		bool menuVisible = HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.HomeEdit | 
															 HUDManager.MenuState.ZoneMap | 
															 HUDManager.MenuState.RewardSequence |
		                                                     HUDManager.MenuState.Logout |
		                                                     HUDManager.MenuState.GameSettings |
		                                                     HUDManager.MenuState.HomeEdit |
		                                                     HUDManager.MenuState.Notification |
		                                                     HUDManager.MenuState.DressZing |
		                                                     HUDManager.MenuState.HomeShop |
		                                                     HUDManager.MenuState.Fishing |
		                                                     HUDManager.MenuState.FishingReward |
		                                                     HUDManager.MenuState.YardEdit |
		                                                     HUDManager.MenuState.AquariumEdit |
															 HUDManager.MenuState.WorldShop | 
		                                                     HUDManager.MenuState.NPCShop | 
		                                                     HUDManager.MenuState.MazeEdit |
		                                                     HUDManager.MenuState.LoadingScreen |
		                                                     HUDManager.MenuState.TaskDescription |
		                                                     HUDManager.MenuState.WheelGame |
                                                             HUDManager.MenuState.Trading |
                                                             HUDManager.MenuState.SteamStore |
                                                             HUDManager.MenuState.Task);
		
		UIFrame description = UIManager.Instance.root.FindWidget(TaskWindow.WINDOWS_FRAMES[TaskWindow.TaskWindowType.ShowBriefDescription]) as UIFrame;
		
		// If they are busy reject them...
        // If they can't see the players home because they need to finish the
        // tutorial first, dismiss the invitation until after the quest is completed.
		if (AWLoadingScreen.isActive || menuVisible || !ClientManager.Instance.player.isTutorialCompleted ||
		    QuestManager.Instance.isMultiplayerRunning || RewardSequenceAsyncManager.Instance.popupOpen ||
		    JournalManager.Instance.currentTab == Journal.Tabs.Registration ||
		    (description != null && description.visible) || homeInviteTimeOutDelay - timeAdjustment <= 2.0f)
		{
			mPlayerInviteStatus.Remove(pid);
			RejectHomeInvite(pid);
			// Once one invite is auto-rejected, every queued invite is rejected too, so none of
			// them pops up later while the player is still busy.
			RejectQueuedInvitations();
			return;
		}
		
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (inviteLayout != null) 
		{					
			UIWidget acceptWindow = inviteLayout.FindWidget("AcceptWindow");	
			if (acceptWindow != null)
			{
				// While an invite dialog is already showing, new invites are queued with their
				// arrival time instead of replacing it. NextQueuedInvitation later passes the
				// elapsed time as timeAdjustment.
				if (acceptWindow.visible)
				{
					ReceivedInvitation invitation;
					invitation.pid  = pid;
					invitation.name = name;
					invitation.time = Time.time;
					
					mReceivedInvitations.Enqueue(invitation);
					// Returns before the pid is removed from mPlayerInviteStatus, so a queued
					// invite still counts as pending.
					return;
				}
			}
			else
			{
                Debug.LogError("Could not find window within layout");
				return;
			}

		}
		else
		{
			Debug.LogError("Could not find layout");
			return;
		}
	
		// Register the accept...
		if (!EventReceiver.HasRegisteredEvent("AcceptHomeInvite: Click", typeof(EventDelegate))) 
		{
			EventReceiver.RegisterEvent(new EventDelegate()
			{
				eventName = "AcceptHomeInvite: Click",
				callback  = AcceptHomeInvite,
				param     = pid
			});
		}
		else 
		{
			SetParamsForDelegate("AcceptHomeInvite: Click", pid);
		}
		
		// Register the Reject...
		if (!EventReceiver.HasRegisteredEvent("RejectHomeInvite: Click", typeof(EventDelegate))) 
		{	
			EventReceiver.RegisterEvent(new EventDelegate() 
			{
				eventName = "RejectHomeInvite: Click",
				callback  = RejectHomeInvite,
				param     = pid
			});
		}
		else
		{
			SetParamsForDelegate("RejectHomeInvite: Click", pid);
		}
		
		// Remove from pending invites...
		mPlayerInviteStatus.Remove( pid );
		
		// Bring forward...		
		if (inviteLayout != null) 
		{
			UIManager.Instance.InsertFrontFrameAt ((UIFrame)inviteLayout, 0);
			inviteLayout.eventHandling = (uint)UIWidget.EventHandling.All;
			inviteLayout.visible = true;
			
			UIWidget acceptWindow = inviteLayout.FindWidget("AcceptWindow");
			acceptWindow.visible = true;
			
			UIWidget decline = inviteLayout.FindWidget("Decline");
			decline.visible = false;
			
			UIWidget accepted = inviteLayout.FindWidget("AcceptedWindow");
			accepted.visible = false;
	
			USFadeOut animator = acceptWindow.AddScript<USFadeOut>();
			// The fade-out delay is the time left in the invite window. An invite shown 10 seconds
			// after it arrived fades after 30 - 10 = 20 seconds.
			animator.delay = homeInviteTimeOutDelay - timeAdjustment;
            animator.doneFade = DoneFadeRejection;
			acceptWindow.BringToFront();		
			
			UITextArea panel = acceptWindow.FindWidget("Text") as UITextArea;
			if (panel == null)
			{            
				Debug.LogError("PANEL IS NULL");
			}

			string playerInvitesToHome = "[PLAYERNAME] has invited you to their home!  Would you like to go?";
			playerInvitesToHome = playerInvitesToHome.Replace("[PLAYERNAME]", name);
			panel.text = playerInvitesToHome;
			inviteLayout.visible = true;
			
			UIWidget header = inviteLayout.FindWidget("Header");
			if (header == null)
			{
				Debug.LogError("HEADER IS NULL");
			}
			
			header.BringToFront();
		}
	}

	/// <summary>
	/// Dones the fade rejection. 
	/// </summary>
	private void DoneFadeRejection()
	{
		UIWidget window = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (window != null)
		{
			window.DestroySelf();
		}
		// A timed-out invite is rejected using playerInviteId, not the pid of the invite that was
		// shown.
		RejectHomeInvite(playerInviteId);
	}
	
	/// <summary>
	/// Decline the specified param.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void Decline(System.Object param)
	{
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if (inviteLayout != null)
		{		
			UIWidget accepted = inviteLayout.FindWidget("Decline");
			accepted.visible = false;
		}
		mPlayerInviteStatus.Remove(param as GSFOID);
	}
	
	/// <summary>
	/// Accepteds the no.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void AcceptedNo(System.Object param)
	{
		mPlayerInviteStatus.Remove( param as GSFOID );
		
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if ( inviteLayout != null )
		{
			inviteLayout.DestroySelf ();
		}
	}
	
	/// <summary>
	/// Accepteds the yes.
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void AcceptedYes(System.Object param)
	{
		mPlayerInviteStatus.Remove( param as GSFOID );
		
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if ( inviteLayout != null )
		{
			inviteLayout.DestroySelf ();
		}
		
		HUDManager.Instance.CloseWindows(true);
		USResumePlayer.ResumePlayer();
        if (!QuestManager.Instance.isMultiplayerRunning)
        {
            MazeManager.Instance.firstEntry = true;
            ZoneManager.Instance.TravelToHomeYard(true, null);
        }
	}
	
	/// <summary>
	/// Accepts the home invite.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void AcceptHomeInvite(System.Object param)
	{
		mPlayerInviteStatus.Remove( param as GSFOID );
		
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if ( inviteLayout != null )
		{
			inviteLayout.DestroySelf ();
		}
		
		HUDManager.Instance.CloseWindows(true);
		USResumePlayer.ResumePlayer();
		GSFOID friendOid = param as GSFOID;	
		// Resolves to the GSFOID overload, which does the travel and the server call. This object
		// overload only does the local cleanup.
		AcceptHomeInvite(friendOid);
        // Accepting one invite rejects every other queued invite, because the player is leaving.
        RejectQueuedInvitations();
	}
	
	/// <summary>
	/// Rejects the home invite.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private void RejectHomeInvite(System.Object param)
	{

		mPlayerInviteStatus.Remove( param as GSFOID );
		
		UIWidget inviteLayout = UIManager.Instance.root.FindWidget("root uiwidget Home_Invite_Layout");
		if ( inviteLayout != null )
		{
			inviteLayout.DestroySelf ();
		}
		
		GSFOID friendOid = param as GSFOID;
		// Calls the GSFOID overload, which sends the rejection to the server. This overload only
		// clears local state and the dialog.
		RejectHomeInvite(friendOid);
		// After one invite is rejected, the next queued invite, if any, is shown in its place.
		NextQueuedInvitation();
	}
	
	/// <summary>
	/// Rejects any invitations that are queued.
	/// </summary>
	private void RejectQueuedInvitations()
	{
		while (mReceivedInvitations.Count > 0)
		{
			ReceivedInvitation invitation = mReceivedInvitations.Dequeue();
			mPlayerInviteStatus.Remove(invitation.pid);
			RejectHomeInvite(invitation.pid);
		}
	}
	
	/// <summary>
	/// Nexts the queued invitation.
	/// </summary>
	private void NextQueuedInvitation()
	{
		if (mReceivedInvitations.Count > 0) 
		{
			ReceivedInvitation invitation = mReceivedInvitations.Dequeue();
			// The elapsed time since queuing is passed as the delay, so the layout load is
			// deferred by that amount. DisplayInvitedByFriend also uses it as timeAdjustment to
			// shorten the dialog's remaining time.
			Instance.InviteFriend(InviteStatus.Invite, invitation.pid, invitation.name, Time.time - invitation.time);
		}
	}
	
	/// <summary>
	/// Invite status.
	/// </summary>
	public enum InviteStatus
	{
		Invite = 0, // You received an invite to someone's home.
		Accepted = 1, // You invited someone and they accepted it.
		Rejected = 2 // You invited someone and they rejected it.
	}
	#endregion

	#region Helper Functions

	/// <summary>
	/// Rejects the home invite.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='oid'>
	/// Oid.
	/// </param>
	public void RejectHomeInvite(GSFOID oid)
	{
		Instance.InviteHome(oid, false, false, false);
	}
	
	/// <summary>
	/// Accepts the home invite.
	/// </summary>
	/// <returns>
	/// The home invite.
	/// </returns>
	/// <param name='oid'>
	/// Oid.
	/// </param>
	public void AcceptHomeInvite(GSFOID oid)
	{
        // While a multiplayer quest runs, an accept is sent to the server as a decline (accept
        // false) and the player does not travel.
        if (!QuestManager.Instance.isMultiplayerRunning)
        {
            // Travel is skipped when the player is already in that player's yard, but the
            // acceptance is still sent.
            if (oid != ZoneManager.Instance.yardPlayerId)
            {
                MazeManager.Instance.firstEntry = true;
                ZoneManager.Instance.TravelToHomeYard(oid, true, null);
            }
            
            Instance.InviteHome(oid, true, false, false);
        }
        else
        {
            Instance.InviteHome(oid, false, false, false);
        }
	}

	/// <summary>
	/// Accepts the invite home request.
	/// </summary>
	/// <returns>
	/// The invite home request.
	/// </returns>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='efa'>
	/// Efa.
	/// </param>
	public void AcceptInviteHomeRequest( System.Object obj, EventArgs efa )
	{
		ScriptEventArgs<Notification> notify = efa as ScriptEventArgs<Notification>;
		Notification notification = notify.value;
		AcceptHomeInvite( notification.fromPlayerId );
	}
	
	/// <summary>
	/// Declines the invite home request.
	/// </summary>
	/// <returns>
	/// The invite home request.
	/// </returns>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='efa'>
	/// Efa.
	/// </param>
	public void DeclineInviteHomeRequest( System.Object obj, EventArgs efa )
	{ 
		ScriptEventArgs<Notification> notify = efa as ScriptEventArgs<Notification>;
		Notification notification = notify.value;
		RejectHomeInvite( notification.fromPlayerId );
	}
	
	/// <summary>
	/// Accepts the friend request.
	/// </summary>
	/// <returns>
	/// The friend request.
	/// </returns>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='efa'>
	/// Efa.
	/// </param>
	public void AcceptFriendRequest( System.Object obj, EventArgs efa )
	{
		ScriptEventArgs<Notification> notify = efa as ScriptEventArgs<Notification>;
		Notification notification = notify.value;
		Instance.ManageFriendByPlayerId( notification.fromPlayerId, (int)MessageActionType.accept, string.Empty );
	}
	
	/// <summary>
	/// Declines the friend request.
	/// </summary>
	/// <returns>
	/// The friend request.
	/// </returns>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='efa'>
	/// Efa.
	/// </param>
	public void DeclineFriendRequest( System.Object obj, EventArgs efa )
	{
		ScriptEventArgs<Notification> notify = efa as ScriptEventArgs<Notification>;
		Notification notification = notify.value;
		Instance.ManageFriendByPlayerId( notification.fromPlayerId, (int)MessageActionType.reject, string.Empty );
	}
	
	/// <summary>
	/// Handles.
	/// </summary>
	/// <returns>
	/// The decline.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public void FriendRequestDeclineHandler(GSFOID id)
	{
		Instance.ManageFriendByPlayerId(id, (int)MessageActionType.reject, string.Empty);
	}

	/// <summary>
	/// Refreshs the notification list handler.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	private void RefreshNotificationListHandler(GSFOID id)
	{
	}
	#endregion
		
	#region GSFServices error handler
	
	/// <summary>
	/// Error handler.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	protected override void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		if (response.AppCode == (int)GSFErrorCodes.UserServiceErrors.FRIEND_REQUEST_RECEIVED)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, " Friend Request already received; this request is not sent out.");
		}	
		else if (response.AppCode == (int)GSFErrorCodes.UserServiceErrors.FRIEND_REQUEST_PENDING)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, " Friend Request already sent to this player.");
		}
		else if (response.AppCode == 292)
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, " This player already has the maximum allowed number of friends.");
		}
		// Custom dialogs for known app codes are shown, and the base handler still runs for every
		// error.
		base.ErrorHandler(session, response, request, new Object[]{});
	}
	#endregion
	
	#region Suggested Friends
	
	/// <summary>
	/// Gets the suggested friends request handler.
	/// </summary>
	/// <param name='session'>
	/// Session.
	/// </param>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='viewContext'>
	/// View context.
	/// </param>
	private void GetSuggestedFriendsRequestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params Object[] viewContext)
	{
		GSFListFindablePlayersSvc.GSFResponse detailsStatus = (GSFListFindablePlayersSvc.GSFResponse)response.Body;
		List<GSFOtherPlayerDetails> players = detailsStatus.players;
		
		foreach (GSFOtherPlayerDetails playerDetail in players)
		{
			// Avatar data with a model is cached by avatar oid. Later entries that lack a model
			// are filled in from that cache.
			if (playerDetail.playerAvatar.avatar.model != null)
			{
				if (!avatars.ContainsKey (playerDetail.playerAvatar.avatar.oid))
				{
					avatars.Add (playerDetail.playerAvatar.avatar.oid, playerDetail.playerAvatar);
				}
			}
			else
			{
				if (avatars.ContainsKey (playerDetail.playerAvatar.avatar.oid))
				{
					playerDetail.playerAvatar = avatars [playerDetail.playerAvatar.avatar.oid];
				}
			}
		}
		List<GSFOID> onlineStatuses = detailsStatus.onlineStatuses;
		PlayerDetailsStatus details = new PlayerDetailsStatus(players, onlineStatuses);
		NotificationService<PlayerDetailsStatus>.Notify("SuggestedFriendListUpdateEvent", details);
	}
	
	#endregion

	/// <summary>
	/// The received invitation struct.
	/// </summary>
	private struct ReceivedInvitation
	{
		public GSFOID pid;
		public string name;
		public float  time;
	}

	/// <summary>
	/// A FIFO of invites that arrived while another invite dialog was open. It is emptied by
	/// rejecting them or replaying them one at a time.
	/// </summary>
	private Queue<ReceivedInvitation> mReceivedInvitations = new Queue<ReceivedInvitation>();
}

/*
 * Runs the client side of a group quest session over the server quest services, keeping the
 * current quest, player-quest id and building id between asynchronous calls. A session starts with
 * SetLFGContext, which joins an invited player quest, or GetLFGContext, which finds a quest from a
 * parent object and creates a player quest for it. Both may also enter a location building before
 * they report back. Every later operation first checks the stored quest state, and if it is
 * missing it logs an error and calls back with nulls at once. Otherwise it stores the caller's
 * callback in its own field, and the matching success or error handler later calls that field with
 * the stored state, or with nulls and false. Server notifications are passed on through the
 * callbacks given to SetEventHandlers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClientLFGManager
{
	/// <summary>
	/// Used by several operations; on success it gets the stored quest and player-quest id, and on
	/// failure it gets two nulls.
	/// </summary>
	public delegate void ClientLFGCallback(GSFQuest quest, GSFOID playerQuestId);
	/// <summary>
	/// The three flags come from the accept response on success; on any failure all three are false
	/// and both ids are null.
	/// </summary>
	public delegate void ClientLFGAcceptCallback(GSFQuest quest, GSFOID playerQuestId, bool isAccepted, bool canStart, bool canPlay);
	public delegate void ClientLFGStartCallback(GSFQuest quest, GSFOID playerQuestId, bool isStarted);
	/// <summary>
	/// CompleteQuestHandler fills the bool from the response's completion flag and the list from
	/// its award set; on failure they are false and null.
	/// </summary>
	public delegate void ClientLFGCompleteCallback(GSFQuest quest, GSFOID playerQuestId, bool isStarted, List<GSFQuestAwardElement> awards);
	/// <summary>
	/// The handlers fill senderId from fromPlayerId, questId from objectId2 and playerQuestId from
	/// objectId of the notification.
	/// </summary>
	public delegate void ClientLFGEventCallback(GSFOID senderId, GSFOID questId, GSFOID playerQuestId, NotificationTypes eventType);
	/// <summary>
	/// The handlers pass the notify body's pid, templateId and instanceId, in that order.
	/// </summary>
	public delegate void ClientLFGObjectCallback(GSFOID senderId, GSFOID itemId, GSFOID playerItemId, ObjectEvent eventType);
	/// <summary>
	/// Gets true only when the building service answers ExitBuilding; it gets false on an error or
	/// when the preconditions fail.
	/// </summary>
	public delegate void ClientLFGBuildingCallback(bool success);
	
	/// <summary>
	/// Says which of the three object notifications produced a call to the object callback.
	/// </summary>
	public enum ObjectEvent
	{
		Add,
		ChangeState,
		Remove
	}
	
	/// <summary>
	/// Keeps SetEventHandlers from adding the listeners twice, and RemoveEventHandlers from
	/// removing listeners that were never added.
	/// </summary>
	private bool mEventsHandled;
	private GSFQuest mQuest;
	private GSFOID mPlayerQuestId;
	/// <summary>
	/// Set from enter-building responses and cleared on building errors; ExitBuilding does nothing
	/// unless it is non-null.
	/// </summary>
	private GSFOID mBuildingId;
	/// <summary>
	/// Each operation has its own callback field, read when the server answers. Calling the same
	/// operation again before the first answer arrives replaces the field, so both answers go to
	/// the newer callback.
	/// </summary>
	private ClientLFGCallback mSetLFGContextCallback;
	private ClientLFGCallback mGetLFGContextCallback;
	private ClientLFGCallback mSendInvitationsCallback;
	private ClientLFGCallback mAddQuestItemCallback;
	private ClientLFGCallback mAbandonQuestCallback;
	private ClientLFGCallback mAcceptQuestTransactionCallback;
	private ClientLFGCallback mFinalizeQuestTransactionCallback;
	private ClientLFGAcceptCallback mAcceptQuestCallback;
	private ClientLFGStartCallback mStartQuestCallback;
	private ClientLFGCompleteCallback mCompleteQuestCallback;
	private ClientLFGEventCallback mEventCallback;
	private ClientLFGObjectCallback mObjectCallback;
	private ClientLFGBuildingCallback mBuildingCallback;


	public ClientLFGManager() {}

	public GSFQuest quest
	{
		get
		{
			return(mQuest);
		}
	}
	
	public GSFOID playerQuestId
	{
		get
		{
			return(mPlayerQuestId);
		}
	}
	
	/// <summary>
	/// This is the current zone's oid. With no current zone it falls back to the maze manager's
	/// player id. Most quest service calls below take this value.
	/// </summary>
	public GSFOID zoneId
	{
		get
		{
			return(ZoneManager.Instance.currentZone == null ?
				MazeManager.Instance.playerId : ZoneManager.Instance.currentZone.oid);
		}
	}

	/// <summary>
	/// The two callbacks are replaced on every call, but the listeners are added only on the first
	/// call after construction or after RemoveEventHandlers.
	/// </summary>
	public void SetEventHandlers(ClientLFGEventCallback eventCallback, ClientLFGObjectCallback objectCallback)
	{
		mEventCallback = eventCallback;
		mObjectCallback = objectCallback;
	
		if (!mEventsHandled)
		{
			mEventsHandled = true;
			
			NotificationService<Notification>.AddListener("QuestStartEvent", QuestStartHandler);
			NotificationService<Notification>.AddListener("QuestInvitationEvent", QuestInvitationHandler);
			NotificationService<Notification>.AddListener("NewPlayerJoinedEvent", NewPlayerJoinedHandler);
			NotificationService<Notification>.AddListener("MinPlayersToStartEvent", MinPlayersToStartHandler);
			NotificationService<Notification>.AddListener("PlayerLeftEvent", PlayerLeftHandler);
			NotificationService<Notification>.AddListener("TransactionAcceptedEvent", TransactionAcceptedHandler);
			NotificationService<Notification>.AddListener("TransactionCompletedEvent", TransactionCompletedHandler);
			NotificationService<Notification>.AddListener("QuestCompletedEvent", QuestCompletedHandler);
			
			NotificationService<GSFClientNotify>.AddListener("GSFAddObjectNotify", AddObjectHandler);
        	NotificationService<GSFClientNotify>.AddListener("GSFChangeObjectNotify", ChangeObjectStateHandler);
        	NotificationService<GSFClientNotify>.AddListener("GSFRemoveObjectNotify", RemoveObjectHandler);
		}
	}
	
	/// <summary>
	/// Only the listeners are removed; the stored callbacks stay in place but no longer receive
	/// events until SetEventHandlers runs again.
	/// </summary>
	public void RemoveEventHandlers()
	{
		if (mEventsHandled)
		{
			mEventsHandled = false;
			
			NotificationService<Notification>.RemoveListener("QuestStartEvent", QuestStartHandler);
			NotificationService<Notification>.RemoveListener("QuestInvitationEvent", QuestInvitationHandler);
			NotificationService<Notification>.RemoveListener("NewPlayerJoinedEvent", NewPlayerJoinedHandler);
			NotificationService<Notification>.RemoveListener("MinPlayersToStartEvent", MinPlayersToStartHandler);
			NotificationService<Notification>.RemoveListener("PlayerLeftEvent", PlayerLeftHandler);
			NotificationService<Notification>.RemoveListener("TransactionAcceptedEvent", TransactionAcceptedHandler);
			NotificationService<Notification>.RemoveListener("TransactionCompletedEvent", TransactionCompletedHandler);
			NotificationService<Notification>.RemoveListener("QuestCompletedEvent", QuestCompletedHandler);
			
			NotificationService<GSFClientNotify>.RemoveListener("GSFAddObjectNotify", AddObjectHandler);
        	NotificationService<GSFClientNotify>.RemoveListener("GSFChangeObjectNotify", ChangeObjectStateHandler);
        	NotificationService<GSFClientNotify>.RemoveListener("GSFRemoveObjectNotify", RemoveObjectHandler);
		}
	}
	
	/// <summary>
	/// The given player-quest id is kept, while the quest and building are cleared. The callback
	/// fires from GetInvitedPlayerQuestHandler or from an invited-building handler once the server
	/// answers.
	/// </summary>
	public void SetLFGContext(GSFOID playerId, GSFOID playerQuestId, ClientLFGCallback callback)
	{
		mSetLFGContextCallback = callback;
		
		mQuest = null;
		mPlayerQuestId = playerQuestId;
		mBuildingId = null;
		
		QuestManager.Instance.GetInvitedPlayerQuest(playerId, playerQuestId, zoneId,
			GetInvitedPlayerQuestHandler, GetInvitedPlayerQuestErrorHandler);
	}
	
	/// <summary>
	/// All three ids are cleared before the chain runs. GetQuestFromParent leads to CreateQuest
	/// and, for a location quest, to EnterBuilding; only then does the callback fire. Failures in
	/// the first two steps go to GetLFGContextErrorHandler.
	/// </summary>
	public void GetLFGContext(GSFOID parentID, string parentHierarchy, ClientLFGCallback callback)
	{
		mGetLFGContextCallback = callback;
		
		mQuest = null;
		mPlayerQuestId = null;
		mBuildingId = null;
		
		QuestManager.Instance.GetQuestFromParent(parentID, parentHierarchy,
			GetQuestFromParentHandler, GetLFGContextErrorHandler);
	}
	
	/// <summary>
	/// Only the player-quest id is required here, not the quest. The callback is optional, and when
	/// it is null neither the failure path nor the server handlers call it.
	/// </summary>
	public void SendQuestInvitations(List<GSFOID> playerIds, ClientLFGCallback callback = null)
	{
		if (mPlayerQuestId != null)
		{
			mSendInvitationsCallback = callback;
			
			QuestManager.Instance.SendQuestInvitations(mPlayerQuestId, playerIds,
				SendQuestInvitationsHandler, SendQuestInvitationsErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to send invitations before creating player quest");
			if (callback != null)
			{
				callback(null, null);
			}
		}
	}
	
	/// <summary>
	/// Needs a quest and player-quest id set up by one of the context calls; the answer arrives in
	/// AcceptQuestHandler or AcceptQuestErrorHandler.
	/// </summary>
	public void AcceptQuest(ClientLFGAcceptCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mAcceptQuestCallback = callback;
			
			QuestManager.Instance.AcceptQuest(mPlayerQuestId, mQuest.oid, zoneId,
				AcceptQuestHandler, AcceptQuestErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to accept player quest before creating it");
			if (callback != null)
			{
				callback(null, null, false, false, false);
			}
		}
	}
	
	/// <summary>
	/// Same precondition as AcceptQuest; the fourth argument to the service is passed as null.
	/// </summary>
	public void StartQuest(ClientLFGStartCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mStartQuestCallback = callback;
			
			QuestManager.Instance.StartQuest(mPlayerQuestId, mQuest.oid, zoneId, null,
				StartQuestHandler, StartQuestErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to start player quest before creating it");
			if (callback != null)
			{
				callback(null, null, false);
			}
		}
	}
	
	/// <summary>
	/// Only the item id and count vary; the other arguments are fixed nulls and default
	/// GSFObjectPosition values.
	/// </summary>
	public void AddQuestItem(GSFOID itemId, int count, ClientLFGCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mAddQuestItemCallback = callback;
			
			QuestManager.Instance.AddQuestItem(mPlayerQuestId, mQuest.oid, null, itemId, count, null, zoneId, new GSFObjectPosition(),
				null, null, null, new GSFObjectPosition(), AddQuestItemHandler, AddQuestItemErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to add quest item before creating player quest");
			if (callback != null)
			{
				callback(null, null);
			}
		}
	}
	
	/// <summary>
	/// transactionType is passed to the service unchanged; success reports the stored quest state,
	/// failure reports nulls.
	/// </summary>
	public void AcceptQuestTransaction(string transactionType, ClientLFGCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mAcceptQuestTransactionCallback = callback;
			
			QuestManager.Instance.AcceptQuestTransaction(mPlayerQuestId, mQuest.oid, zoneId, transactionType,
				AcceptQuestTransactionHandler, AcceptQuestTransactionErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to accept quest transaction before creating player quest");
			if (callback != null)
			{
				callback(null, null);
			}
		}
	}
	
	/// <summary>
	/// The callback may be omitted; its handlers check for null before calling it.
	/// </summary>
	public void FinalizeQuestTransaction(string transactionType, ClientLFGCallback callback = null)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mFinalizeQuestTransactionCallback = callback;
			
			QuestManager.Instance.FinalizeQuestTransaction(mPlayerQuestId, mQuest.oid, zoneId, transactionType,
				FinalizeQuestTransactionHandler, FinalizeQuestTransactionErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to finalize quest transaction before creating player quest");
			if (callback != null)
			{
				callback(null, null);
			}
		}
	}
	
	/// <summary>
	/// The complete callback receives the response's completion flag and awards, or false and null
	/// on failure.
	/// </summary>
	public void CompleteQuest(ClientLFGCompleteCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mCompleteQuestCallback = callback;
			
			QuestManager.Instance.CompleteQuest(mPlayerQuestId, mQuest.oid, zoneId,
				CompleteQuestHandler, CompleteQuestErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to complete player quest before creating it");
			if (callback != null)
			{
				callback(null, null, false, null);
			}
		}
	}
	
	/// <summary>
	/// A successful abandon clears the quest and player-quest id after the callback runs, so later
	/// operations fail their precondition until a new context is set. A failed abandon keeps them.
	/// </summary>
	public void AbandonQuest(ClientLFGCallback callback)
	{
		if (mQuest != null && mPlayerQuestId != null)
		{
			mAbandonQuestCallback = callback;
			
			// The fourth argument to the service is always false here.
			QuestManager.Instance.AbandonQuest(mPlayerQuestId, mQuest.oid, zoneId, false,
				AbandonQuestHandler, AbandonQuestErrorHandler);
		}
		else
		{
			Debugger.LogError("Trying to abandon player quest before creating it");
			if (callback != null)
			{
				callback(null, null);
			}
		}
	}
	
	/// <summary>
	/// Leaving is done through the enter-building service. Without a building id or a player
	/// controller it clears mBuildingId and reports false at once.
	/// </summary>
	public void ExitBuilding(ClientLFGBuildingCallback callback)
	{
		if (mBuildingId != null && PlayerController.Instance != null)
		{
			mBuildingCallback = callback;
			
			GSFPosition position = AffinityConversion.ToAffinityPosition(PlayerController.Instance.position);
			GSFQth rotation = AffinityConversion.ToAffinityQth(PlayerController.Instance.rotation);
			// A building id is sent only when there is no current zone; otherwise the request
			// carries null.
			GSFOID buildingID = (ZoneManager.Instance.currentZone == null) ? ZoneManager.Instance.currentBuildingId : null;
			
			ZoneManager.Instance.UserServiceCall(GSFServices.EnterBuildingSvc,
				new GSFEnterBuildingSvc.GSFRequest(zoneId, buildingID, position, rotation),
				ExitBuildingHandler, ExitBuildingErrorHandler);
		}
		else
		{
			mBuildingId = null;
			if (callback != null)
			{
				callback(false);
			}
		}
	}
	
	/// <summary>
	/// None of the eight quest notification handlers filter by quest; each forwards every non-null
	/// message with its own NotificationTypes value.
	/// </summary>
	private void QuestStartHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.QuestStarted);
		}
	}
	
	private void QuestInvitationHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.SendQuestInvite);
		}
	}
	
	private void NewPlayerJoinedHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.NewPlayerJoined);
		}
	}
	
	private void MinPlayersToStartHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.MinPlayersToStartReached);
		}
	}
	
	private void PlayerLeftHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.PlayerLeftQuest);
		}
	}
	
	private void TransactionAcceptedHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.TransactionAccepted);
		}
	}
	
	private void TransactionCompletedHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.TransactionCompleted);
		}
	}
	
	private void QuestCompletedHandler(Notification message)
	{
		if (mEventCallback != null && message != null)
		{
			mEventCallback(message.fromPlayerId, message.objectId2, message.objectId, NotificationTypes.QuestCompleted);
		}
	}
	
	/// <summary>
	/// Unlike the quest events, the object notifications are forwarded only when the body's lid
	/// equals the stored player-quest id.
	/// </summary>
	private void AddObjectHandler(GSFClientNotify message)
	{
		if (mObjectCallback!= null && message != null)
		{
			// The cast assumes the body of this notify is the add-object request type.
			GSFAddObjectNotify.GSFRequest messageBody = (GSFAddObjectNotify.GSFRequest)message.Body;
			if (messageBody.lid == mPlayerQuestId)
			{
				mObjectCallback(messageBody.pid, messageBody.templateId, messageBody.instanceId, ClientLFGManager.ObjectEvent.Add);
			}
		}
	}
	
	private void ChangeObjectStateHandler(GSFClientNotify message)
	{
		if (mObjectCallback!= null && message != null)
		{
			GSFChangeObjectNotify.GSFRequest messageBody = (GSFChangeObjectNotify.GSFRequest)message.Body;
			if (messageBody.lid == mPlayerQuestId)
			{
				mObjectCallback(messageBody.pid, messageBody.templateId, messageBody.instanceId, ClientLFGManager.ObjectEvent.ChangeState);
			}
		}
	}
	
	private void RemoveObjectHandler(GSFClientNotify message)
	{
		if (mObjectCallback!= null && message != null)
		{
			GSFRemoveObjectNotify.GSFRequest messageBody = (GSFRemoveObjectNotify.GSFRequest)message.Body;
			if (messageBody.lid == mPlayerQuestId)
			{
				mObjectCallback(messageBody.pid, messageBody.templateId, messageBody.instanceId, ClientLFGManager.ObjectEvent.Remove);
			}
		}
	}
	
	/// <summary>
	/// On success the quest is stored, but the player-quest id stays as SetLFGContext set it. For a
	/// location quest, that id is sent as the building to enter, and the callback waits for the
	/// invited-building handlers.
	/// </summary>
	private void GetInvitedPlayerQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFGetInvitedPlayerQuestSvc.GSFResponse resp = (GSFGetInvitedPlayerQuestSvc.GSFResponse)response.Body;
        if (resp.playerQuest != null && resp.playerQuest.quest != null)
		{
			mQuest = resp.playerQuest.quest;
			
			if (resp.isLocation)
			{
				// The player's current pose is converted to the service's position and rotation
				// types for the enter request.
				GSFPosition position = AffinityConversion.ToAffinityPosition(PlayerController.Instance.position);
				GSFQth rotation = AffinityConversion.ToAffinityQth(PlayerController.Instance.rotation);
			
				ZoneManager.Instance.UserServiceCall(GSFServices.EnterBuildingSvc,
				new GSFEnterBuildingSvc.GSFRequest(zoneId, mPlayerQuestId, position, rotation),
				EnterInvitedBuildingHandler, EnterInvitedBuildingErrorHandler);
			}
			else if (mSetLFGContextCallback != null)
			{
				mSetLFGContextCallback(mQuest, mPlayerQuestId);
			}
		}
		else
		{
			// A response without a player quest, or with a player quest that has no quest, is
			// treated as a failure, and the caller gets nulls.
			Debugger.LogError("Null quest returned by server");
			if (mSetLFGContextCallback != null)
			{
				mSetLFGContextCallback(null, null);
			}
		}
	}
	
	private void GetInvitedPlayerQuestErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		// A service error reports the same nulls as an empty response, with the error text logged.
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mSetLFGContextCallback != null)
		{
			mSetLFGContextCallback(null, null);
		}
	}
	
	/// <summary>
	/// First step of GetLFGContext: stores the quest and asks the server to create a player quest
	/// for it, sharing the same error handler.
	/// </summary>
	private void GetQuestFromParentHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFGetQuestFromParentSvc.GSFResponse resp = (GSFGetQuestFromParentSvc.GSFResponse)response.Body;
        if (resp.quest != null)
		{
			mQuest = resp.quest;
			QuestManager.Instance.CreateQuest(mQuest.oid, CreateQuestHandler, GetLFGContextErrorHandler);
		}
		else
		{
			Debugger.LogError("Null quest returned by server");
			if (mGetLFGContextCallback != null)
			{
				mGetLFGContextCallback(null, null);
			}
		}
	}
	
	/// <summary>
	/// Stores the new player-quest id. A location quest then enters the building named by that id
	/// before the caller is told.
	/// </summary>
	private void CreateQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFCreateQuestSvc.GSFResponse resp = (GSFCreateQuestSvc.GSFResponse)response.Body;
        if (resp.playerQuestId != null)
		{
			mPlayerQuestId = resp.playerQuestId;
			
			if (resp.isLocation)
			{
				GSFPosition position = AffinityConversion.ToAffinityPosition(PlayerController.Instance.position);
				GSFQth rotation = AffinityConversion.ToAffinityQth(PlayerController.Instance.rotation);
			
				ZoneManager.Instance.UserServiceCall(GSFServices.EnterBuildingSvc,
				new GSFEnterBuildingSvc.GSFRequest(zoneId, mPlayerQuestId, position, rotation),
				EnterBuildingHandler, EnterBuildingErrorHandler);
			}
			else if (mGetLFGContextCallback != null)
			{
				mGetLFGContextCallback(mQuest, mPlayerQuestId);
			}
		}
		else
		{
			// Leaves mQuest set from the previous step even though the caller receives nulls.
			Debugger.LogError("Null player quest returned by server");
			if (mGetLFGContextCallback != null)
			{
				mGetLFGContextCallback(null, null);
			}
		}
	}
	
	/// <summary>
	/// Shared by GetQuestFromParent and CreateQuest; either failure reports nulls to the
	/// GetLFGContext caller.
	/// </summary>
	private void GetLFGContextErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mGetLFGContextCallback != null)
		{
			mGetLFGContextCallback(null, null);
		}
	}
	
	/// <summary>
	/// Reads nothing from the response; success only means that the call returned without an error.
	/// </summary>
	private void SendQuestInvitationsHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		if (mSendInvitationsCallback != null)
		{
			mSendInvitationsCallback(mQuest, mPlayerQuestId);
		}
	}
	
	private void SendQuestInvitationsErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mSendInvitationsCallback != null)
		{
			mSendInvitationsCallback(null, null);
		}
	}
	
	/// <summary>
	/// Passes the response flags straight through together with the stored quest state.
	/// </summary>
	private void AcceptQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFAcceptQuestSvc.GSFResponse resp = (GSFAcceptQuestSvc.GSFResponse)response.Body;
		if (mAcceptQuestCallback != null)
		{
			mAcceptQuestCallback(mQuest, mPlayerQuestId, resp.isAccepted, resp.canStart, resp.canPlay);
		}
	}
	
	private void AcceptQuestErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mAcceptQuestCallback != null)
		{
			mAcceptQuestCallback(null, null, false, false, false);
		}
	}
	
	private void StartQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFStartQuestSvc.GSFResponse resp = (GSFStartQuestSvc.GSFResponse)response.Body;
		if (mStartQuestCallback != null)
		{
			mStartQuestCallback(mQuest, mPlayerQuestId, resp.isStarted);
		}
	}
	
	private void StartQuestErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mStartQuestCallback != null)
		{
			mStartQuestCallback(null, null, false);
		}
	}
	
	/// <summary>
	/// The response's isCompleted is passed as the callback's bool, and awardSet as its list.
	/// </summary>
	private void CompleteQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
        GSFCompleteQuestSvc.GSFResponse resp = (GSFCompleteQuestSvc.GSFResponse)response.Body;
		if (mCompleteQuestCallback != null)
		{
			mCompleteQuestCallback(mQuest, mPlayerQuestId, resp.isCompleted, resp.awardSet);
		}
	}
	
	private void CompleteQuestErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mCompleteQuestCallback != null)
		{
			mCompleteQuestCallback(null, null, false, null);
		}
	}
	
	/// <summary>
	/// Like the invitation handler, it reports the stored state without reading the response.
	/// </summary>
	private void AddQuestItemHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		if (mAddQuestItemCallback != null)
		{
			mAddQuestItemCallback(mQuest, mPlayerQuestId);
		}
	}
	
	private void AddQuestItemErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mAddQuestItemCallback != null)
		{
			mAddQuestItemCallback(null, null);
		}
	}
	
	private void AcceptQuestTransactionHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		if (mAcceptQuestTransactionCallback != null)
		{
			mAcceptQuestTransactionCallback(mQuest, mPlayerQuestId);
		}
	}
	
	private void AcceptQuestTransactionErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mAcceptQuestTransactionCallback != null)
		{
			mAcceptQuestTransactionCallback(null, null);
		}
	}
	
	private void FinalizeQuestTransactionHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		if (mFinalizeQuestTransactionCallback != null)
		{
			mFinalizeQuestTransactionCallback(mQuest, mPlayerQuestId);
		}
	}
	
	private void FinalizeQuestTransactionErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mFinalizeQuestTransactionCallback != null)
		{
			mFinalizeQuestTransactionCallback(null, null);
		}
	}
	
	/// <summary>
	/// Entering the building completes GetLFGContext, and the response's building id becomes the
	/// one ExitBuilding needs.
	/// </summary>
	private void EnterBuildingHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFEnterBuildingSvc.GSFResponse resp = (GSFEnterBuildingSvc.GSFResponse)response.Body;
		mBuildingId = resp.buildingID;
				
		// The player's consumable items are refreshed after every building change, whether
		// entering or leaving.
		ConsumableItemsManager.Instance.UpdatePlayer(ClientManager.Instance.player.oid, false, true);
		if (mGetLFGContextCallback != null)
		{
			mGetLFGContextCallback(mQuest, mPlayerQuestId);
		}
	}
	
	/// <summary>
	/// The player quest is already created at this point, but the caller still receives nulls.
	/// </summary>
	private void EnterBuildingErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		
		mBuildingId = null;
		if (mGetLFGContextCallback != null)
		{
			mGetLFGContextCallback(null, null);
		}
	}
	
	/// <summary>
	/// Same as EnterBuildingHandler, but it completes SetLFGContext instead.
	/// </summary>
	private void EnterInvitedBuildingHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFEnterBuildingSvc.GSFResponse resp = (GSFEnterBuildingSvc.GSFResponse)response.Body;
		mBuildingId = resp.buildingID;
				
		ConsumableItemsManager.Instance.UpdatePlayer(ClientManager.Instance.player.oid, false, true);
		if (mSetLFGContextCallback != null)
		{
			mSetLFGContextCallback(mQuest, mPlayerQuestId);
		}
	}
	
	private void EnterInvitedBuildingErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		
		mBuildingId = null;
		if (mSetLFGContextCallback != null)
		{
			mSetLFGContextCallback(null, null);
		}
	}
	
	/// <summary>
	/// The id returned by the building service replaces mBuildingId.
	/// </summary>
	private void ExitBuildingHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFEnterBuildingSvc.GSFResponse resp = (GSFEnterBuildingSvc.GSFResponse)response.Body;
		mBuildingId = resp.buildingID;
				
		ConsumableItemsManager.Instance.UpdatePlayer(ClientManager.Instance.player.oid, false, true);
		if (mBuildingCallback != null)
		{
			mBuildingCallback(true);
		}
	}
	
	private void ExitBuildingErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		
		mBuildingId = null;
		if (mBuildingCallback != null)
		{
			mBuildingCallback(false);
		}
	}
	
	/// <summary>
	/// The callback sees the quest state before it is cleared.
	/// </summary>
	private void AbandonQuestHandler(GSFSession session, GSFResponseMessage response,
		GSFRequestMessage request, params object[] viewContext)
	{
		if (mAbandonQuestCallback != null)
		{
			mAbandonQuestCallback(mQuest, mPlayerQuestId);
		}
		// Clearing both ids makes every later quest operation take its failure path until a new
		// context is set, and stops object notifications being matched to the abandoned quest.
		mQuest = null;
		mPlayerQuestId = null;
	}
	
	private void AbandonQuestErrorHandler(GSFSession session, GSFErrorMessage error,
		GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
		if (mAbandonQuestCallback != null)
		{
			mAbandonQuestCallback(null, null);
		}
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// Singleton that applies server moderation actions to the client; one instance holds the cached
/// action table and the pending logged-out crisp data.
/// </summary>
public class CrispManager : BaseCommunicationManager
{
	public static readonly CrispManager Instance = new CrispManager();

	/// <summary>
	/// These codes are matched against GSFCrispAction.code, not against the crisp action id; the id
	/// is first resolved through the cached action list.
	/// </summary>
	private const int CRISP_ACTIONS_CODE_BANNED = 1;
	private const int CRISP_ACTIONS_CODE_SUSPENDED = 2;
	private const int CRISP_ACTIONS_CODE_SILENCED = 3;
	private const int CRISP_ACTIONS_CODE_WARNING = 4;
	private const int CRISP_ACTIONS_CODE_CUSTOM = 5;
	private const int CRISP_ACTIONS_CODE_DUPLICATED_SESSION = 6;
	private const int CRISP_ACTIONS_CODE_CREDITS_ADDED = 7;
	private const int CRISP_ACTIONS_CODE_UNSILENCED = 8;

	private const int CALL_GET_CRISP_ACTIONS = 299;
	private const int CALL_GET_PLAYER_CRISP_DATA = 354;
	private const int CALL_GET_CRISP_ACTIONS_FOR_NO_LOGIN_SESSION = 359;
	private const int CALL_PROCESS_CRISP_MESSAGE = 498;

	private const string CRISP_ACTION_EVENT = "CrispActionEvent";

	private List<GSFCrispAction> mCrispActions;
	private GSFCrispDataTO mCrispLogoutData;
	private DateTime? mServerTime;

	private WarningMessage msg;

	/// <summary>
	/// Starts true so the expiry check below shows no "no longer silenced" dialog unless a silence
	/// was shown in this session.
	/// </summary>
	private bool mUnSilenceAcknowledged = true;

	/// <summary>
	/// A null crispAction (actions not loaded or id unknown) shows nothing and still sends the
	/// confirm call, so that message is not shown again.
	/// </summary>
	public void HandleCrispAction(GSFCrispDataTO crispData, DateTime? serverTime)
	{
		GSFCrispAction crispAction = GetActionById(crispData.crispActionID);

		// if the crisp message has not been confirmed, then display it
		if (crispData.crispConfirmed == false)
		{
			// set the confirmed bit on backend so the message is only shown once
			ProcessCrispMessage();

			if (crispAction != null)
			{
				switch (crispAction.code)
				{
					case CRISP_ACTIONS_CODE_BANNED:
						PlayerController.ignoreInput = true; // disable player input
						msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You have been banned for a Terms Of Service violation.");
						// The logout callbacks are attached only once the dialog has loaded,
						// because DialogLoaded reads msg and sets its buttons.
						msg.OnLoaded = DialogLoaded;
						break;
					case CRISP_ACTIONS_CODE_SUSPENDED:
						// Suspension shows only while server time is before expiry; if either time
						// is null the case does nothing, and the expiry is shown in local time.
						if (serverTime != null && crispData.crispExpiryDate != null && serverTime < crispData.crispExpiryDate)
						{
							PlayerController.ignoreInput = true; // disable player input
							msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You have been suspended until " + crispData.crispExpiryDate.Value.ToLocalTime().ToString() + " for a Terms Of Service violation.");
							msg.OnLoaded = DialogLoaded;
						}
						break;
					case CRISP_ACTIONS_CODE_SILENCED:
						if (serverTime != null && crispData.crispExpiryDate != null && serverTime < crispData.crispExpiryDate)
						{
							// Cleared so the expiry check can show the unsilence notice once after
							// the silence ends.
							mUnSilenceAcknowledged = false;
							ChatManager.Instance.enabled = false;
							msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You have been silenced until " + crispData.crispExpiryDate.Value.ToLocalTime().ToString() + ". You will be unable to chat.");
						}
						break;
					case CRISP_ACTIONS_CODE_WARNING:
						msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "Warning: " + crispData.crispMessage);
						break;
					case CRISP_ACTIONS_CODE_CUSTOM:
						msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", crispData.crispMessage);
						break;
					// Duplicated session and credits added are known codes that do nothing here.
					case CRISP_ACTIONS_CODE_DUPLICATED_SESSION:
						break;
					case CRISP_ACTIONS_CODE_CREDITS_ADDED:
						break;
					case CRISP_ACTIONS_CODE_UNSILENCED:
						mUnSilenceAcknowledged = true;
						ChatManager.Instance.enabled = true;
						msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You are no longer silenced. You may now chat.");
						break;
				}
			}
		} 

		// unsilence player when expiry date has passed
		if (crispAction != null && crispAction.code == CRISP_ACTIONS_CODE_SILENCED)
		{
			if (serverTime != null && crispData.crispExpiryDate != null && serverTime >= crispData.crispExpiryDate)
			{
				ChatManager.Instance.enabled = true;
				
				if (!mUnSilenceAcknowledged)
				{
					mUnSilenceAcknowledged = true;
					msg = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You are no longer silenced. You may now chat.");
				}
			}
		}
	}

	/// <summary>
	/// Logged-out path: shows only ban and suspension text, with no logout hook and no confirm
	/// call, since there is no session to end.
	/// </summary>
	private void HandleCrispError(GSFCrispDataTO crispData, DateTime? serverTime)
	{
		GSFCrispAction crispAction = Instance.GetActionById(crispData.crispActionID);

		if (crispAction != null)
		{
			switch (crispAction.code)
			{
				case CRISP_ACTIONS_CODE_BANNED:
					MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You have been banned for a Terms Of Service violation.");
					break;
				case CRISP_ACTIONS_CODE_SUSPENDED:
					if (serverTime != null && crispData.crispExpiryDate != null && serverTime < crispData.crispExpiryDate)
					{
						MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "AW Admin", "You have been suspended until " + crispData.crispExpiryDate.Value.ToLocalTime().ToString() + " for a Terms Of Service violation.");
					}
					break;
			}
		}
	}

	/// <summary>
	/// Find crisp action by crisp id
	/// </summary>
	/// <param name="id">Id.</param>
	public GSFCrispAction GetActionById(GSFOID id)
	{
		// Returns null until one of the action lists has arrived; callers treat that as an unknown
		// action.
		if (mCrispActions == null)
		{
			Debugger.LogWarning("CRISP actions are not loaded!");
			return null;
		}

		foreach (GSFCrispAction action in mCrispActions)
		{
			if (id == action.oid)
			{
				return action;
			}
		}
		return null;
	}

	/// <summary>
	/// Both OK and close lead to logout, so a banned or suspended player cannot dismiss the dialog
	/// and keep playing.
	/// </summary>
	private void DialogLoaded()
	{
		msg.SetOnOKCallback(HandleLogoutButton);
		msg.SetOnCloseCallback(HandleLogoutButton);
	}

	private void HandleLogoutButton()
	{
		ClientManager.Instance.Logout();
		SyncManager.Instance.SyncLogout();
		
		// Tells the hosting web page to log out after the client and sync sessions end.
		UnityEngine.Application.ExternalCall("UnityCall", "logout");
	}

	/// <summary>
	/// Gets the crisp actions from the backend.
	/// </summary>
	public void GetCrispActions()
	{
		// if cached, then do not call backend
		if (mCrispActions == null)
		{
			UserServiceCall(CALL_GET_CRISP_ACTIONS, new GSFGetCrispActionsSvc.GSFRequest(), GetCrispActionsResponseHandler, ErrorHandler);
		}
	}

	/// <summary>
	/// Gets the crisp actions when user is not logged in
	/// </summary>
	/// <param name="playerId">Player ID</param>
	public void GetCrispActionsLoggedOut(GSFOID playerId)
	{
		if (mCrispActions == null)
		{
			UserServiceCall(CALL_GET_CRISP_ACTIONS_FOR_NO_LOGIN_SESSION, new GSFGetCrispActionsForNonLoggedInSessionSvc.GSFRequest(playerId), GetCrispActionsLoggedOutResponseHandler, ErrorHandler);
		}
	}

	/// <summary>
	/// Gets the player crisp data Logged out
	/// </summary>
	public void GetPlayerCrispDataLoggedOut()
	{
		UserServiceCall(CALL_GET_PLAYER_CRISP_DATA, new GSFGetPlayerCrispDataSvc.GSFRequest(ClientManager.currentUserName), GetPlayerCrispDataLoggedOutResponseHandler, ErrorHandler);
	}

	public void ProcessCrispMessage()
	{
		UserServiceCall(CALL_PROCESS_CRISP_MESSAGE, new GSFProcessCrispMessageSvc.GSFRequest(), ProcessCrispMessageResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// Gets the player crisp data.
	/// </summary>
	public void GetPlayerCrispData()
	{
		UserServiceCall(CALL_GET_PLAYER_CRISP_DATA, new GSFGetPlayerCrispDataSvc.GSFRequest(ClientManager.currentUserName), GetPlayerCrispDataResponseHandler, ErrorHandler);
	}


	/// <summary>
	/// Gets crisp actions from backend response handler
	/// </summary>
	/// <param name="session"></param>
	/// <param name="response"></param>
	/// <param name="request"></param>
	/// <param name="viewContext"></param>
	private void GetCrispActionsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetCrispActionsSvc.GSFResponse GSFResponse = (GSFGetCrispActionsSvc.GSFResponse)response.Body;
		mCrispActions = GSFResponse.crispActions;

		// Listeners on CrispActionEvent learn the action table is ready; the logged-out handler
		// below does not notify.
		NotificationService<bool>.Notify(CRISP_ACTION_EVENT, true);
	}


	/// <summary>
	/// Gets crisp actions for Logged out session response handler
	/// </summary>
	/// <param name="session"></param>
	/// <param name="response"></param>
	/// <param name="request"></param>
	/// <param name="viewContext"></param>
	private void GetCrispActionsLoggedOutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetCrispActionsForNonLoggedInSessionSvc.GSFResponse GSFResponse = (GSFGetCrispActionsForNonLoggedInSessionSvc.GSFResponse)response.Body;
		mCrispActions = GSFResponse.crispActions;

		// Applies the crisp data stored earlier by the logged-out player data handler, which ran
		// before the actions were loaded.
		HandleCrispError(mCrispLogoutData, mServerTime);
	}


	/// <summary>
	/// Gets the player crisp data Logged out response handler
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	/// <param name="viewContext">View context.</param>
	private void GetPlayerCrispDataLoggedOutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerCrispDataSvc.GSFResponse GSFResponse = (GSFGetPlayerCrispDataSvc.GSFResponse)response.Body;
		
		if (GSFResponse.crispDataTO != null)
		{
			// if we didn't login, handle the crisp error using the Crisp Storage
			if (GameSettings.isLoggedIn == false)
			{
				mCrispLogoutData = GSFResponse.crispDataTO;
				mServerTime = GSFResponse.currentServerTime;

				// check if Crisp Actions have returned yet
				if (mCrispActions == null)
				{
					// GetCrispActionsLoggedOut does nothing when actions are already cached, so
					// this runs only on the null branch.
					GetCrispActionsLoggedOut(GSFResponse.playerID);
				}
				else
				{
					// Actions already cached: handled at once through the normal path, which can
					// show dialogs and logout.
					HandleCrispAction(GSFResponse.crispDataTO, GSFResponse.currentServerTime);
				}
			}
			else
			{
				HandleCrispAction(GSFResponse.crispDataTO, GSFResponse.currentServerTime);
			}
		}
	}


	/// <summary>
	/// Processes the crisp message response handler.
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	/// <param name="viewContext">View context.</param>
	private void ProcessCrispMessageResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}


	/// <summary>
	/// Gets the player crisp data response handler
	/// </summary>
	/// <param name="session"></param>
	/// <param name="response"></param>
	/// <param name="request"></param>
	/// <param name="viewContext"></param>
	private void GetPlayerCrispDataResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerCrispDataSvc.GSFResponse GSFResponse = (GSFGetPlayerCrispDataSvc.GSFResponse)response.Body;

		if (GSFResponse.crispDataTO != null)
		{
			HandleCrispAction(GSFResponse.crispDataTO, GSFResponse.currentServerTime);
		}
		else
		{
			UnityEngine.Debug.LogError("CRISP DATA WAS NULL");
		}
	}
}

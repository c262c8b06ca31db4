using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The second session: the one to the sync server whose address, port and token the last
/// INIT_LOCATION response left in GameSettings. It logs in there once a location is initialised,
/// reports "SyncReadyToContinue" when the login succeeded, failed or timed out, sends the player's
/// action, move and heartbeat notifies, and hands the notifies it receives on to their listeners by
/// class name.
/// </summary>
public class SyncManager : BaseCommunicationManager
{
	/// <summary>
	/// Action names sent in GSFActionNotify.actionType, one byte each. The names are the strings
	/// the senders pass to SyncActionNotify and the receivers compare.
	/// </summary>
	public enum ActionNotifyType
	{
		Jump,
		ItemAction,
		StopItemAction,
		FishingCastAction,
		ItemAnimate,
		StopItemAnimate,
		SyncLDTrigger,
		AlternativeItemPlace,
		ItemPlace,
		ItemRemove,
		AddParticles,
		RemoveParticles,
		BodyRotate,
		UpdateAvatar,
		PlayerTransformParent,
		PlayerTransformUnParent,
		TransferableItemCreation,
		TransferableItemRemoval,
		TransferableItemTransferRequest,
		TradingWithNonMember,
		SuggestEviction,
		SuggestSpawnWorldEvent,
		Freeze,
		UnFreeze,
		Petrify,
		HealPetrify,
		UnFreezeSuggestion,
		UnCurseSuggestion,
		OneEighty = 180
	}

	public static readonly SyncManager Instance		= new SyncManager();

	private const int MAX_VIS_SIZE					= 50;
	private const float LOGIN_TIMEOUT				= 30.0f;
	private const float HEARTBEAT_INTERVAL			= 30.0f;

	private const float DEFAULT_JUMP_UPDATE			= 0.1f;
	private const float DEFAULT_LESS_UPDATE			= 0.5f;
	private const float DEFAULT_MORE_UPDATE			= 0.25f;

	public bool loggedIn							= false;

	public float jumpUpdateValue					= DEFAULT_JUMP_UPDATE;
	public float lessUpdateValue					= DEFAULT_LESS_UPDATE;
	public float moreUpdateValue					= DEFAULT_MORE_UPDATE;

	private GSFSession mSession						= null;
	private string mServerIP						= string.Empty;
	private int mServerPort							= 0;
	private string mServerToken						= string.Empty;

	private bool mStarted							= false;
	private bool mReadyToContinue					= false;
	private volatile bool mLoggingOut				= false;
	private bool mSwitching							= false;
	private bool mWaitingForLogin					= false;
	private float mLoginStartTime					= 0.0f;
	private float mLastHeartbeatTime				= 0.0f;

	private Queue<GSFClientNotify> mNotifyQueue		= new Queue<GSFClientNotify>();

	public bool IsLoggingOut
	{
		get
		{
			return this.mLoggingOut;
		}
	}

	/// <summary>
	/// True while the session is being moved to another sync server, so its closing is not taken
	/// for a lost connection.
	/// </summary>
	public bool IsSwitching
	{
		get
		{
			return this.mSwitching;
		}
	}

	/// <summary>
	/// True once the sync login for the current location has an outcome; loggedIn tells which.
	/// </summary>
	public bool ReadyToContinue
	{
		get
		{
			return this.mReadyToContinue;
		}
	}

	public SyncManager()
	{
	}

	public static string ToActionNotifyString(ActionNotifyType actionType)
	{
		return actionType.ToString();
	}

	public void Start()
	{
		if (mStarted)
		{
			return;
		}
		mStarted = true;
		NotificationService<GSFPlayerHome>.AddListener("InitLocationHomeEvent", OnHomeLocation);
		NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", OnZoneLocation);
	}

	public void Stop()
	{
		mStarted = false;
		NotificationService<GSFPlayerHome>.RemoveListener("InitLocationHomeEvent", OnHomeLocation);
		NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", OnZoneLocation);
		CloseSession();
	}

	public void CleanUp()
	{
		mNotifyQueue.Clear();
		mReadyToContinue = false;
		mServerIP = string.Empty;
		mServerPort = 0;
		mServerToken = string.Empty;
		jumpUpdateValue = DEFAULT_JUMP_UPDATE;
		lessUpdateValue = DEFAULT_LESS_UPDATE;
		moreUpdateValue = DEFAULT_MORE_UPDATE;
	}

	public void Update()
	{
		if (mSession != null)
		{
			mSession.Update();
		}

		if (mWaitingForLogin && Time.time - mLoginStartTime > LOGIN_TIMEOUT)
		{
			Debugger.LogError("Sync login timed out" + (mSession != null ? mSession.ToString() : string.Empty));
			LoginFinished(false);
		}

		if (loggedIn && mSession != null && mSession.IsOpen && Time.time - mLastHeartbeatTime > HEARTBEAT_INTERVAL)
		{
			mLastHeartbeatTime = Time.time;
			SyncServerNotify(new GSFHeartbeatNotify(ClientManager.Instance.player.oid));
		}

		// Notifies are handed on here, one frame's worth at a time, in the order they came.
		int count = mNotifyQueue.Count;
		while (count-- > 0 && mNotifyQueue.Count > 0)
		{
			GSFClientNotify notify = mNotifyQueue.Dequeue();
			NotificationService<GSFClientNotify>.Notify(notify.GetType().Name, notify);
		}
	}

	/// <summary>
	/// Called by every GSFClientNotify as it is executed by its session.
	/// </summary>
	public void QueueNotify(GSFClientNotify notify)
	{
		mNotifyQueue.Enqueue(notify);
	}

	public SyncNotifierState SaveNotifierState()
	{
		return new SyncNotifierState(jumpUpdateValue, lessUpdateValue, moreUpdateValue);
	}

	public void RestoreNotifierState(SyncNotifierState state)
	{
		if (state == null)
		{
			return;
		}
		jumpUpdateValue = state.jumpUpdateVal;
		lessUpdateValue = state.lessUpdateVal;
		moreUpdateValue = state.moreUpdateVal;
	}

	/// <summary>
	/// Sends a notify on the sync session; nothing is sent before the sync login.
	/// </summary>
	public void SyncServerNotify(GSFNotifyMsg notify)
	{
		if (mSession == null || !loggedIn)
		{
			return;
		}
		mSession.SendMessage(notify);
	}

	public void SyncActionNotify(GSFOID actionID, GSFOID targetID, GSFOID sourceID, string action, string parameters,
		GSFPosition pos = null, GSFQth qth = null, bool isState = false, bool clearState = false, int stateIndex = 0,
		GSFOID uid = null, GSFOID vid = null)
	{
		ActionNotifyType actionType;
		if (!Enum.TryParse<ActionNotifyType>(action, out actionType))
		{
			Debugger.LogError("Unknown sync action " + action);
			return;
		}
		SyncServerNotify(new GSFActionNotify(actionID, targetID, sourceID, (byte)actionType, parameters, pos, qth, isState, clearState, stateIndex, uid, vid));
	}

	public void SyncActionNotify(GSFOID actionID, GSFOID targetID, GSFOID sourceID, string action, string parameters,
		GSFPosition pos, GSFQth qth, bool isState, bool clearState, GSFOID uid, GSFOID vid)
	{
		SyncActionNotify(actionID, targetID, sourceID, action, parameters, pos, qth, isState, clearState, 0, uid, vid);
	}

	/// <summary>
	/// Logs out of the sync server; the session closes when the server answers.
	/// </summary>
	public void SyncLogout()
	{
		mWaitingForLogin = false;
		mReadyToContinue = false;
		if (mSession != null && mSession.IsOpen && loggedIn)
		{
			loggedIn = false;
			mLoggingOut = true;
			mSession.SendMessage(ServiceClass.SyncServer, GSFSyncMessageTypes.LOGOUT, new GSFSyncLogoutSvc.GSFRequest(GSFExitType.LOGOUT), LogoutResponseHandler, LogoutErrorHandler);
		}
		else
		{
			CloseSession();
		}
	}

	public void CloseSession()
	{
		loggedIn = false;
		mWaitingForLogin = false;
		if (mSession != null)
		{
			GSFSession session = mSession;
			mSession = null;
			if (session.IsOpen)
			{
				session.Close();
			}
		}
		mLoggingOut = false;
	}

	private void OnHomeLocation(GSFPlayerHome home)
	{
		Connect();
	}

	private void OnZoneLocation(GSFZoneInstance zone)
	{
		Connect();
	}

	/// <summary>
	/// Logs in at the sync server of the location just initialised. The session is kept when the
	/// address and token are those it logged in with; otherwise it is switched.
	/// </summary>
	private void Connect()
	{
		string ip = GameSettings.syncServerIP;
		int port = GameSettings.syncServerPort;
		string token = GameSettings.syncServerToken;

		if (string.IsNullOrEmpty(ip))
		{
			Debugger.LogError("No sync server for this location");
			LoginFinished(false);
			return;
		}

		if (mSession != null && (mSession.IsOpen || mWaitingForLogin) && ip == mServerIP && port == mServerPort && token == mServerToken)
		{
			if (loggedIn)
			{
				LoginFinished(true);
			}
			return;
		}

		if (mSession != null)
		{
			mSwitching = true;
			CloseSession();
		}

		mServerIP = ip;
		mServerPort = port;
		mServerToken = token;
		mReadyToContinue = false;
		mWaitingForLogin = true;
		mLoginStartTime = Time.time;

		GSFSession session = new GSFSession(ip, port, new GSFBidirectionalSocketTransport(), new GSFBitProtocolCodec(new AWMessageFactory()));
		session.ConnectionOpen			+= this.SessionOpenHandler;
		session.Disconnected			+= this.SessionDisconnectedHandler;
		session.ReconnectFailure		+= this.SessionDisconnectedHandler;
		session.ReconnectMessageHandler	+= this.ReconnectMessageHandler;
		mSession = session;
		Debug.Log("OpenSyncSession " + ip + ":" + port);
		ConnectionResult result = session.Open(ip, port);
		if (result.Status == ConnectionResultStatus.FailedToConnect)
		{
			Debugger.LogError("SYNC SERVER CONNECTION FAILED WITH ERROR:" + result.Error);
			BIManager.Instance.SendGoogleAnalytics("/failed_to_connect_sync_server/" + result.Error);
			mSession = null;
			LoginFinished(false);
			return;
		}
		session.Update();
	}

	private void SessionOpenHandler(GSFSession session)
	{
		if (session != mSession)
		{
			return;
		}
		session.SendMessage(ServiceClass.SyncServer, GSFSyncMessageTypes.LOGIN,
		                    new GSFSyncLoginSvc.GSFRequest(ClientManager.Instance.player.oid, mServerToken, MAX_VIS_SIZE),
		                    LoginResponseHandler, LoginErrorHandler);
	}

	private GSFMessage ReconnectMessageHandler(GSFSession session)
	{
		return new GSFRequestMessage(ServiceClass.SyncServer, GSFSyncMessageTypes.RELOGIN,
		                             new GSFSyncReLoginSvc.GSFRequest(ClientManager.Instance.player.oid, mServerToken, MAX_VIS_SIZE));
	}

	/// <summary>
	/// A drop of the current session is reported to ClientManager, which shows the dialog; a
	/// session that was closed on purpose is ignored.
	/// </summary>
	private void SessionDisconnectedHandler(GSFSession session)
	{
		if (session != mSession)
		{
			return;
		}
		Debugger.LogError("SyncSessionDisconnectedHandler");
		bool wasWaiting = mWaitingForLogin;
		loggedIn = false;
		if (!mLoggingOut && !mSwitching)
		{
			ClientManager.Instance.isSyncDisconnected = true;
		}
		if (wasWaiting)
		{
			LoginFinished(false);
		}
	}

	private void LoginResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if (session != mSession)
		{
			return;
		}
		Debugger.Log("Sync logged in" + session, Color.green);
		mLastHeartbeatTime = Time.time;
		LoginFinished(true);
	}

	private void LoginErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if (session != mSession)
		{
			return;
		}
		ErrorHandler(session, response, request);
		LoginFinished(false);
	}

	private void LoginFinished(bool success)
	{
		mWaitingForLogin = false;
		mSwitching = false;
		loggedIn = success;
		mReadyToContinue = true;
		NotificationService<bool>.Notify("SyncReadyToContinue", success);
	}

	private void LogoutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if (session == mSession)
		{
			CloseSession();
		}
	}

	private void LogoutErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if (session == mSession)
		{
			CloseSession();
		}
	}
}

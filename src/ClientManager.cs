/*
 * Manages the client's connection to the user server and runs the login and logout flow around it.
 * Login opens a session if none is open and stores the credentials; once the session reports it is
 * open, the same login is sent again. A successful reply starts the game managers and then chains
 * tier, site-frame and localized-text requests before the zone or login avatar loads. Update pumps
 * the session each frame, turns disconnect and timeout flags into dialogs, and drives the
 * countdown that retries a login when the server is full. Logout sends a logout request and then
 * tears down nearly all game state and reloads the Login scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared instance, reached through Instance, holds the session, the login reply and the flags
/// that Update reads on every frame.
/// </summary>
public class ClientManager : BaseCommunicationManager
{
	public static readonly ClientManager Instance		= new ClientManager();

	public GSFSession session {
		get {
			return this.mSession;
		}
	}
	
	public GSFPlayer player {
		get {
			return this.mPlayer;
		}

		set {
			this.mPlayer = value;
		}
	}
	
	public string language {
		get {
			return this.mLanguage;
		}
		
		set {
			this.mLanguage = value;
		}
	}
	
	public GSFOID languageID {
		get {
			return this.mLanguageID;
		}
		
		set {
			this.mLanguageID = value;
		}
	}
	
	public GSFTier tier {
		get {
			return this.mTier;
		}
	}

	public DateTime loginServerTime {
		get {
			return this.mServerTime;
		}
	}

	public DateTime loginLocalTime {
		get {
			return this.mLocalTime;
		}
	}

	public bool IsLoggingOut {
		get {
			return this.mLoggingOut;
		}
	}

	public bool forcedLogout {
		get {
			return this.mForcedLogout;
		}
		set {
			this.mForcedLogout = value;
		}
	}

	public bool IsDoNotDisturb {
		get {
			return this.mIsDoNotDisturb;
		}
	}

	public Dictionary<GSFOID, GSFTier> allTiers {
		get {
			return this.mAllTiers;
		}
	}

	/// <summary>
	/// Looked up on every access, so this is null whenever the login layout is not in the UI tree.
	/// </summary>
	UIWidget loginLayout {
		get {
			UIWidget loginLayout = UIManager.Instance.root.FindWidget("root uiwidget Log_In_Layout");
			
			return loginLayout;
		}
	}

	/// <summary>
	/// Builds a new list on each access and stores it in btns. Each of the three known login
	/// buttons adds the name held in its script's disableButton. If the layout is absent, the list
	/// is empty.
	/// </summary>
	List<string> disabledButtons {
		get {
			btns = new List<string>();
			
			if (loginLayout != null) {
				UIWidget button = loginLayout.FindWidget("Play Now");
				if (button != null) {
					USLogin playButton = button.GetScript<USLogin>();
					if (playButton != null) {				
						btns.Add(playButton.disableButton);
					}
				}
				
				button = loginLayout.FindWidget("I'm New");
				if (button	 != null) {
					USLoadIntro newMemberButton = button.GetScript<USLoadIntro>();
					if (newMemberButton != null ) {
						btns.Add(newMemberButton.disableButton);
					}
				}
				
				button = loginLayout.FindWidget("I am New");
				if (button != null) {
					USLoadIntro newMemberButton = button.GetScript<USLoadIntro>();
					if (newMemberButton != null ) {
						btns.Add(newMemberButton.disableButton);
					}
				}
			}
			return btns;
		}
	}

	List<string> btns;
	
	/// <summary>
	/// Reads mLoginResponse, which only LoginResponseHandler assigns. Call it only after a
	/// successful login. It is true only when the parent has not blocked chat and the account
	/// allows chat.
	/// </summary>
	public bool IsChatAllowed {
		get {
			if (!mLoginResponse.playerInfoTO.chatBlockedParent && 
				mLoginResponse.playerInfoTO.chatAllowed) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Like IsChatAllowed, this needs a stored login reply.
	/// </summary>
	public bool IsChatBlockedByParent {
		get {
			return mLoginResponse.playerInfoTO.chatBlockedParent;
		}
	}
	
	private const int mSitePin						= 1234;
	private string mLanguage						= "english";
	private GSFOID mLanguageID 						= new GSFOID(293578400717666631L);
	
	/// <summary>
	/// Keeps the last non-empty external token passed to Login. A later call with an empty token
	/// still sends this earlier value.
	/// </summary>
	private string token							= string.Empty;
															
	/// <summary>
	/// Stays null while a connection is still opening. SessionOpenHandler, SessionReopenHandler or
	/// SetServiceSession assigns it, and CloseSession resets it to null.
	/// </summary>
	private GSFSession mSession						= null;
	private GSFPlayer mPlayer						= null;
	private GSFLoginSvc.GSFResponse mLoginResponse	= null;
																			
	private GSFTier mTier							= null;
															
	/// <summary>
	/// Armed when a login request is sent and cleared by either login handler. While it is set,
	/// Update treats a reading above 90 as a server timeout.
	/// </summary>
	private Timer mLoginTime						= null;

	/// <summary>
	/// Set by SessionDisconnectedHandler or by a duplicate-login error. Update consumes it and
	/// clears it when it shows a dialog.
	/// </summary>
	public bool isDisconnected						= false;
	public bool isSyncDisconnected					= false;

	/// <summary>
	/// The server time and local time are recorded together in StartLogin, so the pair describes
	/// one moment.
	/// </summary>
	private DateTime mServerTime					= DateTime.Now;
	private DateTime mLocalTime 					= DateTime.Now;

	public bool firstLoading						= true;
	public string browserInfo						= null;

	public List<GSFAsset> preloadList				= null;
	public List<GSFAsset> audioClipList				= null;
	public List<GSFAsset> configList				= null;
	public List<GSFAsset> movieList					= null;

	/// <summary>
	/// Stops disconnect dialogs while a logout or switch is in progress. CreateSession,
	/// RecreateSession and Update turn it back on once SyncManager reports a login.
	/// </summary>
	private bool mShowDCError 						= true;
	public bool hasRegistered						= false;
	
	/// <summary>
	/// True while a login waits for its session to open. SetServiceSession then repeats Login with
	/// the three stored values below.
	/// </summary>
	private bool mAfterLogin 						= false;

	private string mAfterLoginPassword 				= string.Empty;
	private string mAfterLoginUser      			= string.Empty;
	private string mAfterLoginToken 				= string.Empty;
	
	/// <summary>
	/// Set only by LoginResponseHandler. Logout clears it before it sends the request, so a second
	/// Logout call sends nothing more.
	/// </summary>
	private bool mIsLoggedin						= false;
	
	public static string currentUserName			= string.Empty;

	private volatile bool mLoggingOut				= false;
	public bool firstLogin							= true;

	private bool mForcedLogout						= false;
	private bool mIsDoNotDisturb					= false;

	public bool isFindable 							= false;

	private Dictionary<GSFOID, GSFTier> mAllTiers	= new Dictionary<GSFOID, GSFTier>();

	/// <summary>
	/// Steps of the server-full retry flow. Update advances them from WaitingForMessage to
	/// WaitingForRetry to Retry and then back to Idle.
	/// </summary>
	private enum UserQueuingState { 
		Idle, WaitingForMessage, WaitingForRetry, Retry 
	};
	private UserQueuingState mState = UserQueuingState.Idle;
	private float mTimer = 0.0f;
	/// <summary>
	/// Length of the retry countdown, in the same units as Time.time.
	/// </summary>
	private float mRetryTime = 30.0f;
	private WarningMessage mDialog = null;
	
	public ClientManager()
	{
	}
	
	/// <summary>
	/// Pumps the session without the dialog and retry handling that Update does.
	/// </summary>
	public void TempUpdate()
	{
		if (this.mSession != null) {
			this.mSession.Update();
		}
	}

	/// <summary>
	/// Runs once per frame. It pumps the session, decides whether disconnect dialogs may show,
	/// handles at most one disconnect or timeout case per frame, and then advances the retry state
	/// machine.
	/// </summary>
	public void Update()
	{
		if (this.mSession != null) {
			this.mSession.Update();
		}

		// During a logout or switch, a dropped connection is expected, so dialogs are turned off.
		// They are turned on again only once sync reports a login.
		if (IsLoggingOut || SyncManager.Instance.IsLoggingOut || SyncManager.Instance.IsSwitching) {
			mShowDCError = false;
		} else if (SyncManager.Instance.loggedIn) {
			mShowDCError = true;
		}
		
		// This is a user-server drop while logged in. The flag is cleared at once so the dialog is
		// not built again next frame. A prompt appears only if the session's own reconnect has
		// already failed.
		if (isDisconnected && !isSyncDisconnected && !mForcedLogout && mIsLoggedin && mShowDCError) {
			HeartBeat.Instance.active = false;
			isDisconnected = false;
			if (this.session.State == GSFSession.ConnectionState.ReconnectFailed) {
				MessageDialogManager.Instance.ClearQueue();
				ConfirmMessage message = (ConfirmMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Connection Lost", "Sorry, you’ve been disconnected from Amazing World. Would you like to try to reconnect?");
				message.SetOnConfirmCallback(this.onClickCallbackReconnect);
				message.SetOnCancelCallback(this.onClickCallbackDisconnected);
				BIManager.Instance.SendGoogleAnalyticsIfNeeded("/disconnect_user");
			}
		} else if (isSyncDisconnected && !mForcedLogout && mShowDCError) {
			HeartBeat.Instance.active = false;
			isSyncDisconnected = false;
			MessageDialogManager.Instance.ClearQueue();
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Connection Trouble",
			             "Sorry, you have lost connection to Amazing World. Please try to play again later.");
			message.SetOnOKCallback(this.onClickCallbackDisconnected);
			BIManager.Instance.SendGoogleAnalyticsIfNeeded("/disconnect_sync");
		} else if (this.mLoginTime != null && this.mLoginTime.Time > 90.0f) {
			this.mLoginTime = null;
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Timed Out",
			             "Sorry! The game server did not respond.  Please try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			this.PlaySoundCip("SFXLoginFailure");
			this.CloseSession();
			BIManager.Instance.SendGoogleAnalyticsIfNeeded("/disconnect_60secs");
		}

		switch (mState) {
		// Waits until the warning dialog's widget is actually in the UI tree. Only then does it
		// turn the OK button into Cancel and start the countdown.
		case UserQueuingState.WaitingForMessage:
			if (mDialog != null) {
				UIWidget dialogWidget = UIManager.Instance.root.FindWidget(mDialog.LayoutFileRoot);
				if (dialogWidget != null) {
					mDialog.SetOKButtonText("Cancel");
					mDialog.SetOnOKCallback(OnClickCancelCallback);
					mTimer = Time.time;
					mState = UserQueuingState.WaitingForRetry;
				}
			}
			break;
		case UserQueuingState.WaitingForRetry:
			if (mDialog != null) {
				// Seconds left, cut down to a whole number for the text. With mTimer at 100 and
				// Time.time at 112.4, time is 17.6 and the message shows 17.
				float time = (mTimer + mRetryTime) - Time.time;
				mDialog.SetMessage("Amazing World is full right now but we will try to connect you again in " + (int)time + " seconds.");
				if (Time.time > (mTimer + mRetryTime)) {
					UIWidget dialogWidget = UIManager.Instance.root.FindWidget(mDialog.LayoutFileRoot);
					if (dialogWidget != null) {
						dialogWidget.DestroySelf();
					}
					// The widget is destroyed directly, so the dialog manager is told that the
					// message closed and can move its queue along.
					MessageDialogManager.Instance.OnMessageClose();
					mState = UserQueuingState.Retry;
				}
			}
			break;
		case UserQueuingState.Retry:
			// Returns to Idle before retrying, so a retry that fails can start the cycle again.
			mState = UserQueuingState.Idle;
			if (GameSettings.isIntro) {
				IntroManager.Instance.LoadIntro(GameSettings.username, GameSettings.password);
			} else {
				Login(GameSettings.username, GameSettings.password, GameSettings.Token);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Cancels the queued retry. Clearing mAfterLogin and the intro flag keeps SetServiceSession
	/// from repeating a login or loading the intro when a session opens later.
	/// </summary>
	void OnClickCancelCallback()
	{
		mDialog.OnDestroy();
		mState = UserQueuingState.Idle;
		GameSettings.isIntro = false;
		mAfterLogin = false;
		IntroManager intro = IntroManager.Instance;
		if (intro != null) {
			intro.creatSessionForIntro = false;
		}
	}

	/// <summary>
	/// Skips the rest of the countdown. Update performs the retry on the next frame.
	/// </summary>
	void OnClickCallback() {
		mDialog.OnDestroy();
		mState = UserQueuingState.Retry;
	}

	/// <summary>
	/// Stores the flag and updates the status icon if one exists.
	/// </summary>
	public void SetDoNotDisturb(bool doNotDisturb)
	{
		mIsDoNotDisturb = doNotDisturb;
		USPlayerStatusIcon psi = USPlayerStatusIcon.Instance;
		if (psi != null) {
			psi.SetStatus(doNotDisturb);
		}
	}

	/// <summary>
	/// Does nothing but return true when a session object already exists. Otherwise it builds a
	/// socket session and subscribes to its events, and mSession stays null until ConnectionOpen
	/// fires. It returns false only when Open reports FailedToConnect. In that case the retry flag
	/// picks the dialog text; Login always passes true.
	/// </summary>
	public bool CreateSession(string remoteServerIP, int remoteServerPort, bool retry)
	{
		if (this.mSession == null) {
			GSFSession session = new GSFSession(remoteServerIP, remoteServerPort, new GSFBidirectionalSocketTransport(), new GSFBitProtocolCodec(new AWMessageFactory()));
			session.ConnectionOpen			+= this.SessionOpenHandler;
			session.Disconnected			+= this.SessionDisconnectedHandler;
			session.ReconnectFailure		+= this.SessionDisconnectedHandler;
			Debug.Log("OpenSession " + remoteServerIP + ":" + remoteServerPort);
			// Open the connection, and wait for the ConnectionOpen event
			ConnectionResult result = session.Open(remoteServerIP, remoteServerPort);
			if (result.Status == ConnectionResultStatus.FailedToConnect) {
				BIManager.Instance.SendGoogleAnalytics("/failed_to_connect_user_server/" + result.Error);
				Debug.LogError("USER SERVER CONNECTION FAILED WITH ERROR:" + result.Error);
				NotificationService<object>.Notify("ConnectionError", null);
				// Message dialog here
				if (!retry) {
					if (MessageDialogManager.Instance != null) {
						mDialog = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Connection Failed",
						             "Sorry, you have lost connection to Amazing World. Please try to play again later.");
						// Both OK and close run onClickCallback's reset, which re-enables the
						// login buttons and drops the session.
						mDialog	.SetOnOKCallback(this.onClickCallback);
						mDialog	.SetOnCloseCallback(this.onCloseCallback);
					}	
				} else {
					if (MessageDialogManager.Instance != null) {
						mDialog = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty,
						             "Sorry, we were unable to connect you to Amazing World. Please try to login again.");
						mDialog.SetOnOKCallback(this.onClickCallback);
						mDialog.SetOnCloseCallback(this.onCloseCallback);
					}
				}

				PlaySoundCip("SFXLoginFailure");

				return false;
			}
			// Pumps the new session once here. Update only pumps mSession, which is not yet
			// assigned at this point.
			session.Update();
		}
		// Reached on success and when a session already exists, so disconnect dialogs are enabled
		// again in both cases.
		mShowDCError = true;
		return true;
	}

	/// <summary>
	/// When the session reconnects by itself, it sends a ReLogin built from the stored login
	/// reply's session and conversation IDs. Using it needs a login reply to be stored already.
	/// </summary>
	private GSFMessage ReconnectMessageHandler(GSFSession session)
	{
		GSFMessage request = new GSFRequestMessage(ServiceClass.UserServer, (int)GSFUserService.ReLogin,
		                                        	new GSFReLoginSvc.GSFRequest(mLoginResponse.sessionID,
						                                                         mLoginResponse.conversationID, 
						                                                         GameSettings.username));
		return request;
	}

	/// <summary>
	/// Builds a session like CreateSession, but its open handler only stores the session and
	/// repeats no login. It also registers the ReLogin handler at once. On failure it shows a
	/// dialog whose OK and close both end the login.
	/// </summary>
	public void RecreateSession(string remoteServerIP, int remoteServerPort)
	{
		if (this.mSession == null) {
			GSFSession session = new GSFSession(remoteServerIP, remoteServerPort, new GSFBidirectionalSocketTransport(), new GSFBitProtocolCodec(new AWMessageFactory()));
			session.ConnectionOpen			+= this.SessionReopenHandler;
			session.Disconnected			+= this.SessionDisconnectedHandler;
			session.ReconnectFailure		+= this.SessionDisconnectedHandler;
			session.ReconnectMessageHandler	+= this.ReconnectMessageHandler;
			// Open the connection, and wait for the ConnectionOpen event
			ConnectionResult result = session.Open(remoteServerIP, remoteServerPort);
			if (result.Status == ConnectionResultStatus.FailedToConnect) {
				// Message dialog here
				BIManager.Instance.SendGoogleAnalytics("/failed_to_connect_user_server/" + result.Error);
				Debug.LogError("USER SERVER CONNECTION FAILED WITH ERROR:" + result.Error);
				NotificationService<object>.Notify("ConnectionError", null);
				WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Connection Trouble",
				             "Sorry, we were unable to reconnect you to Amazing World. Please try to login again.");
				message.SetOnOKCallback(this.onRecreateSessionClickCallback);
				message.SetOnCloseCallback(this.onRecreateSessionClickCallback);
			}
			session.Update();
		}
		mShowDCError = true;
	}
	
	/// <summary>
	/// Ends a failed reconnect. It removes any loading screen, re-enables the buttons, drops the
	/// session and logs out, which runs the full teardown only if the user was still marked logged
	/// in.
	/// </summary>
	public void onRecreateSessionClickCallback()
	{
		if (AWLoadingScreen.isActive)
		{
			NotificationService<bool>.Notify("DestroyLoadingScreen", true);
		}

		ResetButtons();
		CloseSession();
		Logout();
		NotificationService<object>.Notify("LoginError", null);
	}

	/// <summary>
	/// Also clears the logged-in and test-zone game settings. It only calls Close on a session that
	/// is still open, and it always forgets the session reference.
	/// </summary>
	public void CloseSession()
	{
		if (this.mSession != null) {
			Debugger.Log("CloseSession", Color.green);
			
			GameSettings.isLoggedIn = false;
			GameSettings.goTestZone = false;

			if (this.mSession.IsOpen) {
				this.mSession.Close();
			}
			
			this.mSession					= null;
		}
	}
	
	/// <summary>
	/// Called when a new session opens. A pending login is repeated with the saved credentials
	/// before any pending intro, so only one of the two runs.
	/// </summary>
	public void SetServiceSession(GSFSession session)
	{
		this.mSession						= session;
		
		if (this.mAfterLogin) {
			Login(mAfterLoginUser, mAfterLoginPassword, mAfterLoginToken);
		} else if (IntroManager.Instance != null && IntroManager.Instance.creatSessionForIntro) {
			IntroManager.Instance.LoadIntro(GameSettings.username, GameSettings.password);
		}
	}
	
	/// <summary>
	/// ConnectionOpen handler for sessions made by CreateSession.
	/// </summary>
	void SessionOpenHandler(GSFSession session) {
		SetServiceSession(session);
	}

	void SessionReopenHandler(GSFSession session) {
		this.mSession = session;
	}

	/// <summary>
	/// Ignores events from a session that is not the current one, such as a session already
	/// replaced or closed. Update reacts to the flag on its next frame.
	/// </summary>
	void SessionDisconnectedHandler(GSFSession session)
	{
		if (session == this.mSession) {
			Debugger.LogError("SessionDisconnectedHandler ");
			Instance.isDisconnected = true;
		}
	}
	
	/// <summary>
	/// Either sends the login request or, if no session is open, opens one and defers. The deferred
	/// path stores the values, and SetServiceSession later calls this method again on the open
	/// session.
	/// </summary>
	public void Login(string username, string password, string externalSiteToken)
	{
		int externalSiteTokenAvailable = 0;

		// The request carries a 0 or 1 flag saying whether an external token came with this call.
		if (externalSiteToken != null && externalSiteToken.Length > 0) {
			token = externalSiteToken;
			externalSiteTokenAvailable = 1;

			Debugger.Log("externalSiteToken :: <hidden>");
		}

		username.TrimEnd();
		// manually trim whitespace
		while (username.Length > 0 && username[username.Length - 1] == ' ')
			username = username.Substring(0, username.Length - 1);

		GameSettings.username = username;
		GameSettings.password = password;
		GameSettings.Token = token;

		ObjectConditionsManager.Instance.SetCondition("AccountType", "Free");

		// Clears old disconnect flags so a stale drop does not show a dialog for the new
		// connection.
		if (this.mSession == null || !this.mSession.IsOpen) {
			Instance.isDisconnected = false;
			Instance.isSyncDisconnected = false;
			this.mAfterLoginUser = username;
			this.mAfterLoginPassword = password;
			this.mAfterLoginToken = token;
			this.mAfterLogin = true;
			this.CreateSession(GameSettings.GetServerIPFromURL(), GameSettings.GetServerPortFromURL(), true);
		} else {
			mAfterLogin = false;
			currentUserName = username;
			Debugger.Log("logging in with *" + username + "*", Color.green);
			string loginType = "Token";
			// Starts the timer that Update checks for the login timeout. Both login handlers read
			// it, so it must be armed before the request goes out.
			this.mLoginTime = new Timer(); 
			this.mLoginTime.Arm();
			this.UserServiceCall(GSFUserService.Login, new GSFLoginSvc.GSFRequest(username, password, mSitePin, this.mLanguageID, loginType, GetEnvironmentData(), token, externalSiteTokenAvailable, (GameSettings.cnl + GameSettings.clickid)), 0, this.LoginResponseHandler, this.LoginErrorHandler, new object[0]); 
		}
	}

	public void Logout()
	{
		Logout(true);
	}
	
	/// <summary>
	/// Tears down scene objects at once, then ends the server session. With waitForServer the
	/// teardown waits for the logout reply or error. Without it, the request is sent with no
	/// handlers and the teardown runs at once. If no session is open, or the call throws, the
	/// teardown still runs as long as the user was logged in.
	/// </summary>
	public void Logout(bool waitForServer)
	{
		GameSettings.initialCheckDone = false;
		GameSettings.needsUpdate = UpdateType.None;

		MissionController.Instance.Deactivate();
		SeasonalGamesManager.Instance.Deactivate();
		
		TaskActionItem.ResetGameStarted();
		TaskController.Instance.CleanUp();
		QuestManager.Instance.CleanUp();
		QuestManager.Instance.ClearActiveQuest(QuestType.Multiplayer);
		
		RemoveGameObject("Decorations");
		RemoveGameObject("ActivePlatforms");
		
		USHUDInterface.IsVisible = false;
		
		GameObject obj = GameObject.Find("PlayerPlatform");
		if (obj != null) {
			GameObject.Destroy(obj);
		}
		
		// Set before the request, when logged in, so Update stops showing disconnect dialogs while
		// the session is closing. It is cleared again at the end of PerformLogoutTasks.
		this.mLoggingOut |= this.mIsLoggedin;
		HeartBeat.Instance.active = false;

		JournalFriendsServices.Instance.ClearAll();
		
		if (this.mSession != null && this.mSession.IsOpen) {
			try {
					if (this.mIsLoggedin) {
					this.mIsLoggedin	= false;
					if (waitForServer) {
						this.UserServiceCall(GSFUserService.Logout, new GSFLogoutSvc.GSFRequest(), this.LogoutResponseHandler, this.LogoutErrorHandler);
					} else {
						this.UserServiceCall(GSFUserService.Logout, new GSFLogoutSvc.GSFRequest(), null, null);
						LogoutResponseHandler(null, null, null);
					}
				}
			} catch { 
				Debugger.LogError("Error in logging out");
				this.mIsLoggedin	= false;
				LogoutResponseHandler(null, null, null);
			}
		} else {
			if (this.mIsLoggedin) {
				this.mIsLoggedin	= false;
				LogoutResponseHandler(null, null, null);
			}
		}
	}
	
	/// <summary>
	/// Gives "main.&lt;player type&gt;.&lt;version&gt;". An empty version number gives
	/// "main.standalone.0" in a standalone build.
	/// </summary>
	private string GetUserAgent()
	{
		string version = string.IsNullOrEmpty(GameSettings.versionNumber) ? "0" : GameSettings.versionNumber;
		string webPlayer = Application.isWebPlayer ? "webplayer" : "standalone";
		return "main."+webPlayer+"."+version;
	}

	private void RemoveGameObject(string name)
	{
		GameObject obj = GameObject.Find(name);
		if (obj != null) {
			GameObject.Destroy(obj);
		}
	}
	
	public void GetLangLocale()
	{
		this.UserServiceCall(GSFUserService.GetLangLocale, new GSFGetLangLocaleSvc.GSFRequest(), this.GetLangLocaleResponseHandler, this.ErrorHandler);
	}

    public void GetSiteFrame()
	{
		this.UserServiceCall(GSFUserService.GetSiteFrame, new GSFGetSiteFrameSvc.GSFRequest(1, null, null, null, null, null, false), this.GetSiteFrameResponseHandler, this.ErrorHandler);
	}

	public void GetTiers()
	{
		this.UserServiceCall(GSFUserService.GetTiers, new GSFGetTiersSvc.GSFRequest(), this.GetTiersResponseHandler, this.ErrorHandler);
	}
	
	public void CompleteTutorial()
	{
		Debug.LogError("CompleteTutorial");
		this.UserServiceCall(GSFUserService.CompleteTutorial, new GSFCompleteTutorialSvc.GSFRequest(true), this.CompleteTutorialResponseHandler, this.ErrorHandler);
	}
	
	/// <summary>
	/// Collects client details for the login request. machineOs joins system fields with semicolons
	/// and ends in "web:" followed by the web-player flag.
	/// </summary>
	private GSFClientEnvironmentData GetEnvironmentData()
	{
		GSFClientEnvironmentData clientEnvironment = new GSFClientEnvironmentData();
		clientEnvironment.unityVersion = Application.unityVersion;
		clientEnvironment.userAgent = GetUserAgent();
		clientEnvironment.screenResolution = Screen.currentResolution.width + "x" + Screen.currentResolution.height;
		
		string info = SystemInfo.operatingSystem + ";" 
			+ SystemInfo.deviceModel + ";"
				+ SystemInfo.graphicsDeviceName + ";" 
				+ SystemInfo.graphicsMemorySize + ";"
				+ SystemInfo.graphicsShaderLevel + ";"
				+ SystemInfo.processorCount + ";"
				+ SystemInfo.systemMemorySize + ";"
				+ "web:" + GameSettings.isWebPlayer;
		clientEnvironment.machineOs = info;
		clientEnvironment.userTime = System.DateTime.Now;
		int utcOffsetInMinutes	= 30;
		clientEnvironment.utcOffsetInMinutes = utcOffsetInMinutes;
		clientEnvironment.ipAddress = GameSettings.localIP;
		return clientEnvironment;
	}
	
	/// <summary>
	/// Handles a successful login. It stores the reply, marks the user logged in and registers the
	/// ReLogin handler on the session, then continues through the scene's LoadLoginScene or through
	/// StartLogin here. It reads mLoginTime and the _Config object, so both must exist.
	/// </summary>
	private void LoginResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GameSettings.LoginCount++;
		BIManager.Instance.SendTimingGoogleAnalytics("login", "client_manager", mLoginTime.TimeMills, "login_success");
		this.mLoginTime						= null;

		this.mLoginResponse					= (GSFLoginSvc.GSFResponse)response.Body;
		this.mIsLoggedin					= true;
		PlaySoundCip("SFXLoginSuccess");
			
		session.ReconnectMessageHandler		+= this.ReconnectMessageHandler;

		currentUserName = this.mLoginResponse.playerInfoTO.playerName;

		Debugger.Log("Logged in:" + currentUserName + " UserID:" + this.mLoginResponse.player.oid.ToLong() + "(" + this.mLoginResponse.player.oid + ")");
		Debugger.LogComment("IsVerified:" + this.mLoginResponse.playerInfoTO.verified);
		Debugger.LogComment("VeriExpiry:" + this.mLoginResponse.playerInfoTO.verificationExpiry + " MemberExpiry  " + this.mLoginResponse.playerInfoTO.userSubscriptionExpiryDate);

		// A null cnl becomes an empty string, because Login joins cnl with clickid in the next
		// request.
		GameSettings.cnl = this.mLoginResponse.cnl != null ? this.mLoginResponse.cnl : string.Empty;
		
		if (GameSettings.host != Host.facebook && UserNameManager.Instance.AddUserName(currentUserName)) {
			UserNameManager.Instance.SaveUserNames();
		}
		
		this.mPlayer				= this.mLoginResponse.player;
		GameSettings.assetDeliveryURL = this.mLoginResponse.assetDeliveryURL;

		// In the editor only, the asset URL is moved from https to http and its port is swapped in
		// the get path.
		if (Application.isEditor && GameSettings.assetDeliveryURL.StartsWith("https")) {
			GameSettings.assetDeliveryURL = GameSettings.assetDeliveryURL.Replace("https://", "http://");
			GameSettings.assetDeliveryURL = GameSettings.assetDeliveryURL.Replace(":8443/get", ":8081/get");
			Debug.Log("ADS:" + GameSettings.assetDeliveryURL);
		}
		Debug.LogWarning("ADS " + GameSettings.assetDeliveryURL);
		
		GameObject obj = GameObject.Find("_Config");
		LoadLoginScene lls = obj.GetComponent<LoadLoginScene>();
		if (lls != null) {
			lls.StartLogin();
		} else {
			StartLogin();
		}
		// The success event is sent only for the first login in this process.
		if (firstLogin) {
			firstLogin = false;
			BIManager.Instance.SendGoogleAnalytics("/login_successful");
		}
	}

	/// <summary>
	/// Drops the session and restarts the intro with the stored credentials.
	/// </summary>
	private void EarlyLogoutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		CloseSession();
		IntroManager.destroyed = false;
		if (IntroManager.Instance != null) {
			IntroManager.Instance.LoadIntro(GameSettings.username, GameSettings.password);
		}
	}

	private void EarlyLogoutErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		CloseSession();
	}
	
	/// <summary>
	/// Records the login timing as an error and clears the timer so Update shows no timeout, then
	/// hands off to the shared error dialogs.
	/// </summary>
	protected void LoginErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		BIManager.Instance.SendTimingGoogleAnalytics("login", "client_manager", mLoginTime.TimeMills, "login_error");
		this.mLoginTime						= null;
		
		ErrorHandler(session, response, request);
	}
	
	/// <summary>
	/// Plays the AudioSource on the named child of the "Audio" object. If the object, child or clip
	/// is missing, it only logs a warning.
	/// </summary>
	public void PlaySoundCip(string clipName) 
	{
		GameObject audioRoot = GameObject.Find("Audio");
		if (audioRoot != null && audioRoot.transform != null) {
			Transform audioObject = audioRoot.transform.FindChild(clipName);
			if (audioObject != null && audioObject.gameObject != null) {
				if (audioObject.gameObject.GetComponent<AudioSource>() != null && audioObject.gameObject.GetComponent<AudioSource>().clip != null) {
					audioObject.gameObject.GetComponent<AudioSource>().Play();
				} else {
					Debug.LogWarning("Cannot find sound clip audio object");
				}
			} else {
				Debug.LogWarning("Cannot find sound clip game object");
			}
		} else {
			Debug.LogWarning("Cannot find audio game object");
		}
	}
	
	/// <summary>
	/// Takes the time snapshot. If a login was already active, it skips straight to
	/// PreloadComplete. Otherwise it starts the game managers, seeds player stats from the login
	/// reply and requests tiers. That begins the chain GetTiers, GetSiteFrame, then localized text,
	/// then PreloadComplete.
	/// </summary>
	public void StartLogin()
	{
		if (this.mLoginResponse.currentServerTime != null) {
			this.mServerTime	= (DateTime)this.mLoginResponse.currentServerTime;
		}
		this.mLocalTime			= System.DateTime.Now;
		
		if (GameSettings.isLoggedIn) {
			PreloadComplete();
		} else {
			GameSettings.isLoggedIn = true;

			TimeoutManager.Instance.Initialize();
			
			HeartBeat.Instance.active = true;
			SyncManager.Instance.Start();
			
			BuildingManager.Instance.Start();
			PlayerStatsUpdater.Instance.Start();
			PlayerInstancesManager.Instance.Start();
			MazeManager.Instance.Start();
			InboundNotificationService.Instance.Start();
			NPCManager.Instance.Start();
			MapsDestinationMarkersManager.Instance.Start();
			MissionController.Instance.Start();
			CollectionsManager.Instance.Start();
			ConsumableItemsManager.Instance.Start();
			WheelGameManager.Instance.Start();
			TradingManager.Instance.Start();
			SteamStoreManager.Instance.Start();
			NixManager.Instance.Start();
			TaskController.Instance.Start();
			QuestManager.Instance.Start();
			
			// A made-up heartbeat reply carries the login's player stats, so stats exist before
			// the first real heartbeat arrives.
			GSFHeartbeatSvc.GSFResponse firstResponse = new GSFHeartbeatSvc.GSFResponse();
			firstResponse.playerStats = this.mLoginResponse.playerStats;
			PlayerStatsUpdater.Instance.HeartBeatPlayerStatsHandler(firstResponse);
			
			MessageCenterManager.Instance.Init();
			
			PlayerInfoCache.Instance.Start();
			
			CurrencySVCS.Instance.GetCurrencyData();
						
			if (this.mLoginResponse.playerInfoTO != null) {
				// A non-empty world name takes the place of the player name as the shown name.
				this.player.playerName					= !string.IsNullOrEmpty(this.mLoginResponse.playerInfoTO.worldName) ? this.mLoginResponse.playerInfoTO.worldName : this.mLoginResponse.playerInfoTO.playerName;
				this.player.PlayerExpiryDate			= this.mLoginResponse.playerInfoTO.userSubscriptionExpiryDate;
				OptionsLoader.Instance.GetGameOptions(this.mLoginResponse.playerInfoTO);
			} else {
				Debug.LogError("playerInfoTO is null");
			}
			
			CrispManager.Instance.GetCrispActions();
			
			this.GetTiers();

			isFindable = this.mLoginResponse.playerInfoTO.findable;
		}
	}

	/// <summary>
	/// Rebuilds the tier map from scratch. A repeated tier oid in the reply would make Add throw.
	/// The tier matching the player's tierID sets free-play mode when unpaid. If none matches,
	/// mTier and the mode keep their old values. The site frame is requested only when the login
	/// reply had a session ID.
	/// </summary>
	private void GetTiersResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetTiersSvc.GSFResponse resp = (GSFGetTiersSvc.GSFResponse)response.Body;
		mAllTiers.Clear();

		foreach (GSFTier tier in resp.tiers) {
			mAllTiers.Add(tier.oid, tier);
			if (this.mLoginResponse.playerInfoTO.tierID == tier.oid) {
				this.mTier = tier;
				if (!this.mTier.paid) {
					GameSettings.isFreePlayMode = true;
					FreePlayModeManager.Instance.Start();
				} else {
					GameSettings.isFreePlayMode = false;
				}
			}
		}

		EStoreManager.Instance.Init();

		if (this.mLoginResponse.sessionID != null) {			
			this.GetSiteFrame();
		} else {
			Debugger.LogError("Invalid sessionID, login failed");
		}
	}

	private void CompleteTutorialResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		player.isTutorialCompleted = true;
	}
	
	/// <summary>
	/// The normal end of a logout. It runs the teardown first and then closes the session.
	/// </summary>
	private void LogoutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{	
		PerformLogoutTasks();
		CloseSession();
	}
	
	protected virtual void LogoutErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		PerformLogoutTasks();
		CloseSession();
	}
	
	/// <summary>
	/// Resets nearly all game managers, UI, caches and static flags, then starts loading the Login
	/// scene. Clearing mLoggingOut and mForcedLogout here turns disconnect dialogs back on for the
	/// next login.
	/// </summary>
	private void PerformLogoutTasks() 
	{
		currentUserName				= string.Empty;
		this.mPlayer				= null;
		
		UIManager.Instance.root.DestroyAllUnmarkedWidgets();
		UIManager.Instance.root.WidgetCleanup();
		
		ChatManager.Instance.StopChatNotifications();
		ChatManager.Instance.CleanUp();
		InitFriendMangerNotificationManagerCommand.hasDone = false;
		InboundNotificationService.Instance.Stop();
		AchievementsNotificationManager.Instance.Stop();
		CollectionsManager.Instance.Stop();
		WheelGameManager.Instance.Stop();
		TradingManager.Instance.Stop();
		TutorialManager.Instance.Stop();
		SyncManager.Instance.Stop();
		BuildingManager.Instance.Stop();
		PlayerStatsUpdater.Instance.Stop();
		PlayerInstancesManager.Instance.Stop();
		MazeManager.Instance.Stop();
		NPCManager.Instance.Stop();
		MissionController.Instance.Stop();
		NixManager.Instance.Stop();
		GiftingSvcManager.Instance.Stop();
		SuggestFriendCenterGUI.Instance.CleanUp();
		MapsDestinationMarkersManager.Instance.CleanUp();
		MiniGameManager.Instance.CleanUp();
		NPCName.CleanUp();
		
		if (BuilderOptions.Instance != null) {
			BuilderOptions.Instance.CleanUp();
		}
		
		if (CameraController.Instance != null) {
			CameraController.Instance.Cleanup();
		}
		
		GameObject go = GameObject.Find("Main Camera");
		if (go != null) {
			if (go.GetComponent<Camera>() != null) {
				go.GetComponent<Camera>().enabled = true;
			}
		}
		
		PlayerController.DontDestroy	= false;
		USLoginAnnouncement.firstTime	= true;
		Aquarium.zoomed = false;
		MiniGameManager.Instance.Destroy();
		MazeManager.Instance.firstEntry = true;
		CameraManager.Instance.CleanUp();
		EStoreManager.Instance.CleanUp();
		MessageCenterManager.Instance.CleanUp();
		AssetCache.Instance.Clear();
		AvatarAssembler.Cleanup();
		AvatarManager.Instance.globalAnimationUrls.Clear();
		InventoryManager.Instance.isInventoryListDirty = false;   // Stop update if in middle of refresh
		USWorldShopDataConectionManager.Instance.CleanUp();
		ActionItemManager.Instance.Cleanup();
		SyncManager.Instance.CleanUp();
		HomeShopManager.Instance.Close();
		USWorldShopManager.Instance.CleanUp();
		ShopManager.Instance.CleanUp();
		SteamStoreManager.Instance.CleanUp();
		GeneralTaskConfiguration.Instance.CleanUp();
		EventReceiver.CleanUp();
		USUserTogglePortrait.CleanUp();
		USUserToggleMinimap.CleanUp();
		WindowManager.Instance.CleanUp();
		AvatarManager.Instance.CleanUp();
		DressAvatarManager.Instance.CleanUp();
		InventoryManager.Instance.CleanUp();
		ZoneMap.Instance.CleanUp();
		LoadPreloadAssetsCommand.CleanUp();
		LoadPreloadTexturesCommand.CleanUp();
		ZoneManager.Instance.CleanUp();
		ZoneMapUIManager.Instance.CleanUp();
		TaskActionItem.ResetGameStarted();
		RewardSequenceManager.Instance.CleanUp();
		FriendManager.Instance.CleanUp();
		
		GUIStateManager.Instance.currentState = GUIStateManager.State.Main;
		
		JournalManager.Instance.CleanUp();
		JournalCardsManager.Instance.CleanUp();
		
		SoundManager.Instance.CleanUp();
		OptionsLoader.Instance.CleanUp();
		EStoreLaunchUIManager.Instance.CleanUp();
		
		HUDManager.Instance.CleanUp();
		LDScriptManager.Instance.CleanUp();
		TransitionManager.Instance.CleanUp();
		
		MessageDialogManager.Instance.ClearQueue();
		MessageDialogManager.Instance.ClearTimedQueue();
		
		TutorialBase.CleanUp();
		TimeoutManager.Instance.CleanUp();

		USMerchandiseThumbnail.CleanUp();
		USDressingArea.CleanUp();

		USHUDInterface.visiblityLocked = false;
		LDAnimation.AllScripts.Clear();
		ItemDeliveryParticleEffects.Instance.CleanUp();
		ConsumableItemsManager.Instance.CleanUp();
		ZoneAreasColorConvertor.Instance.Clear();

		PlayerInfoCache.Instance.Stop();

		FishingGameState.CleanUp();

		// Clean Up _Config
		GameObject _Config = GameObject.Find("_Config");
		if (_Config != null) {
			LoadLoginScene localLoginScene = _Config.GetComponent<LoadLoginScene>();
			if (localLoginScene != null) {
				localLoginScene.Cleanup();
			}
			// DestroyImmediate removes _Config at once, not at the end of the frame as Destroy
			// does.
			GameObject.DestroyImmediate(_Config);
		}
		
		// Clean Up _Tween_Button_Parent
		GameObject tween_Button_Parent = GameObject.Find("_Tween_Button_Parent");
		if (tween_Button_Parent != null) {
			// Counts down from the last child, so each index still points at the right child while
			// the children are destroyed.
			for (int i = tween_Button_Parent.transform.childCount - 1; i >= 0; i--) {
				GameObject.Destroy(tween_Button_Parent.transform.GetChild(i).gameObject);
			}
		}
		

		if (PlayerAvatarCam.RenderTexture != null) {												// Something holds on still even when layout is destroyed, that is why we must use release() and not just destroy
			PlayerAvatarCam.RenderTexture.Release();
			PlayerAvatarCam.RenderTexture 			= null;
		}
		
		if (ProgressMeter.MeterTextureSurface != null) {
			ProgressMeter.MeterTextureSurface.Release();
			ProgressMeter.MeterTextureSurface		= null;
		}
		

		// Destroy JournalRegistrationObject Game Object
		GameObject journalRegistrationObject = GameObject.Find("JournalRegistrationObject");
		if (journalRegistrationObject != null) {
			GameObject.Destroy(journalRegistrationObject);
		}

		if (AvatarManager.Instance.activeAvatarObject != null) {
			GameObject.Destroy(AvatarManager.Instance.activeAvatarObject);
		}


		BillboardAdvertizingUIManager.CleanUp();
		SiteContentFactory.Instance.Clear();
		NotificationService<object>.Cleanup();

		DownloadManager.Instance.UnloadResourceByID(null, true);
		DownloadManager.currentSceneId				= null;					// Hack to force a reload
		DownloadManager.currentSceneIdForCache		= null;					// Hack to force a reload
		
		// Runs after the references above are released, so their assets can be unloaded and
		// collected.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		GameSettings.isLoggedIn						= false;
		firstLoading								= true;
		
		mLoggingOut									= false;
		mForcedLogout								= false;
		
		IntroObjectController.fastForwardIntroPart	= false;
		IntroObjectController.skipIntro				= false;
		IntroObjectController.skipIntroPart			= false;
		
		if (GameSettings.URLParams.ContainsKey("logoutURL")) {
			GameSettings.OpenUrl(GameSettings.URLParams["logoutURL"]);
		}
		
		// Resets the resolution only when the inactivity time is more than the timeout length plus
		// the logout delay.
		if (TimeoutManager.Instance.InactivityTime > GameConfig.Instance.timeoutLength + GameConfig.Instance.logoutDelay) {
			if (ResolutionManager.Instance != null) {
				ResolutionManager.Instance.SetResolution();
			}
		}

		LoadCallback(null, null, null);
	}

	/// <summary>
	/// Its signature matches a load callback, but it ignores its arguments and starts loading the
	/// Login scene without waiting.
	/// </summary>
	private void LoadCallback(string path, object www, object param)
	{
		Application.LoadLevelAsync("Login");
	}

	/// <summary>
	/// Closes the session and shows the account-not-verified warning. Its OK and close actions
	/// re-enable the login buttons.
	/// </summary>
	private void UnverifiedLogoutResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		CloseSession();
		
		WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Account not verified",
		                                                                               "Please respond to the e-mail sent to you to verify your account before logging in");
		message.SetOnOKCallback(this.onClickCallback);
		message.SetOnCloseCallback(this.onCloseCallback);
		PlaySoundCip("SFXLoginFailure");
	}
	
	private void GetLangLocaleResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}
	
	/// <summary>
	/// Registers site content and gets animation lists, then fills the public asset lists.
	/// TryGetValue sets a list to null when its key is missing. Only localized text is downloaded
	/// here, and PreloadComplete runs once it finishes, or at once if the frame has none. If there
	/// is no frame or asset map, the chain stops with only a log.
	/// </summary>
	private void GetSiteFrameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetSiteFrameSvc.GSFResponse resp = (GSFGetSiteFrameSvc.GSFResponse)response.Body;
		GSFSiteFrame sf = resp.siteFrame;
		
		if (sf != null) {
			if (sf.assetMap != null) {
				SiteContentFactory.Instance.CreateContent("SiteFrameContent", sf.assetMap);

				List<GSFAsset> anims;
				if (sf.assetMap.TryGetValue("Animation_Unity3D", out anims)) {
					foreach (GSFAsset anim in anims) {
						AvatarManager.Instance.globalAnimationUrls.Add(anim.resName, anim);
					}
				}

				List<GSFAsset> nixAnims;
				if (sf.assetMap.TryGetValue("Nix_Animation_Unity3D", out nixAnims)) {
					NixManager.Instance.animationAssets = nixAnims;
				}
				
				// Load Audio Mapping File
				SoundManager.Instance.LoadAudioMapping("AudioMapping.txt");

				DownloadManager.LoadAsset("UI/Layouts/Chat_NPC_Layout.txt", null, typeof(TreeNode));
				
				if (!sf.assetMap.TryGetValue("Audio", out audioClipList)) {
					Debugger.LogWarning("There are no audio clips for this project");
				}
				
				if (!sf.assetMap.TryGetValue("Preload_PrefabUnity3D", out preloadList)) {
					Debugger.LogWarning("There are no preload assets for this project");
				}

				if (!sf.assetMap.TryGetValue("Config_Text", out configList)) {
					Debugger.LogWarning("There are no config files for this project");
				}
				
				if (!sf.assetMap.TryGetValue("Movie_Unity3D", out movieList)) {
					Debugger.LogWarning("There are no movies for this project");
				}

				
				// Only load Localized text at this point
				Dictionary<string, List<GSFAsset>> loadListMap = new Dictionary<string, List<GSFAsset>>();
				List<GSFAsset> LocalizedText;
				if (!sf.assetMap.TryGetValue("LocalizedText", out LocalizedText)) {
					Debugger.LogWarning("There are no localization text assets for this project");
				} else {
					loadListMap.Add("LocalizedText", LocalizedText);
				}
				
	
				if (loadListMap.Count > 0) {
					AssetDownloadManager.LoadAssetMap(loadListMap, this.PreloadComplete);
				} else {
					PreloadComplete();
				}

			} else {
				Debugger.LogError("no assetmap for siteframe");
			}
		} else {
			Debugger.LogError("There is no siteframe, check CMS");
		}
	}

	/// <summary>
	/// Needs the _Config object. If it carries LoadLoginScene, the login avatar loads and the
	/// localization callback is cleared first. Otherwise the zone loads.
	/// </summary>
	private void PreloadComplete()
	{
		GameObject obj = GameObject.Find("_Config");
		LoadLoginScene lls = obj.GetComponent<LoadLoginScene>();
		if (lls != null) {
			Localization.Instance.loadCallback = null;
			lls.LoadLoginAvatar();
		} else {
			LoadZone();
		}
	}

	/// <summary>
	/// Goes to the test zone when that setting is on, and to the home yard otherwise.
	/// </summary>
	public void LoadZone()
	{
		if (GameSettings.goTestZone) {
			ZoneManager.Instance.TravelToZone(GameSettings.testZoneOID, true);
		} else {	
			ZoneManager.Instance.TravelToHomeYard(true, null);
		}
	}
	
	/// <summary>
	/// The base handler runs first, and then the first matching branch picks the response. A
	/// duplicate login only sets both disconnect flags, and Update turns that into the
	/// connection-trouble warning. A timeout or the redirect code restarts the intro. Every other
	/// branch shows a warning whose OK and close re-enable the login buttons and drop the session.
	/// </summary>
	protected override void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		base.ErrorHandler(session, response, request);
		
		if (response.AppCode == (int) GSFErrorCode.SessionAlreadyInUse) {//duplicate login
			isDisconnected = true;
			isSyncDisconnected = true;
		} else if (response.AppCode == (int) AuthenticationErrorCode.IncorrectPassword) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! You've either entered the wrong username or an incorrect password. Please try again!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) PasswordRecoverErrorCode.PasswordRecoveryFailure) {
			CrispManager.Instance.GetPlayerCrispDataLoggedOut();
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) AuthenticationErrorCode.UserSubscriptionExpired) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! Your user is expired!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == 0 && response.ResultCode == (int) PlatformModuleErrorCode.OperationRejected) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! You've either entered the wrong username or an incorrect password. Please try again!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) GSFErrorCode.SessionAlreadyInUse && response.ResultCode == (int) PlatformModuleErrorCode.OperationRejected) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! An error has occurred with the session. Try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) GSFErrorCode.ConversationCreationFailed && response.ResultCode == (int) PlatformModuleErrorCode.OperationRejected) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! An error related to rule definition has occurred. Try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) PlatformModuleErrorCode.NoNodeAvailable) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! The game server is currently not available. Try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == (int) AuthenticationErrorCode.UserLocked) {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! Your user is locked at the moment. Try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		} else if (response.AppCode == 301) { // redirect to Intro
			IntroManager.destroyed = false;
			IntroManager.Instance.LoadIntro(GameSettings.username, GameSettings.password);
		} else if (response.AppCode == (int) GSFErrorCode.RequestTimedOut) {
			IntroManager.destroyed = false;
			IntroManager.Instance.LoadIntro(GameSettings.username, GameSettings.password);
		} else {
			WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Authentication Failed",
			             "Sorry! An error has occurred when trying to login. Try again later!");
			message.SetOnOKCallback(this.onClickCallback);
			message.SetOnCloseCallback(this.onCloseCallback);
			PlaySoundCip("SFXLoginFailure");
		}
	}

	/// <summary>
	/// Both this and onClickCallback re-enable the login buttons, drop the session and post
	/// LoginError.
	/// </summary>
	public void onCloseCallback()
	{
		ResetButtons();
		CloseSession();
		NotificationService<object>.Notify("LoginError", null);
	}

	public void onClickCallback()
	{
		ResetButtons();
		CloseSession();
		NotificationService<object>.Notify("LoginError", null);
	}

	/// <summary>
	/// Replaces the dead session with a new one through RecreateSession. The flag is cleared so
	/// Update does not show another dialog.
	/// </summary>
	public void onClickCallbackReconnect()
	{
		CloseSession();
		Instance.isDisconnected = false;
		RecreateSession(GameSettings.GetServerIPFromURL(), GameSettings.GetServerPortFromURL());
	}

	/// <summary>
	/// Uses Logout(false) so the teardown does not wait for a reply from a server that can no
	/// longer be reached.
	/// </summary>
	public void onClickCallbackDisconnected()
	{
		if (AWLoadingScreen.isActive)
		{
			NotificationService<bool>.Notify("DestroyLoadingScreen", true);
		}

		ResetButtons();
		Logout(false);
	}

	/// <summary>
	/// Sets eventHandling to 3 on each button named by disabledButtons. When the login layout is
	/// absent, the list is empty and nothing changes.
	/// </summary>
	public void ResetButtons()
	{
		List<string> buttonNames = disabledButtons;
		UIWidget login = loginLayout;
		
		if (buttonNames != null) {
			foreach (string name in buttonNames) {
				(login.FindWidget(name) as UIButton).eventHandling = 3;
			}
		}
	}
}

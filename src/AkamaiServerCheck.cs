using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Startup gate run as a state machine in Update: connection-type prompt, then server status and
/// version check, then waiting for layout before showing a result dialog or starting Steamworks.
/// </summary>
public class AkamaiServerCheck : MonoBehaviour
{
    private enum CheckerState 
    {
        Idle,
        WaitingForWifiCheck,
        WaitingForServerCheck,
        WaitingForLayout, 
        WaitingForMessage,
        WaitingForRetry,
        WaitingForRestart
    }

    // Cached Variables
    private CheckerState mState;
    private bool mServerChecking, mServerChecked;
    private bool mWifiChecked;

    void Start()
    {
        // When the initial check has already run in this session, the server check is skipped and
        // the component goes straight to success.
        if (!mWifiChecked)
            mState = CheckerState.WaitingForWifiCheck;
        else
        {
            if (!GameSettings.initialCheckDone)
                mState = CheckerState.WaitingForServerCheck;
            else
            {
                mState = CheckerState.Idle;
                ServerCheckSuccess();
            }
        }
    }

    IEnumerator CheckServerStatus()
    {
        // The service url from the game settings
        string url = GameSettings.GetUrl("AkamaiService");

        // Make sure the url is usable, if not then default to the game's service
        if (url == null)
        {
            // Used only when the settings return null; an empty URL is passed through unchanged.
            url = "http://status.example/service/binary.html";
        }
        
        WWW req = new WWW (url);
        yield return req;
        Debug.Log("CheckServerStatus for " + url);



        // If the check to the server failed, or the services says the site is full
        if (!string.IsNullOrEmpty(req.error) || req.text.Contains("AWFull.jpg"))
        {
            mServerChecked = true;
            GameSettings.isServerDown = true;

            // If there is an error
            //  OR
            // If the service says the game is full
            if (!string.IsNullOrEmpty(req.error))
            {
                Debug.LogError("Server down. Error occured when checking with " + req.error);
                BIManager.Instance.SendGoogleAnalytics("/akamai_server_check_failed/" + req.error);
            }
            else
            { 
                Debug.LogError("Server down. Site is full");
                BIManager.Instance.SendGoogleAnalytics("/akamai_server_check_failed/AwFull.jpg");
            }
        }
        else
        {
             // Success here does not yet set mServerChecked; it is set when the version reply or
             // error arrives, or when no session can be created.
             CheckClientVersion();
        }
    }

    private void CheckClientVersion()
    {
        // Try to create a session
        if (ClientManager.Instance.CreateSession(GameSettings.GetServerIPFromURL(), GameSettings.GetServerPortFromURL(), true))
        {
            ClientManager.Instance.session.SendMessage(ServiceClass.UserServer, ServiceType.GET_CLIENT_VERSION_INFO, new GSFGetClientVersionInfoSvc.GSFRequest("AmazingWorld"), GetClientVersionInfoResponseHandler, GetClientVersionInfoErrorHandler);
        }
        else
        {
            mServerChecked = true;
            GameSettings.isServerDown = true;
        }
    }

    private void GetClientVersionInfoResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetClientVersionInfoSvc.GSFResponse responseBody = (GSFGetClientVersionInfoSvc.GSFResponse) response.Body;
        Debug.Log(responseBody.clientVersionInfo);

        // If the server is sending a version number that we can use
        if (!string.IsNullOrEmpty(responseBody.clientVersionInfo))
        {
            // Separate out the version number from the 'forceUpdate' option
            string[] versions = responseBody.clientVersionInfo.Split(new char[]{'.'});
            // Expected form is "<number>.<forceFlag>", e.g. "42.true": 42 is compared with the
            // local version and "true" upgrades the prompt to a forced update. A non-numeric first
            // part makes Convert throw.
            if (versions.Length >= 2)
            {
                // Parse the version number
                GameSettings.serverVersion = System.Convert.ToInt32(versions[0]);

                // If the server needs an update
                if (GameSettings.serverVersion != GameSettings.clientLocalVersion)
                {
                    // Set the client to ask for an update
                    GameSettings.needsUpdate = UpdateType.OptionalUpdate;

                    // Log this
                    BIManager.Instance.SendGoogleAnalytics("/client_old_version/" + GameSettings.clientLocalVersion);

                    // If the second part of the string is set to force an update
                    if (versions[1] == "true")
                    {
                        // Set the client to need a forced update
                        GameSettings.needsUpdate = UpdateType.ForceUpdate;

                        // Log this
                        BIManager.Instance.SendGoogleAnalytics("/client_old_version_force_update");
                    }
                }
            }
        }

        // Close the session
        FinalizeOperation();
    }

    protected void GetClientVersionInfoErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));

        // Close the session
        FinalizeOperation();
    }

    private void FinalizeOperation()
    {
        // Both the reply and error handlers end here, so the session is closed and the Update loop
        // can leave the server-check state either way.
        ClientManager.Instance.CloseSession();
        mServerChecked = true;
    }
    
    void Update()
    {
        switch (mState)
        {
            case CheckerState.WaitingForWifiCheck:
                // The flag makes the prompt appear only once even though Update keeps running
                // while the dialog is open.
                if (!mWifiChecked)
                {
                    mWifiChecked = true;
                    // Anything other than a local-area connection, including no connection, shows
                    // the data-usage prompt.
                    if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        ConfirmMessage message = (ConfirmMessage) MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "WiFi Not Used", 
                            "Amazing World may require heavy data usage. We recommend using a WiFi connection. Would you like to proceed?");
                        message.SetOnCancelCallback(this.ExitOnClick);
                        message.SetOnConfirmCallback(this.WifiCheckSuccess);
                    }
                    else
                        WifiCheckSuccess();
                }

                break;
            case CheckerState.WaitingForServerCheck:
                // The coroutine starts only once; later frames just poll mServerChecked.
                if (!mServerChecking)
                {
                    mServerChecking = true;

                    StartCoroutine (CheckServerStatus());                        
                }

                if (mServerChecked)
                    mState = CheckerState.WaitingForLayout;

                // This is needed for client updates to UI to update correctly
                ClientManager.Instance.TempUpdate();
                    
                break;
            case CheckerState.WaitingForLayout: // Wait until layout done
                // Need to wait until the UI Manager and the user sprites to finish loading before continuing
                if (UIManager.Instance != null && UIManager.Instance.layoutUpdated && DownloadManager.Instance != null)
                {
                    mState = CheckerState.Idle;

                    // Turn on the debugger
                    Debugger.Instance.isEnabled = GameSettings.debuggingEnabled;

                    // Dialog priority: server down first, then forced update, then optional
                    // update.
                    if (GameSettings.isServerDown)
                    {
                        WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Server Busy",
                            "Amazing World is down for maintenance. Please try again later!");
                        message.SetOnOKCallback(ExitOnClick);
                    }
                    else if (GameSettings.needsUpdate == UpdateType.ForceUpdate)
                    {
                        WarningMessage message = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Client Update",
                            "Your version of Amazing World is out of date. Please exit the game and then re-start Amazing World to update.");
                        message.SetOnOKCallback(ExitOnClick);
                    }
                    else if (GameSettings.needsUpdate == UpdateType.OptionalUpdate)
                    {
                        ConfirmMessage message = (ConfirmMessage) MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Client Update", 
                            "Your version of Amazing World is out of date. You may play the game, but some new features might not work. Do you wish to continue?");
                        message.SetOnCancelCallback(this.ExitOnClick);
                        message.SetOnConfirmCallback(this.ServerCheckSuccess);
                    }
                    else
                        ServerCheckSuccess();
                }
                break;
        }
        return;
    }

    void WifiCheckSuccess()
    {
        mState = CheckerState.WaitingForServerCheck;
    }

    void ServerCheckSuccess()
    {
        // Only create Steamworks manager when it's not created already
        if (GameSettings.host == Host.steam && GameObject.Find("_Steamworks") == null)
        {
            GameObject steamWorksGO = new GameObject("_Steamworks");
            steamWorksGO.AddComponent<Steamworks>();
        }

        // Disabling stops Update, and initialCheckDone makes a later Start skip straight to
        // success.
        this.enabled = false;
        GameSettings.initialCheckDone = true;
    }

    void ExitOnClick()
    {
        // Marking a forced update keeps the game from continuing, since in the editor Quit is
        // skipped and play would otherwise go on.
        GameSettings.needsUpdate = UpdateType.ForceUpdate; // Prevent game from starting
        GameSettings.initialCheckDone = true;   // Skip akamai check on next run-through
        if (!Application.isEditor)
        {
            Application.Quit();
        }

        // Web player builds cannot close themselves, so the user is asked to clear the cache
        // instead.
        if (Application.isWebPlayer)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,"Close Application","Please clear your browser's cache!");
        }            
    }
}

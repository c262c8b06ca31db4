/*
 * Wraps the intro's server requests: site frame, random names, name validation, selection and
 * availability, and player registration. It also handles closing the intro. Each request method
 * first makes sure a session exists through Initialize, except SelectedName and SendHeartbeat. It
 * then stores the caller's callback in a field and sends the call through UserServiceCall with
 * matching response and error handlers. The handlers turn the server reply into callback
 * arguments. Registration chains two calls, player then avatar. CloseIntro removes the intro UI,
 * hands rendering to a temporary camera and unloads the intro only when a "ReadyToDeleteIntro"
 * notification arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IntroServiceCallManager : BaseCommunicationManager
{
    public delegate void GetSiteFrameCallback(GSFSiteFrame frame);
    public delegate void GetRandomNameCallback(string name);
    public delegate void GetRandomNamesCallback(List<string> names);
    public delegate void ValidateNameCallback(bool valid, object callData);
    public delegate void CheckNameAvailabilityCallback(bool valid, object callData);
    public delegate void RegisterPlayerCallback(bool successful, int errorCode);
	
	/// <summary>
	/// Created eagerly when the class is first used.
	/// </summary>
	private static IntroServiceCallManager mInstance = new IntroServiceCallManager();
	public static IntroServiceCallManager Instance
	{
		get { return mInstance; }
	}
    public void SendHeartbeat()
    {
        // Sent only when a session already exists; with no handlers, any reply is ignored.
        if (ClientManager.Instance.session != null)
            UserServiceCall(
                GSFSvcKind.HeartbeatSvc,
                new GSFHeartbeatSvc.GSFRequest(0f, 0f, 0f, 0f, 0L),
                null, null, 1);
    }
    private GetSiteFrameCallback mSiteFrameCallback;
    public void GetSiteFrame(GetSiteFrameCallback callback)
    {
        Initialize();

        // Each call overwrites the stored callback, so overlapping requests all report to the
        // latest caller.
        mSiteFrameCallback = callback;
        UserServiceCall(
            GSFSvcKind.GetSiteFrameSvc,
            new GSFGetSiteFrameSvc.GSFRequest(1, ClientManager.Instance.languageID, null, null, null, null, false),
            new GSFSession.CallResponseHandler(GetSiteFrameResponseHandler),
            new GSFSession.CallErrorHandler(ErrorHandler));
    }
    private void GetSiteFrameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        GSFGetSiteFrameSvc.GSFResponse msg = (GSFGetSiteFrameSvc.GSFResponse)response.Body;

        // The asset delivery URL is updated from the response before the caller is notified.
        GameSettings.assetDeliveryURL = msg.assetDeliveryURL;
        if (mSiteFrameCallback != null)
            mSiteFrameCallback(msg.siteFrame);
    }


    private GetRandomNameCallback mGetRandomNameCallback;
    public void GetRandomName(GetRandomNameCallback getRandomNameCallback)
    {
        Initialize();

        // Asks for one name of type "second_name"; the caller always receives a string, the first
        // name or an empty one on no result or error.
        mGetRandomNameCallback = getRandomNameCallback;
        UserServiceCall(
            GSFSvcKind.GetRandomNamesSvc,
            new GSFGetRandomNamesSvc.GSFRequest(1, "second_name"),
            new GSFSession.CallResponseHandler(GetRandomNameResponseHandler),
            new GSFSession.CallErrorHandler(GetRandomNameErrorHandler),
            1);
    }
    private void GetRandomNameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        GSFGetRandomNamesSvc.GSFResponse msg = (GSFGetRandomNamesSvc.GSFResponse)response.Body;

        if (mGetRandomNameCallback != null)
        {
            if (msg.names != null && msg.names.Count > 0)
                mGetRandomNameCallback(msg.names[0]);
            else
                mGetRandomNameCallback(string.Empty);
        }
    }
    private void GetRandomNameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        base.ErrorHandler(session, response, request);

        if (mGetRandomNameCallback != null)
            mGetRandomNameCallback(string.Empty);
    }


    private Dictionary<string, GetRandomNamesCallback> mGetRandomNamesCallbacks = new Dictionary<string, GetRandomNamesCallback>();
    public void GetRandomNames(int count, string type, GetRandomNamesCallback getRandomNamesCallback)
    {
        Initialize();

        // One callback is kept per name-part type; a second request of the same type replaces the
        // first request's callback.
        if (mGetRandomNamesCallbacks.ContainsKey(type))
            mGetRandomNamesCallbacks[type] = getRandomNamesCallback;
        else
            mGetRandomNamesCallbacks.Add(type, getRandomNamesCallback);
        UserServiceCall(
            GSFSvcKind.GetRandomNamesSvc,
            new GSFGetRandomNamesSvc.GSFRequest(count, type),
            new GSFSession.CallResponseHandler(GetRandomNamesResponseHandler),
            new GSFSession.CallErrorHandler(GetRandomNamesErrorHandler), 1);
    }
    private void GetRandomNamesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        GSFGetRandomNamesSvc.GSFResponse msg = (GSFGetRandomNamesSvc.GSFResponse)response.Body;
        GSFGetRandomNamesSvc.GSFRequest reqMsg = (GSFGetRandomNamesSvc.GSFRequest)request.Body;
        GetRandomNamesCallback callback = null;
        // The reply is routed by the request's namePartType back to that type's callback; if there
        // is none, nothing happens.
        if (mGetRandomNamesCallbacks.TryGetValue(reqMsg.namePartType, out callback) && callback != null)
            callback(msg.names);
    }
    private void GetRandomNamesErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        base.ErrorHandler(session, response, request);

        GSFGetRandomNamesSvc.GSFRequest reqMsg = (GSFGetRandomNamesSvc.GSFRequest)request.Body;
        GetRandomNamesCallback callback = null;
        if (mGetRandomNamesCallbacks.TryGetValue(reqMsg.namePartType, out callback) && callback != null)
            callback(null);
    }

    private ValidateNameCallback mSelectNameCallback;
    private object mSelectNameCallData;
    /// <summary>
    /// Does not call Initialize, so it relies on an already open session.
    /// </summary>
    public void SelectedName(string name, ValidateNameCallback selectNameCallback, object selectNameCallData)
    {
        mSelectNameCallback = selectNameCallback;
        mSelectNameCallData = selectNameCallData;
        UserServiceCall(
            GSFSvcKind.UpdatePlayerNameSvc,
            new GSFSelectedPlayerNameSvc.GSFRequest(name),
            new GSFSession.CallResponseHandler(SelectedNameResponseHandler),
            new GSFSession.CallErrorHandler(SelectedNameErrorHandler), 1);

    }
    private void SelectedNameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        if (mSelectNameCallback != null)
            mSelectNameCallback(true, mSelectNameCallData);

    }
    private void SelectedNameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        // A NoCurrentSession error skips the base error handling, but the caller is still told
        // false.
        if (response.AppCode != (int)GSFErrorCode.NoCurrentSession)
            base.ErrorHandler(session, response, request);

        if (mSelectNameCallback != null)
            mSelectNameCallback(false, mSelectNameCallData);
    }



    private ValidateNameCallback mValidateNameCallback;
    private object mValidateNameCallData;
    public void ValidateName(string name, ValidateNameCallback validateNameCallback, object validateNameCallData)
    {
        Initialize();

        mValidateNameCallback = validateNameCallback;
        mValidateNameCallData = validateNameCallData;
        UserServiceCall(
            GSFSvcKind.ValidateNameSvc,
            new GSFValidateNameSvc.GSFRequest(name),
            new GSFSession.CallResponseHandler(ValidateNameResponseHandler),
            new GSFSession.CallErrorHandler(ValidateNameErrorHandler), 1);

    }
    private void ValidateNameResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        GSFValidateNameSvc.GSFResponse msg = (GSFValidateNameSvc.GSFResponse)response.Body;

        // The name counts as valid only when the server's filterName comes back null or empty.
        if (mValidateNameCallback != null)
            mValidateNameCallback(string.IsNullOrEmpty(msg.filterName), mValidateNameCallData);

    }
    private void ValidateNameErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        base.ErrorHandler(session, response, request);

        if (mValidateNameCallback != null)
            mValidateNameCallback(false, mValidateNameCallData);
    }


    private CheckNameAvailabilityCallback mCheckNameAvailabilityCallback;
    private object mCheckNameAvailabilityCallData;
    public void CheckNameAvailability(string name, string password, CheckNameAvailabilityCallback checkNameAvailabilityCallback, object checkNameAvailabilityCallData)
    {
        Initialize();

        mCheckNameAvailabilityCallback = checkNameAvailabilityCallback;
        mCheckNameAvailabilityCallData = checkNameAvailabilityCallData;
        UserServiceCall(
            GSFSvcKind.CheckUserNameAvailabilitySvc,
            new GSFCheckUsernameSvc.GSFRequest(name, password),
            new GSFSession.CallResponseHandler(CheckNameAvailabilityResponseHandler),
            new GSFSession.CallErrorHandler(CheckNameAvailabilityErrorHandler), 1);

    }
    private void CheckNameAvailabilityResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        if (mCheckNameAvailabilityCallback != null)
            mCheckNameAvailabilityCallback(true, mCheckNameAvailabilityCallData);

    }
    private void CheckNameAvailabilityErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        // Any error code other than UserAlreadyExists reports the name as available, and this
        // handler does not call the base error handling.
        if (mCheckNameAvailabilityCallback != null)
        {
            bool nameTaken = response.AppCode == (int)GSFErrorCode.UserAlreadyExists;
            mCheckNameAvailabilityCallback(!nameTaken, mCheckNameAvailabilityCallData);
        }
    }

    private RegisterPlayerCallback mRegisterPlayerCallback;
    /// <summary>
    /// Rebuilt on each registration and sent later with the avatar call.
    /// </summary>
    private List<GSFOID> mInventoryIds = new List<GSFOID>();
    private List<GSFOID> mInventorySlotIds = new List<GSFOID>();
    public void RegisterPlayer(string name, string password, string email, RegisterPlayerCallback registerPlayerCallback)
    {
        Initialize();

        mRegisterPlayerCallback = registerPlayerCallback;
        mInventoryIds.Clear();
        mInventorySlotIds.Clear();
        // Item ids and slot ids are added in pairs, so the same index refers to one item in both
        // lists.
        if (SelectionsManager.Instance.pantsId != null)
        {
            mInventoryIds.Add(SelectionsManager.Instance.pantsId);
            mInventorySlotIds.Add(SelectionsManager.Instance.pantsSlodId);
        }
        if (SelectionsManager.Instance.shirtId != null)
        {
            mInventoryIds.Add(SelectionsManager.Instance.shirtId);
            mInventorySlotIds.Add(SelectionsManager.Instance.shirtSlodId);
        }

        int isFB = 0;
        // Starts from cnl and appends ";" plus clickid when present, so cnl "x" with clickid "7"
        // gives "x;7".
        string affilInfo = GameSettings.cnl;

        if(!string.IsNullOrEmpty(GameSettings.clickid))
        {
            affilInfo = affilInfo + ";" + GameSettings.clickid;
        }

        // A cnl equal to facebook, ignoring case, replaces the affiliate info with "facebook" and
        // sets isFB to 1.
        if (!string.IsNullOrEmpty(GameSettings.cnl) && GameSettings.cnl.ToLower() == Host.facebook.ToString().ToLower())
        {
            affilInfo = "facebook";
            isFB = 1;
        }

        // Checked last, so a google host overrides the facebook case.
        if(GameSettings.host == Host.google){
            affilInfo = "google";
            isFB = 0;
        }

        UserServiceCall(GSFSvcKind.RegisterPlayerSvc,
            new GSFRegisterPlayerSvc.GSFRequest(GameSettings.Token, password, email,
                                    null, "U", null, name, SelectionsManager.Instance.worldName, 
                                    true, affilInfo, string.Empty, isFB),
			new GSFSession.CallResponseHandler(RegisterPlayerResponseHandler),
			new GSFSession.CallErrorHandler(RegisterPlayerErrorHandler));
    }

    /// <summary>
    /// Success here does not notify the caller; it chains the avatar registration using the new
    /// playerId.
    /// </summary>
    private void RegisterPlayerResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        GSFRegisterPlayerSvc.GSFResponse msg = (GSFRegisterPlayerSvc.GSFResponse)response.Body;

        UserServiceCall(GSFSvcKind.RegisterAvatarForRegistrationSvc,
            new GSFRegisterAvatarForRegistrationSvc.GSFRequest(msg.playerId, null, SelectionsManager.Instance.avatarName,
                                                               null, SelectionsManager.Instance.avatarId, mInventoryIds, mInventorySlotIds),
            new GSFSession.CallResponseHandler(RegisterAvatarResponseHandler),
            new GSFSession.CallErrorHandler(RegisterAvatarErrorHandler), 1);
    }
    private void RegisterPlayerErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        base.ErrorHandler(session, response, request);

        // The caller receives the server's AppCode on failure and (true, 0) only after the avatar
        // step succeeds.
        if (mRegisterPlayerCallback != null)
            mRegisterPlayerCallback(false, response.AppCode);
    }
    private void RegisterAvatarResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        if (mRegisterPlayerCallback != null)
            mRegisterPlayerCallback(true, 0);
    }
    private void RegisterAvatarErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext)
    {
        base.ErrorHandler(session, response, request);

        if (mRegisterPlayerCallback != null)
            mRegisterPlayerCallback(false, response.AppCode);
    }


    public void TerminateIntro()
    {
        WarningMessage msgDialog = (WarningMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, "Sorry! The game server did not respond.  Please try again later!");
        // Pressing OK on the warning closes the intro.
        msgDialog.SetOnOKCallback(CloseIntro);
    }
    public void CloseIntro()
    {
        // The listener is registered before teardown so the final unload waits for the
        // notification.
        NotificationService<bool>.AddListener("ReadyToDeleteIntro", ReadyToDelete);
        //delete intro UI

        if (UIManager.Instance.root.FindWidget("root uiwidget IntroHUD_Layout") != null)
        {
            UIManager.Instance.root.FindWidget("root uiwidget IntroHUD_Layout").DestroySelf();
        }

        if (UIManager.Instance.root.FindWidget("root uiwidget Caption_Layout") != null)
        {
            UIManager.Instance.root.FindWidget("root uiwidget Caption_Layout").DestroySelf();
        }
        if (UIManager.Instance.root.FindWidget("root uiwidget Loading_New") != null)
        {
            UIManager.Instance.root.FindWidget("root uiwidget Loading_New").DestroySelf();
        }
      
       

        //figure out best camera to use for intro destrucion....
        GameObject camGO = new GameObject("destroyCam");
        // The new camera copies the current camera's position and rotation, then the current
        // camera is disabled, so rendering continues from the same viewpoint.
        camGO.AddComponent<Camera>();

        camGO.GetComponent<Camera>().enabled = true;
        camGO.transform.position = CamController.GetCurrentCamera().transform.position;
        camGO.transform.rotation = CamController.GetCurrentCamera().transform.rotation;

        CamController.GetCurrentCamera().enabled = false;
    }
    private void ReadyToDelete(bool ready)
    {
        // A one-shot listener, removed as soon as it fires.
        NotificationService<bool>.RemoveListener("ReadyToDeleteIntro", ReadyToDelete);

        // The first CameraController found is disabled before the intro is unloaded.
        CameraController c = (CameraController)UnityEngine.Object.FindObjectOfType(typeof(CameraController));
        if (c != null)
        {
            c.enabled = false;
        }
        IntroManager.Instance.UnloadIntro();
    }
    private void Initialize()
    {
        // A session is created only when none exists. If one exists right after CreateSession, the
        // LoginError listener is dropped; otherwise it stays so that a later login error closes
        // the intro.
        if (ClientManager.Instance.session == null)
        {
            NotificationService<object>.AddListener("LoginError", LoginErrorHandler);

            ClientManager.Instance.CreateSession(GameSettings.GetServerIPFromURL(), GameSettings.GetServerPortFromURL(), false);
            if (ClientManager.Instance.session != null)
            {
                NotificationService<object>.RemoveListener("LoginError", LoginErrorHandler);
            }
        }
    }
    void LoginErrorHandler(object param)
    {
        // Unsubscribes first so the intro is closed once per registration.
        NotificationService<object>.RemoveListener("LoginError", LoginErrorHandler);
        CloseIntro();
    }
}

/*
 * Singleton wrapper around the user service calls used for journal registration, renaming and
 * code-block status. Each public method stores the caller's callback in a field and sends a
 * request through UserServiceCall. The matching handler then reads the response body and reports
 * through that stored callback. Registration first fetches a random world name for the current
 * gender and keeps its first word as the avatar name, then registers the stored code. Because the
 * callbacks, captcha, code, name and avatar all live in shared fields, a new call of the same kind
 * replaces the callback of one still pending.
 */
using UnityEngine;

internal class JournalRegistrationServices : IJournalServices
{
    private string mAvatarName = string.Empty;
    private string mCode = string.Empty;

    /// <summary>
    /// Set by GetCaptchaHandler; CheckCaptcha sends its oid, so a GetCaptcha reply must have
    /// arrived before CheckCaptcha is called.
    /// </summary>
    private GSFCaptcha mCurrentCaptcha;
    private IJournalServices.JournalNextCaptchaSvcResponse mSvcNextCallback;
    private IJournalServices.JournalCheckCaptchaSvcResponse mSvcCheckCallback;
    private IJournalServices.JournalRegistrationSvcResponse mSvcRegistrationCallback;
    private IJournalServices.JournalRenameZingSvcResponse mSvcRenameCallback;
    private IJournalServices.JournalCallarelStatusSvcResponse mCallarelCallback;

    /// <summary>
    /// Cleared by RegisterZing and set by RenameSpecifiedZing. RenameZing with a name reads its
    /// oid, and the random-name rename path requires it to be set.
    /// </summary>
    private GSFPlayerAvatar mRegAvatar = null;
    /// <summary>
    /// When set, RenameHandler shows this popup at once if it is loaded; otherwise it raises
    /// mWaitForPopup so AwardItemsLoadedCallback shows it later.
    /// </summary>
    private AwardItemData mAwardItemData;
    private bool mWaitForPopup = false;

    public static readonly JournalRegistrationServices Instance = new JournalRegistrationServices();

    public JournalRegistrationServices()
    {

    }

    public void GetCaptcha(IJournalServices.JournalNextCaptchaSvcResponse pCallback)
    {
        UserServiceCall(
            138,
            new GSFNextCaptchaSvc.GSFRequest(),
            GetCaptchaHandler,
            ErrorHandler,
            new object[] { 0 });

        mSvcNextCallback = pCallback;
    }

    public void GetRandomNames()
    {
        // The random-name request is built with the gender from the current registration data.
        string lGender = RegistrationManager.Instance.currentData.gender;

        UserServiceCall(
            40,
            new GSFGetRandomWorldNameSvc.GSFRequest(lGender),
            GetNameHandler,
            ErrorHandler,
            new object[] { 0 });
    }

    public void CheckCaptcha(IJournalServices.JournalCheckCaptchaSvcResponse pCallback, string pResponseCaptcha)
    {
        UserServiceCall(
            139,
            new GSFCheckCaptchaSvc.GSFRequest(mCurrentCaptcha.oid, pResponseCaptcha),
            CheckCaptchaHandler,
            ErrorHandler,
            new object[] { 0 });

        mSvcCheckCallback = pCallback;
    }

    private void GetCaptchaHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFNextCaptchaSvc.GSFResponse lResponse = pMessage.Body as GSFNextCaptchaSvc.GSFResponse;
        mCurrentCaptcha = lResponse.captcha;

        if (mSvcNextCallback != null)
            mSvcNextCallback(mCurrentCaptcha);
    }

    private void CheckCaptchaHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFCheckCaptchaSvc.GSFResponse lResponse = pMessage.Body as GSFCheckCaptchaSvc.GSFResponse;
        if (mSvcCheckCallback != null)
            mSvcCheckCallback(lResponse.success);
    }

    private void GetNameHandler(GSFSession session, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRandomWorldNameSvc.GSFResponse lResponse = pResponse.Body as GSFGetRandomWorldNameSvc.GSFResponse;

        if (lResponse == null)
        {
            Debugger.LogError("Get Random Names error on Journal Registration");
            return;
        }

        string lNewName = lResponse.worldName;

        // An empty name starts another random-name request, repeating until a non-empty name comes
        // back.
        if (lNewName == string.Empty)
        {
            GetRandomNames();
            return;
        }

        mAvatarName = TrimName(lNewName);

        // Only the stored code is sent in this request; the trimmed name is kept in mAvatarName.
        UserServiceCall(
            18,
            new GSFRegisterFCSSCodeSvc.GSFRequest(mCode),
            RegisterHandler,
            RegisterErrorHandler,
            new object[] { 0 });
    }

    public void RegisterZing(string pCode, IJournalServices.JournalRegistrationSvcResponse pNameCallback)
    {				
		// Clears the avatar and name left by an earlier registration before a new one starts.
		mRegAvatar = null;
		mAvatarName = string.Empty;
		
        mCode = pCode;
        mSvcRegistrationCallback = pNameCallback;
        GetRandomNames();
    }

    /// <summary>
    /// Skips the random-name step and registers the code directly, keeping the caller's name.
    /// </summary>
    public void RegisterNewZing(string code, string name, IJournalServices.JournalRegistrationSvcResponse callback)
    {
        mCode = code;
        mAvatarName = name;
        mSvcRegistrationCallback = callback;

        UserServiceCall(
            18,
            new GSFRegisterFCSSCodeSvc.GSFRequest(mCode),
            RegisterNewZingHandler,
            RegisterErrorHandler,
            new object[] { 0 });
    }

    private void RegisterHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFRegisterFCSSCodeSvc.GSFResponse lRsp = pMessage.Body as GSFRegisterFCSSCodeSvc.GSFResponse;

        // Success is reported with the response's invalid code count; the third argument is always
        // 0.
        if (mSvcRegistrationCallback != null)
            mSvcRegistrationCallback(true, lRsp.invalidCodeCount, 0);
    }

    private void AwardItemsLoadedCallback()
    {
        if (mWaitForPopup)
        {
            // The flag is cleared before the popup is shown, so a later load callback does not
            // show it again.
            mWaitForPopup = false;
            PopupController.Instance.PopupUI(mAwardItemData);
        }
    }

    private void RegisterNewZingHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFRegisterFCSSCodeSvc.GSFResponse lRsp = pMessage.Body as GSFRegisterFCSSCodeSvc.GSFResponse;

        if (mSvcRegistrationCallback != null)
            mSvcRegistrationCallback(true, lRsp.invalidCodeCount, 0);
    }

    private void RegisterErrorHandler(GSFSession pSession, GSFErrorMessage pError, GSFRequestMessage pRequest, params object[] viewContext)
    {
        ErrorHandler(pSession, pError, pRequest);

        // On failure the error's app code takes the place of the invalid code count.
        if (mSvcRegistrationCallback != null)
            mSvcRegistrationCallback(false, pError.AppCode, 0);
    }

    public void RenameZing(IJournalServices.JournalRenameZingSvcResponse pCallback)
    {
        mSvcRenameCallback = pCallback;

        string lGender = RegistrationManager.Instance.currentData.gender;

        UserServiceCall(
            40,
            new GSFGetRandomWorldNameSvc.GSFRequest(lGender),
            RenameRandomHandler,
            RenameError,
            new object[] { 0 });
    }

    public void RenameZing(IJournalServices.JournalRenameZingSvcResponse pCallback, string pNewName)
    {
        mSvcRenameCallback = pCallback;
        mAvatarName = pNewName;

        UserServiceCall(
            23,
            new GSFUpdateAvatarNameSvc.GSFRequest(pNewName, mRegAvatar.oid),
            RenameHandler,
            RenameError,
            new object[] { 0 });
    }

    public void RenameSpecifiedZing(IJournalServices.JournalRenameZingSvcResponse pCallback, GSFPlayerAvatar avatar, string pNewName)
    {
        mSvcRenameCallback = pCallback;
        mRegAvatar = avatar;
        mAvatarName = pNewName;

        UserServiceCall(
            23,
            new GSFUpdateAvatarNameSvc.GSFRequest(pNewName, avatar.oid),
            RenameHandler,
            RenameError,
            new object[] { 0 });
    }

    private void RenameRandomHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFGetRandomWorldNameSvc.GSFResponse lResponse = pMessage.Body as GSFGetRandomWorldNameSvc.GSFResponse;

        if (lResponse == null)
            return;

        mAvatarName = TrimName(lResponse.worldName);

        // The rename request is sent only when the trimmed name is non-empty and an avatar is
        // known; otherwise the callback receives the name and avatar directly.
        if (mAvatarName != string.Empty && mRegAvatar != null)
        {
            UserServiceCall(
            23,
            new GSFUpdateAvatarNameSvc.GSFRequest(mAvatarName, mRegAvatar.oid),
            RenameHandler,
            RenameError,
            new object[] { 0 });
        }
        else
        {
            if (mSvcRenameCallback != null)
                mSvcRenameCallback(mAvatarName, mRegAvatar);
        }


    }

    private void RenameHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        if (mAwardItemData != null)
        {
            if (mAwardItemData.Loaded)
                PopupController.Instance.PopupUI(mAwardItemData);
            else
                mWaitForPopup = true;
        }

        if (mSvcRenameCallback != null)
        {
            mSvcRenameCallback(mAvatarName, mRegAvatar);
            
        }
    }

    private void RenameError(GSFSession pSession, GSFErrorMessage pError, GSFRequestMessage pRequest, params object[] viewContext)
    {
        ErrorHandler(pSession, pError, pRequest);

        // A null name means the name service was unavailable or not responding; any other error
        // gives an empty string. The avatar is null in both cases.
        string lName = (pError.Header.appCode == GSFUserAC.CRISP_UNAVAILABLE ||
                       pError.Header.appCode == GSFUserAC.CRISP_NOT_RESPONDING)
                       ? null : string.Empty;

        if (mSvcRenameCallback != null)
            mSvcRenameCallback(lName, null);
    }

    public void GetCallarelStatus(IJournalServices.JournalCallarelStatusSvcResponse pCallback)
    {
        mCallarelCallback = pCallback;
        UserServiceCall(
            358,
            new GSFGetCALLARELInvalidCodeStatusSvc.GSFRequest(),
            GetCallarelHandler,
            ErrorHandler,
            new object[] { 0 });
    }

    private void GetCallarelHandler(GSFSession session, GSFResponseMessage pMessage, GSFRequestMessage pRequest, params object[] viewContext)
    {
        GSFGetCALLARELInvalidCodeStatusSvc.GSFResponse lResponse = pMessage.Body as GSFGetCALLARELInvalidCodeStatusSvc.GSFResponse;

        // Code entry stays enabled while the count is below the threshold: 2 of 3 is enabled, 3 of
        // 3 is disabled. With no block expiry, the callback gets 0 hours and 0 minutes.
        bool lEnabled = lResponse.invalidCodeCount < lResponse.invalidCodeThreshold;
        int lHours = 0;
        int lMinutes = 0;

        if (lResponse.invalidCodeBlockExpiry != null)
        {
            System.DateTime lIcbe = (System.DateTime)lResponse.invalidCodeBlockExpiry;
            System.DateTime lLoginTime = ClientManager.Instance.loginServerTime;
            System.DateTime lLocalNow = ClientManager.Instance.loginLocalTime;

            // The current time is moved onto the server clock using the offset recorded at login.
            // For example, server 12:00 against local 12:05 gives a 5-minute offset, so local
            // 13:05 becomes 13:00. An expiry of 15:30 then leaves 2 hours and 30 minutes.
            System.TimeSpan lServerToLocalDiff = lLocalNow.Subtract(lLoginTime);
            System.DateTime lAdjustedNow = System.DateTime.Now.Subtract(lServerToLocalDiff);

            System.TimeSpan lRemainingTime = lIcbe.Subtract(lAdjustedNow);
            // Whole days are folded into hours, so 1 day and 3 hours is reported as 27 hours.
            lHours = lRemainingTime.Days * 24 + lRemainingTime.Hours;
            lMinutes = lRemainingTime.Minutes;
        }

        if (mCallarelCallback != null)
            mCallarelCallback(lEnabled, lHours, lMinutes);
    }

    /// <summary>
    /// Keeps the text before the first space: "Blue Comet" becomes "Blue", a name with no space is
    /// returned whole, and a leading space gives an empty string.
    /// </summary>
    private string TrimName(string name)
    {
        int spaceIndex = name.IndexOf(' ');
        if (spaceIndex < 0)
            spaceIndex = name.Length;
        return name.Substring(0, spaceIndex);
    }
}

/*
 * Base for managers that send requests to the server and unpack typed response bodies.
 * UserServiceCall constructs a ServiceCallObject, with three retries unless a count is given, and
 * keeps no reference to it. GetResponseBody returns the body cast to T, or logs and returns
 * default(T) when the response or body is null or the body's exact type differs. ErrorHandler logs
 * every error. For app code 43 it disconnects the session, sends analytics events and, during the
 * intro, ends the intro.
 */
using System;

using static GSFService;

public class BaseCommunicationManager {
    private const int DEFAULT_NUM_RETRIES = 3;
    static int count = 0;

    public virtual void Start() {}
    public virtual void Stop() {}

    /// <summary>
    /// This is the mechanism for sending messages to the AppShards.
    /// </summary>
    /// <param name="userMessageType"></param>
    /// <param name="request"></param>
    /// <param name="handler"></param>
    /// <param name="viewContext"></param>
    public void UserServiceCall(int userMessageType, GSFRequest request,
            GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler,
            params System.Object[] viewContext) {
        UserServiceCall(userMessageType, request, DEFAULT_NUM_RETRIES, handler, errorHandler, viewContext);
    }

    public void UserServiceCall(int userMessageType, GSFRequest request,
            int retries, GSFSession.CallResponseHandler handler,
            GSFSession.CallErrorHandler errorHandler, System.Object [] viewContext)
    {
         // Only constructs the object; nothing here stores it or waits on it.
         new ServiceCallObject(userMessageType, request, retries, handler, errorHandler, viewContext);
    }

    /// <summary>
    /// Gets the body from the GSFResponseMessage, using the templated type.
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public T GetResponseBody<T>(GSFResponseMessage response) {
        if (response == null || response.Body == null) {
            UnityEngine.Debug.LogError("Passed null into BaseCommManager GetResponseBody");
            return default(T);
        }
        // The comparison is on the exact type, so a body whose type is a subclass of T is rejected
        // as invalid.
        if (response.Body.GetType() != typeof(T)) {
            UnityEngine.Debug.LogError("Invalid type " + response.Body.GetType() + " in BaseCommManager GetResponseBody");
            return default(T);
        }
        object ret = response.Body;
        return (T)ret;
    }

    protected virtual void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params System.Object[] viewContext) {

        Debugger.LogError( GSFErrorMessageHelper.GetErrorResponseMessage( response ) );

        // The code treats this code as the session being gone, so it disconnects and reports it.
        if (response.AppCode == 43) {
            Debugger.LogError ("Session no longer here");
            session.DoDisconnect();

            BIManager.Instance.SendGoogleAnalyticsIfNeeded( "/disconnect_active" );
            if ( GameSettings.isIntro )
            {
                BIManager.Instance.SendGoogleAnalyticsIfNeeded( "/disconnect_intro" );
                IntroServiceCallManager.Instance.TerminateIntro();
            }
        }
    }

    public void ShowAccCodeMsg(GSFErrorMessage response){

        // Without the debug name table, nothing is logged at all.
        if (GSFAppCode.debug_gsfAppCodeNameDict == null) {
            return;
        }

        MessageHeader messageHeader = response.Header ;
        if ( GSFAppCode.debug_gsfAppCodeNameDict.ContainsKey( messageHeader.appCode) ) {
            UnityEngine.Debug.Log("appCode = " + GSFAppCode.debug_gsfAppCodeNameDict[messageHeader.appCode]) ;
        } else {
            UnityEngine.Debug.LogWarning("can not find app code name!!");
        }
    }
}

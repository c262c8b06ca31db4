/// <summary>
/// Sends one user-server request as soon as it is constructed and resends it after errors. Each
/// error goes first to the caller's error handler, or is logged when none was given. It then
/// decrements the retry count and sends again while the count is zero or more, so retries of 2
/// allows three sends in all. Responses go to the caller's handler if one was set. With no session,
/// a send is skipped and nothing further follows from it.
/// </summary>
public class ServiceCallObject
{
	private int mUserMessageType;
	private GSFService.GSFRequest mRequest;
	private GSFSession.CallResponseHandler mHandler;
	private GSFSession.CallErrorHandler mErrorHandler;
	private int mRetries;
	private object[] mViewContext;
	
	public ServiceCallObject(int userMessageType, GSFService.GSFRequest request, int retries, GSFSession.CallResponseHandler handler, GSFSession.CallErrorHandler errorHandler, object[] viewContext)
	{
		mUserMessageType = userMessageType;
		mRequest = request;
		mHandler = handler;
		mErrorHandler = errorHandler;
		mViewContext = viewContext;
		mRetries = retries;
		
		
		SendAttempt ();	
	}
	
	private void SendAttempt()
	{		
		if (ClientManager.Instance.session != null)
		{
			ClientManager.Instance.session.SendMessage(ServiceClass.UserServer, mUserMessageType, mRequest
			                                           , new GSFSession.CallResponseHandler(ResponseHandler)
			                                           , new GSFSession.CallErrorHandler(ErrorHandler)
			                                           , this.mViewContext);
		}
	}
	
	private void ResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, object[] viewContext)
	{
		if(mHandler != null)
		{
			mHandler(session, response, request, viewContext);
		}
	}
	
	private void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, object[] viewContext)
	{
		if (mErrorHandler != null)
		{
			mErrorHandler(session, response, request, viewContext);		
		}
		else
		{
			Debugger.LogError ("Session:" + session.ToString () + " Message:" + response.ToString ());
		}

		mRetries--;
		
		if(mRetries >= 0)
		{			
			SendAttempt();
		}

	}
}

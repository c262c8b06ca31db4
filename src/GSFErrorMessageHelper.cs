/*
 * Turns server error responses and numeric error codes into readable log text.
 * GetErrorResponseMessage labels a response by the service class in its header, then appends the
 * message type, request id, result code, app code and the response's own string form. The private
 * helpers map an integer to an enum member name with Enum.GetName, each giving a prefixed name or
 * an empty string. GetAllErrorCodes joins the four service lookups with spaces.
 */
using System;

public class GSFErrorMessageHelper
{
	public static int ERROR_SESSION_INACTIVE = (int) GSFErrorCodes.CommonServiceErrors.SESSION;
	
	private const string commonServiceErrors = "CommonErr=";
	private const string userServiceErrors = "UserErr=";
	private const string locationServiceErrors = "LocErr=";
	private const string syncServiceErrors = "SyncErr=";
	
	public static string GetErrorResponseMessage(GSFErrorMessage response)
	{
		if (response == null)
		{
			// A null response gives this fixed text instead of an exception.
			return "Passed null to ServerResponseHelper GetErrorResponse";
		}
		string serverStr = "Msg from ";
		
		if(response.Header.svcClass == (int)ServiceClass.UserServer){
			serverStr += "UserServer";
		}else if(response.Header.svcClass == (int)ServiceClass.SyncServer ||
		   response.Header.svcClass == (int)ServiceClass.Location){
			serverStr += "SyncServer";
		}else if(response.Header.svcClass == (int)ServiceClass.Client){
			serverStr += "ClientNotify";
		}else{
			serverStr += "UNKNOWSERVER";
		}
		
		return serverStr +" MsgType=" + response.Header.msgType
				+ ", RequestId=" + response.RequestId
				+ ", RC=" + response.ResultCode + ", AC=" + response.AppCode 
				+ ", Error=" + response.ToString();
	}

	private static string GetResultCode(int resultCode)
	{
		try {
			// Enum.GetName returns null when no member has this value, and the catch turns any
			// exception into an empty result, so callers always get a string; the leading space
			// lets the result be appended directly.
			string resultCodeStr = Enum.GetName(typeof(GSFErrorCodes.ResultCodeError), resultCode);
			if (!string.IsNullOrEmpty(resultCodeStr)) {
				return " " + resultCodeStr;
			}
		} catch (Exception) {
		}
		
		return string.Empty;
	}
	
	private static string GetAllErrorCodes(int errorCode)
	{
		// The separators are kept even when a lookup is empty: a value naming only a user error
		// NAME gives " UserErr=NAME  ", and a value defined in several enums appears once per
		// enum.
		return GetCommonError(errorCode) + " " + 
			GetUserError(errorCode) + " " + 
			GetLocationError(errorCode) + " " + 
			GetSyncError(errorCode);
	}
	
	private static string GetCommonError(int errorCode)
	{
		try {
			string errStr = Enum.GetName(typeof(GSFErrorCodes.CommonServiceErrors), errorCode);
			
			if (!string.IsNullOrEmpty(errStr)) {
				return (commonServiceErrors + errStr);
			}
		} catch (Exception) {
		}
		return string.Empty;
	}

	private static string GetUserError(int errorCode)
	{
		try {
			string errStr = Enum.GetName(typeof(GSFErrorCodes.UserServiceErrors), errorCode);
			if (!string.IsNullOrEmpty(errStr)) {
				return (userServiceErrors + errStr);
			}
		} catch (Exception) {
		}
		return string.Empty;
	}

	private static string GetLocationError(int errorCode)
	{
		try {
			string errStr = Enum.GetName(typeof(GSFErrorCodes.LocationServiceErros), errorCode);
			if (!string.IsNullOrEmpty(errStr)) {
				return (locationServiceErrors + errStr);
			}
		} catch (Exception) {
		}
		return string.Empty;
	}

	private static string GetSyncError(int errorCode)
	{
		try {
			string errStr = Enum.GetName(typeof(GSFErrorCodes.SyncServiceErrors), errorCode);
			if (!string.IsNullOrEmpty(errStr)) {
				return (syncServiceErrors + errStr);
			}
		} catch (Exception) {
		}
		return string.Empty;
	}
}

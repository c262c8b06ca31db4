#if RELEASE
using System;
using UnityEngine;

public class GSFCommsObject {

public GSFCommsObject () {
}

protected void Log (object msg, params object[] variables) {
	String str = "Info: " + (msg == null ? "null" : String.Format (msg.ToString (), variables));
	
	Debug.Log (str);
}
protected void LogWarning (object msg, params object[] variables) {
	String str = "Warn: " + (msg == null ? "null" : String.Format (msg.ToString (), variables));
	
	Debug.LogWarning (str);
}

protected GSFCommsException LogError (object msg, params object[] variables) {
	String str = "Error: " + (msg == null ? "null" : String.Format (msg.ToString (), variables));
	
	Debug.LogError (str);
	
	GSFCommsException commsException = new GSFCommsException (str);
	BIManager.Instance.SendExceptionGoogleAnalytics ("/gsf_comms", commsException, false);
	return commsException;
}

protected GSFCommsException LogError (object msg, Exception inner, params object[] variables) {
	String str = "Error: " + (msg == null ? "null" : String.Format (msg.ToString (), variables));
	
	Debug.LogError (str);
	GSFCommsException commsException = new GSFCommsException (str, inner);
	BIManager.Instance.SendExceptionGoogleAnalytics ("/gsf_comms", commsException, false);
	return commsException;
}
}
#endif

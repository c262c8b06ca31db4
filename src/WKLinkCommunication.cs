using System;
using UnityEngine;

public class WKLinkCommunication : MonoBehaviour
{
	/// <summary>
	/// Timeout in milliseconds: ten seconds from the moment the request is sent.
	/// </summary>
	private const double cDefaultTimeOutTime = 10000f;
	
	private WWW mWWW;
	private DateTime mStop;
	private Boolean inProgress = false;
	private string userId, password;

	public WKLinkCommunication ()
	{
	}

	/// <summary>
	/// The url argument is ignored; the endpoint always comes from the "AlvotoAuth" setting.
	/// </summary>
	public void StartCommunication (string url,string inUserId, string inPassword)
	{
		userId = inUserId;
		password = inPassword;
		GetTokenFromUserName ();
	}

	private void GetTokenFromUserName ()
	{
		try {
			WWWForm form = new WWWForm();
			
			form.AddField("login_name", userId);
			form.AddField("user_password", password);
			form.AddField("do", "authenticate" );

			string url = GameSettings.GetUrl("AlvotoAuth");
			Debug.Log ("-------------------> GetTokenFromUserName.url = " + url+"  "+userId);
			mWWW = new WWW (url,form);
			mStop = new DateTime( new DateTime( DateTime.Now.AddMilliseconds(cDefaultTimeOutTime).Ticks ).Ticks );
			inProgress = true;
		} catch (Exception e) {
			Debug.LogError ("GetTokenFromUserName exception: " + e.ToString());
			CommunicationError ();
		}
	}

	public void Update ()
	{
		if (inProgress == false)
		{
			return;
		}
		
		// A timeout is checked before completion, so a reply arriving after the deadline is
		// dropped.
		if (mStop.Ticks < DateTime.Now.Ticks) 
		{
			CommunicationError ();
		} 
		else 
		{
			if (mWWW.isDone) 
			{
				// An empty body counts as a network failure, not an auth failure.
				if (mWWW.text == string.Empty) 
				{
					CommunicationError ();
				} 
				else 
				{
					Debug.Log ("-------------------> GetTokenFromUserName.Data retreived");
					string token = ParseToken(mWWW.text);
					
					// if auth is bad then tell player - they tried to link but we had a problem (probably bad auth)
					if (token == "AUTH_ERROR" || token == "SERVER_ERROR" || token == "ERROR")
					{
						// re-enable link button so they can try to link with correct auth
						EventReceiver.TriggerEvent("LinkButtonEnabled"); 
						
						// Show error text informing player that their link attempt has failed
						if (token == "SERVER_ERROR")
						{
							// alvoto network isn't returning auth (i.e. alvoto network error)
							EventReceiver.TriggerEvent("ShowLinkingErrorText", Localization.Instance.Get("LOC_Linking_Server_Error"));
						}
						else
						{
							// bad auth
							EventReceiver.TriggerEvent("ShowLinkingErrorText", Localization.Instance.Get("LOC_Linking_Authentication_Error"));
						}

					}
					else
					{
						// Switch out attempt layout with success layout
						EventReceiver.TriggerEvent("ShowLinkingInput", false);
						EventReceiver.TriggerEvent("ShowLinkingSuccess", true);

						Debug.Log ("-------------------> GetTokenFromUserName.Settings = " + GameSettings.WkSiteMap);
						
						JournalAccountLinkingServices.Instance.SetExternalSiteMap (GameSettings.WkSiteMap, token);
					}

				}
				// Cleanup destroys this game object, so each instance makes a single attempt.
				Cleanup ();
			}
		}
	}

	/// <summary>
	/// Splits on spaces, colons, braces and quotes and returns the first non-empty piece after
	/// "token"; e.g. {"token":"abc"} gives "abc". With no token key, "ERROR" is returned, which
	/// Update treats as bad credentials.
	/// </summary>
	private static string ParseToken (string json)
	{
		string parsedJson = json;
		string parseToken = " :{}\"";
		string[] components = parsedJson.Split(parseToken.ToCharArray());
		string result = "ERROR";
		bool foundStart = false;
		foreach (string str in components) {
						if (foundStart == true && str.Trim ().Length > 0) {
								result = str.Trim ();
								return result;
						} 
						if (str.Equals ("token"))
						{
								foundStart = true;
						}
		}

		Debug.Log ("-------------------> Parsed token = " + result);
		return result;
	}

	private void Cleanup ()
	{
		inProgress = false;
		// The whole game object is destroyed, not only this component.
		GameObject.Destroy(this.gameObject);
	}
	
	private void CommunicationError()
	{
		Debug.LogError ("WILinkCommunication error");
		EventReceiver.TriggerEvent("ShowLinkingErrorText", Localization.Instance.Get("LOC_Linking_Server_Error"));
		EventReceiver.TriggerEvent("LinkButtonEnabled");
		
		Cleanup ();
	}
}

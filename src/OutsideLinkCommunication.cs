using UnityEngine;

/// <summary>
/// Opens a link outside the game (in the given browser window, or a new one) and then calls back
/// with the link that was opened.
/// </summary>
public class OutsideLinkCommunication : MonoBehaviour
{
	public void StartCommunication(string url, string target, BrowserCommunicator.Callback callback)
	{
		if (!string.IsNullOrEmpty(url))
			GameSettings.OpenUrl(url, string.Empty, target);
		else
			Debugger.LogWarning("OutsideLinkCommunication: no link to open");

		if (callback != null)
			callback(url);
	}
}

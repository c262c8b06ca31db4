using UnityEngine;

/// <summary>
/// Takes the player to the membership store: the in-game wallet store on hosts that have one,
/// otherwise the subscription page of the site (the "Subscribe" link of the server config).
/// </summary>
public class EStoreLaunchUIManager
{
	public static readonly EStoreLaunchUIManager Instance	= new EStoreLaunchUIManager();

	public EStoreLaunchUIManager()
	{
	}

	public void Start(string bumper, string source, string item)
	{
		BIManager.Instance.SendGoogleAnalytics("/estore_launch/" + source + (string.IsNullOrEmpty(item) ? string.Empty : "/" + item));
		if (GameSettings.host == Host.steam || GameSettings.host == Host.facebook || GameSettings.host == Host.google || GameSettings.host == Host.apple)
		{
			SteamStoreManager.Instance.OpenStore(SteamStoreUIManager.StoreType.Subscription, bumper, source);
			return;
		}
		string url = GameSettings.GetUrl("Subscribe");
		if (!string.IsNullOrEmpty(url))
		{
			GameSettings.OpenUrl(url);
		}
		else
		{
			Debugger.LogError("No subscription page configured");
		}
	}

	/// <summary>
	/// Keeps nothing between launches; the store itself is cleaned up by SteamStoreManager.
	/// </summary>
	public void CleanUp()
	{
	}
}

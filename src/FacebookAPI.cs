using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls into the Facebook page that hosts the game (through the page's JavaScript). The page
/// answers through UIManager.recieveFromFacebook, which hands picture URLs back to callbackPicture
/// and purchase results to the store.
/// </summary>
public static class FacebookAPI
{
	public delegate void PictureCallback(string pictureUrl, object param);

	private struct PictureRequest
	{
		public PictureCallback callback;
		public object param;
	}

	/// <summary>
	/// Order id of the purchase being made on the page.
	/// </summary>
	public static string requestID;

	/// <summary>
	/// Store item of that purchase, until the page confirms or declines it.
	/// </summary>
	public static object externalSiteStoreItemForConfirmation;

	private static Dictionary<string, List<PictureRequest>> sPictureRequests = new Dictionary<string, List<PictureRequest>>();

	public static void doFacebookLogin()
	{
		Application.ExternalCall("doFacebookLogin");
	}

	public static void getPictureURL(string userId, object param, PictureCallback callback)
	{
		List<PictureRequest> requests;
		if (!sPictureRequests.TryGetValue(userId, out requests))
		{
			requests = new List<PictureRequest>();
			sPictureRequests[userId] = requests;
		}
		PictureRequest request;
		request.callback = callback;
		request.param = param;
		requests.Add(request);

		Application.ExternalCall("getPictureUrl", userId);
	}

	/// <summary>
	/// The page's answer to getPictureURL.
	/// </summary>
	public static void callbackPicture(string userId, string url)
	{
		List<PictureRequest> requests;
		if (userId == null || !sPictureRequests.TryGetValue(userId, out requests)) return;

		sPictureRequests.Remove(userId);
		foreach (PictureRequest request in requests)
		{
			request.callback(url, request.param);
		}
	}

	public static void postToOpenGraph(string action, bool isAchievement)
	{
		Application.ExternalCall("postToOpenGraph", action, isAchievement);
	}

	public static void shareOpenGraph(string action, bool isLevel)
	{
		Application.ExternalCall("shareOpenGraph", action, isLevel);
	}

	public static void logEvent(string code)
	{
		Application.ExternalCall("logEvent", code);
	}

	public static void addFacebookFriends()
	{
		Application.ExternalCall("addFacebookFriends");
	}

	public static void doFacebookPurchase(string sku)
	{
		Application.ExternalCall("doFacebookPurchase", sku, requestID);
	}

	public static void doFacebookSubscriptionPurchase(string sku)
	{
		Application.ExternalCall("doFacebookSubscriptionPurchase", sku, requestID);
	}
}

/*
 * Builds the estore coins screen once its layout has been downloaded and wires its buy and close
 * buttons through static event delegates. LoadeStoreCoins has the download-callback signature.
 * Buying closes the screen and then opens the points store; closing unregisters both buttons and
 * destroys the layout widget.
 */
using UnityEngine;

/// <summary>
/// The estore coins screen, opened when a purchase needs more estore points than the player has:
/// it offers the store where points are bought.
/// </summary>
public class EStoreConfirmation
{
	private const string cLayoutRoot = "root uiwidget E_Store_Coins_Layout";

	private static EventDelegate mBuyEvent;
	private static EventDelegate mCloseEvent;

	public static void LoadeStoreCoins(string path, object node, object param)
	{
		if (node == null)
		{
			Debugger.LogError("Failed to load " + path);
			return;
		}
		UIManager.Instance.SerializeFrom(node as TreeNode);

		// Clears the delegates of an earlier load, so loading twice does not leave two handlers on
		// each button.
		Unregister();
		mBuyEvent = new EventDelegate();
		mBuyEvent.eventName = "BuyEStorePoints: Click";
		mBuyEvent.callback = OnBuy;
		EventReceiver.RegisterEvent(mBuyEvent);
		mCloseEvent = new EventDelegate();
		mCloseEvent.eventName = "CloseEStoreCoins: Click";
		mCloseEvent.callback = OnClose;
		EventReceiver.RegisterEvent(mCloseEvent);
	}

	private static void OnBuy(object param)
	{
		OnClose(param);
		SteamStoreManager.Instance.OpenStore(SteamStoreUIManager.StoreType.Points, null, "estore_coins");
	}

	private static void OnClose(object param)
	{
		Unregister();
		UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
		if (layout != null)
		{
			layout.DestroySelf();
		}
	}

	private static void Unregister()
	{
		if (mBuyEvent != null)
		{
			EventReceiver.UnregisterEvent(mBuyEvent);
			mBuyEvent = null;
		}
		if (mCloseEvent != null)
		{
			EventReceiver.UnregisterEvent(mCloseEvent);
			mCloseEvent = null;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The external-wallet store (memberships and estore points bought through the host's wallet):
/// opens and closes its screens, lists the store's items, starts a purchase of the chosen one and
/// confirms it when the host reports back. Whether anything is paid is the server's and the
/// wallet's answer; nothing here grants an item by itself.
/// </summary>
public class SteamStoreManager
{
	/// <summary>
	/// A store item as the wallet screens offer it: a membership plan or a pack of points.
	/// </summary>
	public class WalletStoreItem
	{
		public enum ItemType
		{
			Subscription,
			Currency
		}

		public ItemType type;
		public GSFStoreItem storeItem;

		public WalletStoreItem(ItemType type, GSFStoreItem storeItem)
		{
			this.type = type;
			this.storeItem = storeItem;
		}
	}

	public static readonly SteamStoreManager Instance	= new SteamStoreManager();

	public bool isActive								= false;
	public bool awardsShown								= false;
	public bool receivedItem							= false;
	public Queue<GSFPlayerAvatar> avatars				= new Queue<GSFPlayerAvatar>();
	public Queue<GSFPlayerItem> avatarGifts				= new Queue<GSFPlayerItem>();

	private SteamStoreServices mServices				= new SteamStoreServices();
	private SteamStoreUIManager mUI						= new SteamStoreUIManager();
	private WalletStoreItem mPendingItem				= null;
	private string mPendingOrderId						= null;
	private string mSource								= string.Empty;

	public SteamStoreManager()
	{
	}

	public void Start()
	{
		mServices.Initialize();
	}

	public void CleanUp()
	{
		mServices.Clear();
		avatars.Clear();
		avatarGifts.Clear();
		isActive = false;
		awardsShown = false;
		receivedItem = false;
		mPendingItem = null;
		mPendingOrderId = null;
	}

	public void OpenStore(SteamStoreUIManager.StoreType storeType, string bumper, string source)
	{
		isActive = true;
		mSource = source;
		if (storeType == SteamStoreUIManager.StoreType.Awards)
		{
			awardsShown = true;
		}
		mUI.Open(storeType, bumper);
	}

	public void CloseStore()
	{
		mUI.Close();
		isActive = false;
	}

	public void SendGoogleAnalyticsBI(string eventSuffix)
	{
		BIManager.Instance.SendGoogleAnalytics("/" + GameSettings.host.ToString().ToLower() + "_store/" + mSource + eventSuffix);
	}

	/// <summary>
	/// Starts the purchase of the index-th item of a kind, in the order the store lists them.
	/// </summary>
	public void BuyItem(WalletStoreItem.ItemType type, int index)
	{
		mServices.GetStoreItems(delegate(List<GSFStoreItem> storeItems, object callData) {
			WalletStoreItem item = FindItem(storeItems, type, index);
			if (item == null)
			{
				ShowError(Localization.Instance.Get("LOC_Steam_Purchase_Error"));
				return;
			}
			mPendingItem = item;
			mPendingOrderId = null;
			mServices.PurchaseStoreItem(item.storeItem, OnPurchaseStarted, item);
		}, null);
	}

	/// <summary>
	/// The host reported the end of its purchase dialog: the order is confirmed with the server.
	/// </summary>
	public void ConfirmExternalSitePurchase()
	{
		if (mPendingItem == null)
		{
			return;
		}
		mServices.ConfirmPurchaseOfItem(mPendingOrderId, mPendingItem.storeItem, OnPurchaseConfirmed, mPendingItem);
	}

	private WalletStoreItem FindItem(List<GSFStoreItem> storeItems, WalletStoreItem.ItemType type, int index)
	{
		if (storeItems == null || index < 0)
		{
			return null;
		}
		int count = 0;
		foreach (GSFStoreItem storeItem in storeItems)
		{
			bool isSubscription = storeItem.subscription != null;
			if ((type == WalletStoreItem.ItemType.Subscription) == isSubscription)
			{
				if (count == index)
				{
					return new WalletStoreItem(type, storeItem);
				}
				++count;
			}
		}
		return null;
	}

	private void OnPurchaseStarted(string orderId, string errorText, object callData)
	{
		if (string.IsNullOrEmpty(orderId))
		{
			mPendingItem = null;
			ShowError(string.IsNullOrEmpty(errorText) ? Localization.Instance.Get("LOC_Steam_Purchase_Error") : errorText);
			return;
		}
		mPendingOrderId = orderId;
		if (GameSettings.host == Host.steam)
		{
			ConfirmExternalSitePurchase();
		}
	}

	private void OnPurchaseConfirmed(string orderId, string errorText, object callData)
	{
		WalletStoreItem item = callData as WalletStoreItem;
		mPendingItem = null;
		mPendingOrderId = null;
		if (string.IsNullOrEmpty(orderId))
		{
			ShowError(string.IsNullOrEmpty(errorText) ? Localization.Instance.Get("LOC_Steam_Purchase_Error") : errorText);
			return;
		}
		SendGoogleAnalyticsBI("_purchased");
		receivedItem = true;
		PlayerStatsUpdater.Instance.GetPlayerStats();
		InventoryManager.Instance.isInventoryListDirty = true;
		CloseStore();
	}

	private void ShowError(string text)
	{
		MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, text);
	}
}

/*
 * Singleton that tracks how many days remain before the player's subscription expires, queues
 * store notifications built from membership-award messages, and shows a coin-award popup once the
 * screen is free. Init hooks FrameUpdate and, in free-play mode only, the award notification;
 * CleanUp removes both. An award message starts an asset lookup, and its first asset URL is queued
 * in Notifications for USEstorePanel to dequeue. EstoreCoinsAwarded only raises a flag.
 * FrameUpdate later loads the points layout, but only after that queue is empty and no blocking
 * screen is active.
 */
using System;
using System.Collections.Generic;

public class EStoreManager
{
	public class EStoreNotification
	{
		public string ImageUrl;

		public string TextUrl;
	}

	/// <summary>
	/// The one shared instance; the private constructor prevents any other.
	/// </summary>
	public static readonly EStoreManager Instance = new EStoreManager();

	/// <summary>
	/// Stops a second Init from subscribing listeners twice; CleanUp resets it so Init can run
	/// again.
	/// </summary>
	private bool _initialized;

	public Queue<EStoreNotification> Notifications = new Queue<EStoreNotification>();

	private int mCoinsValue;

	private bool mDisplayNotification;

	/// <summary>
	/// -1 means the expiry is unknown, and ShouldShowUnsubPanel treats it as no warning; it stays
	/// -1 in free-play mode or without an expiry date.
	/// </summary>
	public int DaysBeforeExpiry = -1;

	private EventDelegate mCloseEvent;

	private EStoreManager()
	{
	}

	public void Init()
	{
		if (!_initialized)
		{
			SubscribeIncomingNotifications();
			if (!GameSettings.isFreePlayMode && ClientManager.Instance.player.PlayerExpiryDate.HasValue)
			{
				// Only the date parts are subtracted, so the time of day is ignored: expiry on day
				// 10 with a login on day 7 gives exactly 3 whole days.
				TimeSpan timeSpan = ClientManager.Instance.player.PlayerExpiryDate.Value.Date - ClientManager.Instance.loginServerTime.Date;
				DaysBeforeExpiry = (int)timeSpan.TotalDays;
			}
			NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
		}
		_initialized = true;
	}

	public void CleanUp()
	{
		_initialized = false;
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
		CleanUpSubscription();
	}

	public void CleanUpSubscription()
	{
		NotificationService<Notification>.RemoveListener(NotificationTypes.MembershipSubscriptionAwarded.ToString(), OnNotification);
	}

	public bool ShouldShowUnsubPanel()
	{
		// With a warning setting of 7, values 0 to 6 show the panel and 7 does not; an expiry
		// already passed gives a negative value and no panel.
		return USHUDInterface.IsVisible && DaysBeforeExpiry > -1 && DaysBeforeExpiry < GameConfig.Instance.subscriptionWarningDays;
	}

	public void EstoreCoinsAwarded(int quantity)
	{
		// Only the latest quantity is kept, so two awards before the popup appears give one popup
		// showing the second amount.
		mCoinsValue = quantity;
		mDisplayNotification = true;
	}

	private void PointsLayoutLoaded(string path, object treenode, object param)
	{
		// param is the boxed mCoinsValue that FrameUpdate passed to LoadAsset.
		int coins = (int)param;
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
		UIFrame pointsFrame = UIManager.Instance.root.FindWidget("root uiwidget E_Store_Points") as UIFrame;
		(pointsFrame.FindWidget("eStoreValue") as UIBitmapFont).SetChars(coins.ToString());
		mCloseEvent = new EventDelegate();
		mCloseEvent.eventName = "CloseEstorePoints: Click";
		mCloseEvent.callback = OnCloseEstorePoints;
		EventReceiver.RegisterEvent(mCloseEvent);
		HUDManager.Instance.ToggleNotifications(true);
		UIManager.Instance.InsertFrontFrameAt(pointsFrame, 0);
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_SPZ_free_play_account_pop_up_2d"), SoundManager.VolumeSource.Sounds, false);
	}

	private void OnCloseEstorePoints(object param)
	{
		EventReceiver.UnregisterEvent(mCloseEvent);
		HUDManager.Instance.ToggleNotifications(false);
	}

	private void FrameUpdate(float delta)
	{
		// The popup waits until the store panel queue is drained. The widget lookup stops a second
		// popup from loading while one is already on screen.
		if (mDisplayNotification && Notifications.Count == 0 && !AWLoadingScreen.isActive && !FishingGameState.fishingUIActive && !USDressingArea.loading && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Announcements && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Notification && UIManager.Instance.root.FindWidget("root uiwidget E_Store_Points") == null)
		{
			// Cleared before the asynchronous load starts, so later frames don't request the
			// layout again while it loads.
			mDisplayNotification = false;
			DownloadManager.LoadAsset("UI/Layouts/E_Store_Points.txt", PointsLayoutLoaded, typeof(TreeNode), mCoinsValue);
		}
	}

	private void SubscribeIncomingNotifications()
	{
		if (GameSettings.isFreePlayMode)
		{
			NotificationService<Notification>.AddListener(NotificationTypes.MembershipSubscriptionAwarded.ToString(), OnNotification);
		}
	}

	private void OnNotification(Notification notif)
	{
		if (!(notif.objectId == null))
		{
			List<GSFOID> oids = new List<GSFOID>();
			oids.Add(notif.objectId);
			QuestManager.Instance.GetAssetsByOIDs(oids, GetAssetsByOIDsCallback, null);
		}
	}

	public void GetAssetsByOIDsCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetAssetsByOIDsSvc.GSFResponse assetsResponse = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;
		List<string> assetUrls = CMSAssetHelper.GetAssetUrls(assetsResponse.assets);
		// Only the first URL is used, and only as the image; TextUrl stays null, so the panel
		// loads no bullet text for these notifications.
		if (assetUrls.Count > 0)
		{
			EStoreNotification eStoreNotification = new EStoreNotification();
			eStoreNotification.ImageUrl = assetUrls[0];
			Notifications.Enqueue(eStoreNotification);
		}
	}
}

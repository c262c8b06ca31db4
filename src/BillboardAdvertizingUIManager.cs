/*
 * Shows the free-play membership billboard for one banner. Show records the banner and source,
 * flags the level-up reward billboard, sends an analytics path, and then either shows the layout
 * already in the UI tree or downloads it first. OnLayoutReady makes only that banner's page
 * visible and registers the close and subscribe buttons. Close hides the layout and unregisters
 * both events. Subscribing closes and hands the banner and source to the estore launch. One lazily
 * created instance is shared, and CleanUp closes it and discards it.
 */
using UnityEngine;

/// <summary>
/// The membership advertisement shown to free-play players when they reach something members
/// get (a level limit, private chat, more friends, trading, locked items...). It shows the free-play
/// estore layout with the banner of that feature; its subscribe button leads to the store.
/// </summary>
public class BillboardAdvertizingUIManager
{
	public enum Banner
	{
		LevelUp,
		PrivateChat,
		Friends,
		TradingRocks,
		TradeAlert,
		Collection,
		NPCRelationship
	}

	private const string cLayout		= "UI/Layouts/E_Store_FreePlay_Layout.txt";
	private const string cLayoutRoot	= "root uiwidget E_Store_FreePlay_Layout";

	private static BillboardAdvertizingUIManager mInstance;

	private bool mVisible				= false;
	private string mBanner				= string.Empty;
	private string mSource				= string.Empty;
	private EventDelegate mCloseEvent	= null;
	private EventDelegate mSubscribeEvent	= null;

	public static BillboardAdvertizingUIManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new BillboardAdvertizingUIManager();
			}
			return mInstance;
		}
	}

	public bool visible
	{
		get
		{
			return mVisible;
		}
	}

	public static void CleanUp()
	{
		if (mInstance != null)
		{
			mInstance.Close();
			mInstance = null;
		}
	}

	public void Show(Banner banner, string source)
	{
		Show(banner.ToString(), source);
	}

	public void Show(string banner, string source)
	{
		mBanner = banner;
		mSource = source;
		mVisible = true;
		// The banner is compared by its enum name, so Show("LevelUp", ...) called with a string
		// also sets the reward flag.
		if (banner == Banner.LevelUp.ToString())
		{
			FreePlayModeManager.Instance.RewardBillBoardShown = true;
		}
		// For example, Show(Banner.Friends, "journal") sends "/billboard/Friends/journal".
		BIManager.Instance.SendGoogleAnalytics("/billboard/" + banner + "/" + source);

		UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
		if (layout != null)
		{
			OnLayoutReady(layout);
		}
		else
		{
			DownloadManager.LoadAsset(cLayout, OnLayoutLoaded, typeof(TreeNode));
		}
	}

	public void Close()
	{
		mVisible = false;
		if (mCloseEvent != null)
		{
			EventReceiver.UnregisterEvent(mCloseEvent);
			mCloseEvent = null;
		}
		if (mSubscribeEvent != null)
		{
			EventReceiver.UnregisterEvent(mSubscribeEvent);
			mSubscribeEvent = null;
		}
		// The UI lookups are guarded, so Close still resets the visible flag and the events when
		// UIManager or its root is null.
		if (UIManager.Instance != null && UIManager.Instance.root != null)
		{
			UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
			if (layout != null)
			{
				layout.visible = false;
			}
		}
	}

	private void OnLayoutLoaded(string path, object node, object param)
	{
		// A Close during the download clears mVisible, so a layout that arrives afterwards is
		// neither built nor shown.
		if (node == null || !mVisible)
		{
			return;
		}
		UIManager.Instance.SerializeFrom(node as TreeNode);
		UIWidget layout = UIManager.Instance.root.FindWidget(cLayoutRoot);
		if (layout != null)
		{
			OnLayoutReady(layout);
		}
	}

	/// <summary>
	/// Shows the layout with only the current banner's page.
	/// </summary>
	private void OnLayoutReady(UIWidget layout)
	{
		layout.visible = true;
		if (layout.children != null)
		{
			foreach (UIWidget child in layout.children)
			{
				// Only children named after a Banner value are toggled. With mBanner "Friends",
				// the child Friends shows and the child LevelUp hides, while children with other
				// names keep their visibility.
				if (System.Enum.IsDefined(typeof(Banner), child.name))
				{
					child.visible = child.name == mBanner;
				}
			}
		}
		// Each event is built only when null, and Close sets both back to null, so a second Show
		// while the billboard is open does not register the buttons twice.
		if (mCloseEvent == null)
		{
			mCloseEvent = new EventDelegate();
			mCloseEvent.eventName = "CloseEstore: Click";
			mCloseEvent.callback = OnClose;
			EventReceiver.RegisterEvent(mCloseEvent);
		}
		if (mSubscribeEvent == null)
		{
			mSubscribeEvent = new EventDelegate();
			mSubscribeEvent.eventName = "Subscribe: Click";
			mSubscribeEvent.callback = OnSubscribe;
			EventReceiver.RegisterEvent(mSubscribeEvent);
		}
	}

	private void OnClose(object param)
	{
		Close();
	}

	private void OnSubscribe(object param)
	{
		string banner = mBanner;
		string source = mSource;
		Close();
		EStoreLaunchUIManager.Instance.Start(banner, source, string.Empty);
	}
}

/*
 * Controls the store notification panel. On each update, while the panel is hidden and no blocking
 * screen is up, it takes one queued notification from EStoreManager, shows itself, and starts
 * loading that notification's image and text. It then switches the game to paid mode. The close
 * button hides the panel and turns notifications off again, so the next queued item can appear on
 * a later update.
 */
using UnityEngine;

public class USEstorePanel : UIScript
{
	private EventDelegate _panelCloseEvent;

	private UIPicture _subscriptionLevelPicture;

	private UITextArea _bullet1text;

	private UITextArea _bullet2text;

	private UITextArea _bullet3text;

	public override void OnInit()
	{
		base.OnInit();
		_panelCloseEvent = new EventDelegate();
		_panelCloseEvent.eventName = "CloseEstore: Click";
		_panelCloseEvent.callback = OnClosePanel;
		// Registered here and unregistered in OnDestroy, so the close click only reaches a live
		// panel.
		EventReceiver.RegisterEvent(_panelCloseEvent);
		_subscriptionLevelPicture = owner.FindWidget("SubscriptionLevel", true) as UIPicture;
		_bullet1text = owner.FindWidget("Bullet 1 Text", true) as UITextArea;
		_bullet2text = owner.FindWidget("Bullet 2 Text", true) as UITextArea;
		_bullet3text = owner.FindWidget("Bullet 3 Text", true) as UITextArea;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		// Checking !owner.visible means only one notification is shown at a time; the rest stay
		// queued until the panel is closed.
		if (!owner.visible && EStoreManager.Instance.Notifications.Count > 0 && !AWLoadingScreen.isActive && !FishingGameState.fishingUIActive && !USDressingArea.loading && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Announcements && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Notification)
		{
			HUDManager.Instance.ToggleNotifications(true);
			owner.visible = true;
			// Dequeued before the loads finish; the image and text callbacks fill the widgets
			// whenever they arrive.
			EStoreManager.EStoreNotification eStoreNotification = EStoreManager.Instance.Notifications.Dequeue();
			if (!string.IsNullOrEmpty(eStoreNotification.ImageUrl))
			{
				DownloadManager.LoadAsset(eStoreNotification.ImageUrl, OnImageLoaded, typeof(Texture2D));
			}
			if (!string.IsNullOrEmpty(eStoreNotification.TextUrl))
			{
				DownloadManager.LoadAsset(eStoreNotification.TextUrl, OnTextLoaded, typeof(TreeNode));
			}
			// Called for every notification shown, not just the first.
			FreePlayModeManager.Instance.SwitchToPaidMode();
		}
	}

	private void OnImageLoaded(string path, object texture2d, object param)
	{
		_subscriptionLevelPicture.texture = texture2d as Texture2D;
	}

	/// <summary>
	/// Expects a tree with Bullet1 to Bullet3 children; other tags are ignored, and any bullet
	/// that's missing keeps its current text.
	/// </summary>
	private void OnTextLoaded(string path, object resource, object param)
	{
		TreeNode treeNode = (TreeNode)resource;
		if (treeNode == null || treeNode.children == null)
		{
			return;
		}
		foreach (TreeNode child in treeNode.children)
		{
			if (child.TagIs("Bullet1"))
			{
				_bullet1text.text = child.AsString();
			}
			else if (child.TagIs("Bullet2"))
			{
				_bullet2text.text = child.AsString();
			}
			else if (child.TagIs("Bullet3"))
			{
				_bullet3text.text = child.AsString();
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventReceiver.UnregisterEvent(_panelCloseEvent);
	}

	private void OnClosePanel(object param)
	{
		HUDManager.Instance.ToggleNotifications(false);
		// Only hidden, not destroyed, so the same panel can show the next queued notification.
		owner.visible = false;
	}
}

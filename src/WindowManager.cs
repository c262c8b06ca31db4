using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD's window state: whether the dock is hidden (flipped by every "HideDock: Click", which
/// slides it away or back), whether the portrait and minimap panels are shown, and closing the
/// windows of a group (the children of the widget named after the group, such as "HUDIconGroup"),
/// all or all but one.
/// </summary>
public class WindowManager
{
	public static readonly WindowManager Instance	= new WindowManager();

	private bool mDockHidden						= false;
	private EventDelegate mHideDockEvent			= null;

	public bool PortraitVisible
	{
		get
		{
			return IsShown(UIWidgetName.Portrait_MainUI);
		}
	}

	public bool MiniMapVisible
	{
		get
		{
			return IsShown(UIWidgetName.MiniMap_Panel);
		}
	}

	public bool DockHidden
	{
		get
		{
			Register();
			return mDockHidden;
		}
	}

	public WindowManager()
	{
	}

	/// <summary>
	/// Hides every window of the group except the one named; an empty name hides them all.
	/// </summary>
	public void CloseOthers(string windowName, string groupName)
	{
		Register();
		if (UIManager.Instance == null || UIManager.Instance.root == null)
		{
			return;
		}
		UIWidget group = UIManager.Instance.root.FindWidget(groupName);
		if (group == null || group.children == null)
		{
			return;
		}
		foreach (UIWidget window in group.children)
		{
			if (window != null && window.name != windowName)
			{
				window.visible = false;
			}
		}
	}

	public void CloseAll(string groupName)
	{
		CloseOthers(string.Empty, groupName);
	}

	public void CleanUp()
	{
		if (mHideDockEvent != null)
		{
			EventReceiver.UnregisterEvent(mHideDockEvent);
			mHideDockEvent = null;
		}
		mDockHidden = false;
	}

	private void Register()
	{
		if (mHideDockEvent == null)
		{
			mHideDockEvent = new EventDelegate();
			mHideDockEvent.eventName = "HideDock: Click";
			mHideDockEvent.callback = OnHideDock;
			EventReceiver.RegisterEvent(mHideDockEvent);
		}
	}

	private bool IsShown(string widgetName)
	{
		if (UIManager.Instance == null || UIManager.Instance.root == null)
		{
			return false;
		}
		UIWidget widget = UIManager.Instance.root.FindWidget(widgetName);
		return widget != null && widget.visible;
	}

	private void OnHideDock(object param)
	{
		mDockHidden = !mDockHidden;
		SlideDock(mDockHidden);
	}

	/// <summary>
	/// The dock slides below the screen's edge and hides, or shows and slides back, then says so
	/// as its callers wait for ("HideShowDock Complete": SpringZoneTutorial.cs:132,
	/// USMerchandiseBoughtSequence.cs:66).
	/// </summary>
	private void SlideDock(bool hide)
	{
		UIWidget dock = UIManager.Instance != null && UIManager.Instance.root != null ? UIManager.Instance.root.FindWidget(UIWidgetName.Inventory_MainUI_Frame) : null;
		if (dock == null)
		{
			return;
		}
		USTween tween = dock.GetScript<USTween>();
		if (tween == null)
		{
			tween = dock.AddScript<USTween>();
			tween.tweenEdge.Set((int)USTween.TweenEdge.All);
		}
		Vector2 down = new Vector2(0f, dock.region.calculatedHeight);
		dock.visible = true;
		tween.Start(hide ? Vector2.zero : down, hide ? down : Vector2.zero, 0.5f, TweenInterpolation.Linear, 0f, delegate() {
			dock.visible = !hide;
			EventReceiver.TriggerEvent("HideShowDock Complete", null);
			NotificationService<string>.Notify("OnTweenComplete", "HideShowDock Complete");
		});
	}
}

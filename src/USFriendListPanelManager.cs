using System;
using System.Collections.Generic;

/// <summary>
/// script attached to the friend list to help manage for tabs and on/off
/// void OnPostInit gets the scripts from the panels and sets the tab selcyion through trigeers
/// </summary>
class USFriendListPanelManager : UIScript
{
	/// <summary>
	/// Holds 0 or 1 after HandleRecentChatListUpdated, because the count stops at the first unread
	/// chat, so the "more than one" branch in triggerTabs never sees a value above 1 from that
	/// path.
	/// </summary>
	private int UnreadChat;

	//private members
	private USFriendPrivateChatGrid chatScript;
	private USPopulateRecentChatGrid recentScript;
	private USPopulateFriendGrid friendScript;
	private USPopulateFriendFinderPanel friendFinderScript;
	private EventDelegate mGroupVisibleEvent;

	// hold the delegate so that we can unregister when we are destroyed .. 
	protected EventDelegate mToggleDisplayEvent;
	public UIButton chatTab;
	public UIButton RecentTab;
	public UIButton FriendFinderTab;
	public UIButton ContactsTab;

	/// <summary>
	/// Set the visibilty of the panel and turn off the notification listener or on
	/// then tells the HUD icon to update the display of it self so that the self is not higher then the panel
	/// </summary>
	public bool PanelVisibility
	{
		get
		{
			return owner.visible;
		}
		set
		{
			// Setting the same value twice returns early, so listeners are never added twice and
			// the HUD is not toggled again.
			if (owner.visible == value)
			{
				return;
			}

			owner.visible = value;

			if (owner.visible)
			{
				// The friend list listener lives only while the panel is open, and the hide branch
				// removes it again.
				NotificationService<List<GSFPlayerFriend>>.AddListener("FriendListUpdateEvent", HandleFriendListUpdate);

				// While the panel is open, the HUD notification icon loses its chat notification
				// script; hiding the panel adds it back.
				var pair = new KeyValuePair<string, string>("USFriendChatNotification", "RemoveScript");
				EventReceiver.TriggerEvent("UpdateScript_HUDFRIENDLISTNOTIFICATION_Button", pair);

				triggerTabs();
				FriendManager.Instance.GetActiveFriendList();
				WindowManager.Instance.CloseOthers(owner.name, "HUDIconGroup");

				// bring friends list to front 
				owner.BringToFront();

				UIWidget notificationHandler = UIManager.Instance.root.FindWidget("root uiwidget NewTaskAvailable_Layout");
				if (notificationHandler != null)
				{
					notificationHandler.DestroySelf();
				}

				// Front frames become exactly this panel, the HUD frame and, when present, the job
				// frame, in that order, replacing any earlier list.
				List<UIFrame> stackList = new List<UIFrame>();
				stackList.Add(owner as UIFrame);
				UIFrame hudFrame = USHUDInterface.Instance.owner as UIFrame;
				stackList.Add(hudFrame);

				UIFrame jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout") as UIFrame;
				if (jobFrame != null)
					stackList.Add(jobFrame);

				UIManager.Instance.frontFrames = stackList;
			}
			else
			{
				NotificationService<List<GSFPlayerFriend>>.RemoveListener("FriendListUpdateEvent", HandleFriendListUpdate);

				// restore the notification icon to button mode (from toggle mode)
				var pair = new KeyValuePair<string, string>("USFriendChatNotification", "AddScript");
				EventReceiver.TriggerEvent("UpdateScript_HUDFRIENDLISTNOTIFICATION_Button", pair);

				// The chat log listener is removed only when the chat grid reports it added, and
				// the flag is cleared so it is not removed twice.
				if (chatScript != null && chatScript.ListernerIsAdded)
				{
					NotificationService<PrivateChat>.RemoveListener("chatLogUpdate", chatScript.HandelChatLogAdd);
					chatScript.ListernerIsAdded = false;
				}

				// hide notification object
				UIWidget statusPopupWidget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Mask_Layout");
				if (statusPopupWidget != null)
				{
					statusPopupWidget.visible = false;
				}

				UIManager.Instance.RemoveFrontFrame(owner as UIFrame);

				// Friend resources are freed on every close, so opening again asks for the active
				// friend list afresh.
				FriendManager.Instance.FreeResources();
			}

			// notify HUD (it will update its visibility)
			HUDManager.Instance.ToggleFriendsListHUD(value);
		}
	}

	public override void OnInit()
	{
		base.OnInit();

		// toggle the display panel Folder tap script 
		mToggleDisplayEvent = new EventDelegate();
		// This event name must match, character for character, the name the toggle button raises,
		// so its spelling stays as it is.
		mToggleDisplayEvent.eventName = "ToggleDispalyEent: Click";
		mToggleDisplayEvent.callback = this.OnToggleDisplay;
		mToggleDisplayEvent.param = null;
		EventReceiver.RegisterEvent(mToggleDisplayEvent);

		mGroupVisibleEvent = new EventDelegate();
		mGroupVisibleEvent.eventName = "WindowOpened: Click";
		mGroupVisibleEvent.callback = this.OnGroupWindowToggleDisplay;
		mGroupVisibleEvent.param = null;
		EventReceiver.RegisterEvent(mGroupVisibleEvent);

		// Add listener to get notified when recent chat list is updated..
		NotificationService<List<PrivateChat>>.AddListener("RecentChatListUpdate", HandleRecentChatListUpdated);

	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventReceiver.UnregisterEvent(mToggleDisplayEvent);
		EventReceiver.UnregisterEvent(mGroupVisibleEvent);
		// Removed here as well as on hide, because the panel can be destroyed while it is still
		// open.
		NotificationService<List<GSFPlayerFriend>>.RemoveListener("FriendListUpdateEvent", HandleFriendListUpdate);

		// Remove listener
		NotificationService<List<PrivateChat>>.RemoveListener("RecentChatListUpdate", HandleRecentChatListUpdated);

	}

	public override void OnPostInit(UIWidget widget)
	{

		// The casts throw if a grid widget is missing or has another type, so these names must
		// match the layout.
		chatScript = ((UIGridDynamicLength)owner.FindWidget("ChatGrid", true)).GetScript<USFriendPrivateChatGrid>();
		recentScript = ((UIGridDynamicLength)owner.FindWidget("RecentGrid", true)).GetScript<USPopulateRecentChatGrid>();
		friendScript = ((UIGridDynamicLength)owner.FindWidget("FriendListGrid", true)).GetScript<USPopulateFriendGrid>();
		friendFinderScript = owner.FindWidget("Friend Finder", true).GetScript<USPopulateFriendFinderPanel>();
		//tab btns
		chatTab = owner.FindWidget("Chat Tab", true) as UIButton;
		USEventHandler<string> eventHandler = new USEventHandler<string>();
		eventHandler.mEventArgs = new ScriptEventArgs<string>("chat button");
		chatTab.AddExistingScript(eventHandler);
		eventHandler.Init(chatTab);

		RecentTab = owner.FindWidget("Recent Tab", true) as UIButton;
		if (RecentTab != null)
		{
			USEventHandler<string> eventHandlerrecent = new USEventHandler<string>();
			eventHandlerrecent.mEventArgs = new ScriptEventArgs<string>("recent button");
			RecentTab.AddExistingScript(eventHandlerrecent);
			eventHandlerrecent.Init(RecentTab);
		}

		FriendFinderTab = owner.FindWidget("Friend Finder Tab", true) as UIButton;
		USEventHandler<string> friendEventHandler = new USEventHandler<string>();
		// The Friend Finder tab reuses the "recent button" argument; tab scripts tell tabs apart
		// by widget name, not by this string.
		friendEventHandler.mEventArgs = new ScriptEventArgs<string>("recent button");
		FriendFinderTab.AddExistingScript(friendEventHandler);
		friendEventHandler.Init(FriendFinderTab);

		ContactsTab = owner.FindWidget("Contacts Tab", true) as UIButton;
		USEventHandler<string> contactEventHandler = new USEventHandler<string>();
		contactEventHandler.mEventArgs = new ScriptEventArgs<string>("contacts button");
		ContactsTab.AddExistingScript(contactEventHandler);
		contactEventHandler.Init(ContactsTab);

		// Every tab tells all four panels about the click, and each panel shows itself only for
		// its own tab name and hides otherwise.
		chatTab.GetScript<USEventHandler<string>>().ClickEvent += chatScript.OnTabClicked;
		chatTab.GetScript<USEventHandler<string>>().ClickEvent += recentScript.OnTabClicked;
		chatTab.GetScript<USEventHandler<string>>().ClickEvent += friendFinderScript.OnTabClicked;
		chatTab.GetScript<USEventHandler<string>>().ClickEvent += friendScript.OnTabClicked;
		RecentTab.GetScript<USEventHandler<string>>().ClickEvent += chatScript.OnTabClicked;
		RecentTab.GetScript<USEventHandler<string>>().ClickEvent += friendFinderScript.OnTabClicked;
		RecentTab.GetScript<USEventHandler<string>>().ClickEvent += recentScript.OnTabClicked;
		RecentTab.GetScript<USEventHandler<string>>().ClickEvent += friendScript.OnTabClicked;

		ContactsTab.GetScript<USEventHandler<string>>().ClickEvent += chatScript.OnTabClicked;
		ContactsTab.GetScript<USEventHandler<string>>().ClickEvent += friendFinderScript.OnTabClicked;
		ContactsTab.GetScript<USEventHandler<string>>().ClickEvent += recentScript.OnTabClicked;
		ContactsTab.GetScript<USEventHandler<string>>().ClickEvent += friendScript.OnTabClicked;


		FriendFinderTab.GetScript<USEventHandler<string>>().ClickEvent += chatScript.OnTabClicked;
		FriendFinderTab.GetScript<USEventHandler<string>>().ClickEvent += friendFinderScript.OnTabClicked;
		FriendFinderTab.GetScript<USEventHandler<string>>().ClickEvent += recentScript.OnTabClicked;
		FriendFinderTab.GetScript<USEventHandler<string>>().ClickEvent += friendScript.OnTabClicked;

		// Remove the LoadLayout keyword script from load button (Load button added due to external click calls.)
		var pair = new KeyValuePair<string, string>("USLoadLayout", "RemoveScript");
		EventReceiver.TriggerEvent("UpdateScript_HUDFRIENDLIST_Button", pair);

		// Counting unread chats before triggerTabs lets the panel open on the tab that has new
		// messages.
		HandleRecentChatListUpdated(null);

		// trigger the tabs so the panel opens on the page with new messages
		triggerTabs();

		// Starts the panel slid 350 units down, the same closed offset OnToggleDisplay tweens back
		// to from 0.
		USTween frienPanelTween = owner.FindWidget("friend panel").AddScript<USTween>();
		frienPanelTween.tweenEdge.Set(15);
		frienPanelTween.Start(new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, -350f), 1.5f, TweenInterpolation.BackEaseOut, 0f, null);


	}

	public void OpenOnTab(UIButton tabButton)
	{
		if (tabButton != null)
		{
			OnToggleDisplay(tabButton);
			// Calls the click handler directly, so the tab panels switch as if the user had
			// clicked.
			tabButton.GetScript<USEventHandler<string>>().OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
		}
	}

	//handle updates to the given friend list 
	private void HandleFriendListUpdate(List<GSFPlayerFriend> list)
	{
		foreach (GSFPlayerFriend friend in list)
		{
			// Friends are keyed by their player id as a string; ids already present keep their
			// existing entry.
			if (!FriendManager.Instance.playerFriendsDict.ContainsKey(friend.friendPlayerId.ToString()))
			{
				FriendManager.Instance.playerFriendsDict.Add(friend.friendPlayerId.ToString(), friend);
			}
		}

		// Grid refreshes wait until OnPostInit has set the scripts; before that only the
		// dictionary is updated.
		if (friendScript != null)
		{
			friendScript.UpdateFriendList(list);
			//Refresh chat list ..
			ChatManager.Instance.UpdateChatListFromFriendListUpdate();
			recentScript.RepopulateGrid();
			chatScript.RepopulateGrid();
		}
	}

	// Triggered when any activity in Recent Chat List happens and we need to ..
	// see if the Unread Chat flag has any impact and change notification to show ..
	private void HandleRecentChatListUpdated(List<PrivateChat> chats)
	{
		// Only whether any chat is unread matters here, so counting stops at the first one.
		UnreadChat = 0;
		List<PrivateChat> chatlist = ChatManager.Instance.privateChats;
		foreach (PrivateChat chat in chatlist)
		{
			if (chat.HasUnReadChat())
			{
				UnreadChat++;
			}
			// stop at the first unread chat
			if (UnreadChat > 0)
			{
				break;
			}
		}

        // The recent tab shuttles only while the panel is open and the recent grid's parent is
        // hidden, so the player is not prompted for a tab already in view.
        if (UnreadChat > 0 && owner.visible && !(recentScript.owner.parent.visible) )
        {
            (RecentTab as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(true);
        }

		recentScript.RepopulateGrid();
    }

	private void OnToggleDisplay(object param)
	{
		// Dock and portrait are hidden before the panel becomes visible, and restored only when
		// the closing tween ends.
		if (!PanelVisibility)
		{
			USUserToggleDock.MinimizeDock();
			USUserTogglePortrait.HidePortrait();
			PanelVisibility = true;
			USTween tween = owner.FindWidget("friend panel").GetScript<USTween>();
			tween.Start(new UnityEngine.Vector2(0, -350f), new UnityEngine.Vector2(0, 0), 1.5f, TweenInterpolation.BackEaseOut, 0f, null);
			// tween force update , is added so that there is no lag on opening the panel
			tween.ForceUpdate();
		}
		else
		{
			USTween tween = owner.FindWidget("friend panel").GetScript<USTween>();
			// PanelVisibility turns false inside the completion callback, so the panel stays open
			// until the slide out finishes.
			tween.Start(new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, -350), 1.5f, TweenInterpolation.BackEaseIn, 0f, () =>
			{
				if (!HUDManager.Instance.HandleInteraction())
				{
					USUserToggleDock.RestoreDock();
				}

				// The portrait comes back only when no task, loading screen or microgame menu
				// shows; PanelVisibility is still true at this point.
				if (!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Task | HUDManager.MenuState.LoadingScreen | HUDManager.MenuState.Microgame) && PanelVisibility)
				{
					USUserTogglePortrait.RestorePortrait();
				}
				PanelVisibility = false;
			});
		}
	}

	private void OnGroupWindowToggleDisplay(object param)
	{
		string name = param as string;
		// Any window other than this panel, or an unnamed one, closes the panel if it is open.
		if (name == null || (name != null && !name.Equals(owner.name)))
			if (PanelVisibility)
				PanelVisibility = false;
	}

	private void triggerTabs()
	{
		// With the count capped at 1, this branch runs only when UnreadChat was set above 1
		// somewhere other than HandleRecentChatListUpdated.
		if (UnreadChat > 1)
		{
			(RecentTab as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(true);
			RecentTab.GetScript<USEventHandler<string>>().OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
		}
		else if (UnreadChat == 1)
		{
			chatTab.GetScript<USEventHandler<string>>().OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
			// Reset so a later open without new unread chats goes to contacts instead of chat.
			UnreadChat = 0;
		}
		else
		{
			ContactsTab.GetScript<USEventHandler<string>>().OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
		}
	}
}

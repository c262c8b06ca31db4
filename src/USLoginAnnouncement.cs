/*
 * A UI script that pages through LoginAnnouncementManager.loginAnnouncements one at a time. After
 * serialization it registers click events for the previous and next buttons, caches the count,
 * shows the announcement at the current index, toggles the paging buttons, blocks player movement
 * and takes focus. OnDestroy unregisters those events and restores movement. Each page change
 * re-reads the combined list by index and calls DisplayAnnouncement, which fills the widgets,
 * marks the announcement read and fires events for the page label and the button states.
 */
using UnityEngine;

public class USLoginAnnouncement : UIScript
{
	#region Members
	private int 	mCurrentIndex;
	/// <summary>
	/// Cached once in OnPostSerialize, so later changes to the manager's lists do not move the
	/// paging bounds.
	/// </summary>
	private int		mCount;

	LoginAnnouncement mCurrentAnnouncement; 

	private UIWidget mRoot;
	
	private EventDelegate mPreviousEvent = new EventDelegate();
	private EventDelegate mNextEvent =  new EventDelegate();
	
	private string mPreviousListener="AnnouncementPrevious";
	private string mNextListener="AnnouncementNext";
	private string mIconButton = "icon";
	
	/// <summary>
	/// Static, so it is shared by every instance and turns false when the first one is destroyed.
	/// </summary>
	private static bool mFirstTime=true;
	public static bool firstTime{get{return mFirstTime;}set{mFirstTime=value;}}
	#endregion

	#region Init
	public override void OnPostSerialize()
	{
		SetCallback(OnSetPrevious, mPreviousListener, null, mPreviousEvent);
		SetCallback(OnSetNext, mNextListener, null, mNextEvent);
		
		mRoot = owner;
		
		// Each read of loginAnnouncements builds a new combined list, so the count and the indexed
		// lookup below each build their own list.
		mCount = LoginAnnouncementManager.Instance.loginAnnouncements.Count;
		
		// With a count of 0, neither the widgets nor the page label are set.
		if(mCurrentIndex < mCount)
		{
			mCurrentAnnouncement = LoginAnnouncementManager.Instance.loginAnnouncements[mCurrentIndex];
			
			DisplayAnnouncement();
		}
		
		if(mCount>1)
		{
			ShowScroll(true);
		}
		else
		{
			ShowScroll(false);
		}
		
		UITextArea bulletinBoard = UIManager.Instance.root.FindWidget("News Text") as UITextArea;
		if(bulletinBoard != null)
		{
			USScrollingText scrollingText = bulletinBoard.GetScript<USScrollingText>();
			if(scrollingText != null)
			{
				scrollingText.Init();
			}
		}

		// block the player movement while this menu is up
		PlayerController.Instance.readyToMove = false;
		
		UIManager.Instance.GiveFocusTo(owner);
	}
	
	private void DisplayAnnouncement()
	{
		UITextArea header = mRoot.FindWidget("Header Text") as UITextArea;
		UITextArea body = mRoot.FindWidget("Body Text") as UITextArea; 
		UIPicture pic = mRoot.FindWidget("Picture") as UIPicture;
		
		if(header != null)
		{
			header.text = mCurrentAnnouncement.header;
			// Marking read depends on the header widget existing, so a layout without "Header
			// Text" never marks announcements read.
			LoginAnnouncementManager.Instance.ReadGlobalAnnouncements(mCurrentAnnouncement.oid);
		}
		if(body != null)
		{ 
			body.text = mCurrentAnnouncement.copy;
		}
		if(pic != null) 
		{
			pic.texture = mCurrentAnnouncement.picture;
		}

		// Example: index 0 of 3 gives "Page 1 of 3" with left disabled and right enabled, while
		// index 2 gives right disabled.
		EventReceiver.TriggerEvent("AnnouncementNumber", "Page "+(mCurrentIndex+1).ToString()+" of "+mCount.ToString());
		
		if(mCurrentIndex > 0)
		{
			EventReceiver.TriggerEvent("LeftButtonEnabled", null);
		}
		else
		{
			EventReceiver.TriggerEvent("LeftButtonDisabled", null);
		}
		
		if(mCurrentIndex < mCount-1)
		{
			EventReceiver.TriggerEvent("RightButtonEnabled", null);
		}
		else
		{
			EventReceiver.TriggerEvent("RightButtonDisabled", null);
		}
	}
	
	private void ShowScroll(bool show)
	{
		EventReceiver.TriggerEvent("ShowPagingButtons", show);
	}
	
	public void SetConfirmDispatcher(UIButton confirm, string name )
	{
		// Configures the added dispatcher from a one-node Event tree that carries the given name.
		USEventDispatcher dispatcher = confirm.AddScript<USEventDispatcher>();
		TreeNode node = new TreeNode("Event", name);
		dispatcher.OnSerializeFrom(node);
	}
	
	public void SetCallback(EventDelegate.EvntDelegate gameEvent, string name, object param, EventDelegate confirmEvent)
	{
		// Example: "AnnouncementNext" gives the event name "AnnouncementNext: Click".
		confirmEvent.eventName = name + ": " + "Click";
		confirmEvent.callback = gameEvent;
		confirmEvent.param = param;
		
		EventReceiver.RegisterEvent(confirmEvent);
	}
	
	#endregion
	
	#region EventReceived
	
	private void OnSetPrevious(object param)
	{	
		if(mCurrentIndex > 0)
		{	//normal case
			mCurrentIndex--;
			mCurrentAnnouncement = LoginAnnouncementManager.Instance.loginAnnouncements[mCurrentIndex];
			
			DisplayAnnouncement();
		}
	}
	
	private void OnSetNext(object param)
	{	
		if(mCurrentIndex < mCount-1)
		{	//normal case
			mCurrentIndex++;
			mCurrentAnnouncement = LoginAnnouncementManager.Instance.loginAnnouncements[mCurrentIndex];
			
			DisplayAnnouncement();
		}
	}
	
	private void OnSetAnnouncement(object param)
	{	
		// Restores the old icon using the index from before the change.
		PressedButton(mIconButton + mCurrentIndex.ToString(),true);
		
		// param is converted with Convert.ToInt32 and not range-checked, so an out-of-range value
		// throws on the lookup below.
		mCurrentIndex = System.Convert.ToInt32(param);

		mCurrentAnnouncement = LoginAnnouncementManager.Instance.loginAnnouncements[mCurrentIndex];
		
		DisplayAnnouncement();
		
		PressedButton(mIconButton + mCurrentIndex.ToString(),false);
	}
	
	private void PressedButton(string name, bool state)
	{
		UIButton pressable = mRoot.FindWidget(name) as UIButton;
		
		// true leaves the button enabled and not pressed; false leaves it not pressed but
		// disabled, which marks the selected icon.
		if(pressable !=null && state)
		{
			pressable.SetState(UIButton.State.Highlighted, false);
			pressable.SetState(UIButton.State.Pressed, false);
			pressable.SetState(UIButton.State.Enabled, true);
		}
		else if(pressable !=null && !state)
		{
			pressable.SetState(UIButton.State.Pressed, false);
			pressable.SetState(UIButton.State.Enabled, false);
		}
	}
	#endregion
	
	public override void OnDestroy()
	{
		if(mFirstTime)
		{
			mFirstTime=false;
		}
		EventReceiver.UnregisterEvent(mPreviousEvent);
		EventReceiver.UnregisterEvent(mNextEvent);
		
		// unblock the player movement
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.readyToMove = true;
		}
		// When the tutorial auto-displays, the player is paused right after movement is
		// re-enabled.
		if (USTutorialInterface.autoDisplay)
		{
			PlayerController.isPaused = true;
		}
	}
}

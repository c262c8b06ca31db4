/*
 * Fills the private chat window with the active private chat's messages and keeps it current while
 * the chat tab is shown. Showing the chat tab repopulates the grid from ChatManager's active chat
 * and subscribes to chat log updates, each of which appends only the newest entry. Leaving the tab
 * unsubscribes and, through ListernerIsAdded, clears the active chat. PopulateGrid also rebuilds
 * the partner's profile button, header name and online icon, and enables the input field and send
 * button only when the partner is online. A private chat error notification clears all rows.
 */
using UnityEngine;
using System;

public class USFriendPrivateChatGrid : USPopulateFriendGrid
{
		
	/// <summary>
	/// Setting this to false also clears ChatManager's active private chat, so hiding the tab ends
	/// the current conversation.
	/// </summary>
	public bool ListernerIsAdded
	{
		get
		{
			return mListernerIsAdded;
		}
		
		set
		{
			mListernerIsAdded = value;
			
			if( !mListernerIsAdded)
				ChatManager.Instance.activePrivateChat = null;
		}
	}
	
	private UISubPicture iconPicture;
	private UITextArea title;
	
	protected override void OnFinishedLoading(System.Object param)
	{
		(owner as UIGridDynamicLength).isResizable = false;
		
		// Grab our button
		iconPicture = owner.parent.FindWidget("OnlineIcon") as UISubPicture;
		title = owner.parent.FindWidget("ChatName") as UITextArea;
		
		if (title != null)
		{
			title.text = string.Empty;
		}
		
		NotificationService<string>.AddListener("privateChatStatus", OnChatErrorHandeler);		
		// The slider starts at 1.0 here, and PopulateGrid sets it back to 1.0 each time.
		mOriginalSliderValue = 1.0f;	
	}

	protected override void PopulateGrid()
	{
		PrivateChat playerChat = ChatManager.Instance.activePrivateChat;
		
		mOriginalSliderValue = 1.0f;
		mSlider.value = mOriginalSliderValue;
		
		SetChildrenState(mSlider.parent, false);
		
		// Get View Profile Button
		UIWidget viewProfileButton = owner.parent.FindWidget("Title Header", true);
		if (playerChat != null)
		{			
			mFriendName = FriendManager.Instance.GetFriendName(playerChat.chatPartner);
			if (mFriendName != null)
			{
				mGrid.inverseUpdate = true;
				
				// Every log entry becomes a row and is marked read as it is shown.
				foreach(ChatEntry entry in playerChat.chatLog)
				{
					HandleFriendsChatLogUpdated(entry);
					entry.SetAsRead();
				}
				
                
				// RemoveScript returns true while it removed a USFriend, so the loop strips every
				// earlier copy before a single fresh one is attached.
				bool destroyScript = true;
				while (destroyScript)
				{
					destroyScript = viewProfileButton.RemoveScript<USFriend>();
				}
                USFriend friend = viewProfileButton.AddScript<USFriend>();
                friend.OneTimeAttach = false;
				friend.playerFriend = FriendManager.Instance.GetFriend(playerChat.chatPartner);
				viewProfileButton.visible = true;
			}
			else
			{
				viewProfileButton.visible = false;
			}
			
			OnUpdateSliderPosition();
			
			// The input field and send button follow the partner's online state at the moment the
			// grid is populated.
			SetChatInputState(FriendManager.Instance.IsOnLine(playerChat.chatPartner));
			
			// find the name associated with this player's id.
			GSFPlayerFriend playerFriend = FriendManager.Instance.GetFriend(playerChat.chatPartner);
			if (playerFriend != null)
			{
				if (iconPicture != null)
				{
					iconPicture.visible = true;
				}
				if (title != null)
				{
					title.text = playerFriend.friendName;
				}
			}
			else
			{
				if (iconPicture != null)
				{
					iconPicture.visible = false;
				}
				if (title != null)
				{
					title.text = string.Empty;
				}
			}
		}
		else
		{
			if (iconPicture != null)
			{
				iconPicture.visible = false;
			}
			
			if (title != null)
			{
				title.text = string.Empty;
			}
			
			viewProfileButton.visible = false;
		}
		
		mGrid.SetDirty();
	}
	
	public void HandelChatLogAdd(PrivateChat privatechat)
	{
		PrivateChat playerChat = privatechat;
			
		mFriendName = FriendManager.Instance.GetFriendName(playerChat.chatPartner);
		if (mFriendName != null)
		{		
			mGrid.inverseUpdate = true;
			
			// Only the last log entry is appended and marked read, so each chatLogUpdate
			// notification adds one row.
			if (playerChat.chatLog.Count > 0 )
			{
				HandleFriendsChatLogUpdated((ChatEntry)playerChat.chatLog[playerChat.chatLog.Count - 1]);
				((ChatEntry)playerChat.chatLog[playerChat.chatLog.Count - 1]).SetAsRead();
			}
			
			
			mGrid.SetDirty();
		}
	}
	
	private void HandleFriendsChatLogUpdated(ChatEntry chatmsg)
	{
		// In free play mode no message rows are created.
		if (GameSettings.isFreePlayMode)
			return;
		
		UIGridItem item = mGrid.AddWidget<UIGridItem>("Grid Item", false);
		item.SerializeFrom(mGrid.gridItemTemplate);
		item.enabled = true;
		
		// find the chat text and set it
		UITextArea nameWidget = item.FindWidget("Friend Name") as UITextArea;
		nameWidget.visible = true;
		
		UITextArea text = item.FindWidget("Chat Text") as UITextArea;
		text.visible = true;
		text.text = chatmsg.rawMessage;
		
		// The player's own messages get a grey name showing their world name; others get a blue
		// name from the friend list.
		if (chatmsg.SenderID == ClientManager.Instance.player.oid)
		{
			nameWidget.textColor = new Color(0.6666667f, 0.6666667f, 0.6666667f, 1.0f);
			nameWidget.text = GetNameUtil.GetWorldName(ClientManager.Instance.player);
		}
		else
		{
			nameWidget.textColor = new Color(0.11372549f, 0.6f, 0.84313726f, 1.0f);
			nameWidget.text = FriendManager.Instance.GetFriendName(chatmsg.SenderID);
		}
		
		// The text area is set to the height measured at the item width, and the row is that
		// height plus 25; a 40-unit message gives a 65-unit row.
		float height = text.font.GetHeight(chatmsg.rawMessage, item.gridItemSize.x);	
		Rect newRect = text.region.rect;
		newRect.height = height;
		text.region.SetRect(text.region.left.mAbsolute, text.region.top.mAbsolute, item.gridItemSize.x, height);
		
		item.gridItemSize = new Vector2(item.gridItemSize.x, height + 25);
		item.SetDirty();
		
		mGrid.inverseUpdate = true;
		mGrid.SetDirty();
	}
	
	
	// Called when a private chat is started to see
	// if we need to up the bottom alignment as
	// the grid gets messages presented to it.
	private void OnUpdateSliderPosition()
	{
		float gridSize = mGrid.dynamicSize.y;
		// delta is visible height over content height, and below 1 the content overflows: 300
		// visible over 400 content gives 0.75, so the slider drops by 0.25.
		float delta = (mGrid.region.calculatedHeight / gridSize);
		
		if (delta < 1.0f)
		{
			mSlider.value = (mSlider.value - (1.0f - delta));
			mOriginalSliderValue = mSlider.value;
		}
	}
	
	public override void OnDestroy()
	{
		// Both listeners are removed on destroy, whatever the flag holds.
		NotificationService<string>.RemoveListener("privateChatStatus", OnChatErrorHandeler);
		NotificationService<PrivateChat>.RemoveListener("chatLogUpdate", HandelChatLogAdd);
		base.OnDestroy();
	}
	
	public override void OnValueChange()
	{
		float gridSize = mGrid.dynamicSize.y;
		// Any value change forces the slider to 1 minus (content minus 70% of visible height) over
		// content: 400 content and 300 visible give (400-210)/400 = 0.475, so the value becomes
		// 0.525.
		float delta = (gridSize - (0.7f * mGrid.region.calculatedHeight)) / gridSize; 	
		mSlider.value = 1.0f - delta; 
		
		mOriginalSliderValue = mSlider.value;
	}
	
	public void SetChatInputState(bool state)
	{
		// Get Input Field
		UIMultilineInput inputChatField = owner.parent.FindWidget("TypeText", true) as UIMultilineInput;
		if (inputChatField != null)
		{
			// Offline, the input script is removed and the field ignores all events; online, the
			// script is added once and all events are accepted again.
			if (!state)
			{
				if (inputChatField.GetScript<USPrivateChatInput>() != null)
				{
					inputChatField.RemoveScript<USPrivateChatInput>();
				}
				
				inputChatField.eventHandling = (uint)UIWidget.EventHandling.None;
			}
			else
			{
				if (inputChatField.GetScript<USPrivateChatInput>() == null)
				{
					inputChatField.AddScript<USPrivateChatInput>();
				}
				
				inputChatField.eventHandling = (uint)UIWidget.EventHandling.All;
			}
		}
		
		UIButton sendChatButton = owner.parent.FindWidget("Send Message Btn", true) as UIButton;
		if (sendChatButton != null)
		{
			sendChatButton.SetState(UIButton.State.Enabled, state);
		}
		

		
	}
	
	
	public void OnTabClickedTest(System.Object obj, EventArgs eas)
	{
		OnTabDisplay(obj);
	}
	
	public void OnChatErrorHandeler(string message)
	{
		// Only the error message acts, clearing every chat row; "private chat allowed" and any
		// other text change nothing.
		if (message == "private chat error")
		{
			mGrid.DestroyAllWidgets();
		}
		else if (message == "private chat allowed")
		{
		}
	}
	
	
	protected override void OnTabDisplay(System.Object param)
	{
		
		UIWidget button = param as UIWidget;
		
		string name = button.name;
		// The Chat Tab shows this grid, its panel and the message box, hides the friends list mask
		// and subscribes once; any other tab hides the panel and message box and shows the
		// add-friend controls.
		if (name == "Chat Tab")
		{					
			owner.visible = true;
			owner.parent.visible = true;
			owner.parent.FindWidget("Type Message").visible = true;
						
			UIWidget friendMask = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Mask_Layout");
			if (friendMask != null)
			{
				friendMask.visible = false;
			}
			
			if (ChatManager.Instance.activePrivateChat != null)
			{
				RepopulateGrid();
			}
			
			// The flag keeps repeated Chat Tab clicks from adding a second listener.
			if (!ListernerIsAdded)
			{
				NotificationService<PrivateChat>.AddListener("chatLogUpdate", HandelChatLogAdd);
				ListernerIsAdded = true;
			}
		}
		else
		{
			owner.parent.visible = false;
			owner.parent.parent.FindWidget("Type Message").visible = false;
			owner.parent.parent.FindWidget("AddFriendAndFilter").visible = true;
			
			if (ListernerIsAdded)
			{
				NotificationService<PrivateChat>.RemoveListener("chatLogUpdate", HandelChatLogAdd);
				ListernerIsAdded = false;
			}
		}
		
	}
	
	private string mFriendName = string.Empty;
	private float mOriginalSliderValue;
	private bool mListernerIsAdded = false;
	
}

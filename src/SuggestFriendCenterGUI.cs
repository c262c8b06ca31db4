/*
 * Runs the friend finder window as a singleton in two modes: a paged list of suggested players and
 * a single result from a world-name search. Init loads the layout and listens for suggested-friend
 * updates. The layout callback wires the buttons and counters and subscribes to the limit,
 * request-count and friend-request notifications, which CleanUp removes. Toggle opens or closes
 * the window, pausing the player and camera while it is open and requesting data for the chosen
 * mode. The join/leave finder state is flipped locally and is saved only after a confirmation on
 * close. Avatar snapshots and invited players are kept here so the slot scripts can share them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SuggestFriendCenterGUI
{
	private const string                                mLayout = "UI/Layouts/FriendFinder_Layout.txt";
	private const string                                mRoot = "root uiwidget FriendFinder_Layout";
	
	public  enum                        OpenType
	{
		SuggestFriend = 0,
		SearchByWorldName = 1
	}
	
	private                             UIWidget mRootWidget;
	private int									mCurrentPage;
	/// <summary>
	/// Page size used to compute start indices. The slot loops and the More check use a fixed five,
	/// so both must change together.
	/// </summary>
	private int									mItemsPerPage = 5;

	private                             List<GSFOtherPlayerDetails> suggestedFriendList;
	private                             List<GSFOID> suggestedFriendStatus;
	private                             GSFOtherPlayerDetails friendData;
	
	private UIButton                    closeButton;
	private	UIWidget					closeButtonParent;
	private	string						closeButtonName = "Blue Button";
	private	string						closeButtonParentName = "Close";
	
	private UIButton                    moreButton;
	private UIWidget                    moreButtonParent;
	private	string						moreButtonName = "Blue Button";
	private	string						moreButtonParentName = "More";
	
	/// <summary>
	/// The counters show count/limit, e.g. 3/20; the limits stay 0 until the ListedLimits
	/// notification arrives.
	/// </summary>
	private int							invitationSent;
	private int							invitationSentLimits;
	private int							invitationRequest;
	private int							invitationRequestLimits;
	private string						invitationLine;
	private UITextArea					receivedCounter;
	private	UITextArea					remainedCounter;

	private UIButton					friendFinderButton;
	/// <summary>
	/// isFindable is the unsaved state shown on the button; initialIsFindable is its value when the
	/// window was last opened, and ConfirmSave compares the two to detect a change.
	/// </summary>
	private bool						isFindable;
	private bool						initialIsFindable;
	private UITextArea					friendFinderText;
	
	/// <summary>
	/// In-memory record of players invited from this window; slot buttons read it to show their
	/// sent state.
	/// </summary>
	private	List<GSFOID>				invitedPlayers = new List<GSFOID>();
	
	public	GSFFindPlayerByNicknameSvc.GSFResponse	response;
	public	OpenType								currentType;
	
	/// <summary>
	/// Snapshot cache keyed by avatar oid, filled by the snapshot scripts so that revisited pages
	/// reuse textures instead of reloading avatars.
	/// </summary>
	private Dictionary<GSFOID,Texture2D> 	mFriendSnapshots = new Dictionary<GSFOID,Texture2D>();
	
	private UIWidget						slotToSearch;
	private	UIPicture						avatarPicToSearch;
	private USFriendAvatarHeadSnapShot		snapShotToSearchScript;
	
	
	public static readonly SuggestFriendCenterGUI Instance = new SuggestFriendCenterGUI();
	
	private SuggestFriendCenterGUI(){}
	
	public void Init()
	{
		// Asynchronous: mRootWidget stays null until OnGUILoaded runs, so Toggle must not be
		// called before then.
		DownloadManager.LoadAsset(mLayout, OnGUILoaded, typeof(TreeNode));		

		NotificationService<PlayerDetailsStatus>.AddListener("SuggestedFriendListUpdateEvent", HandleSuggestedFriendListUpdate);
	}
	
	public void CleanUp()
	{
		NotificationService<PlayerDetailsStatus>.RemoveListener("SuggestedFriendListUpdateEvent", HandleSuggestedFriendListUpdate);
		NotificationService<MessageCenterNotification>.RemoveListener("MessageCenterNotificationReceived", OnNotif);
		NotificationService<List<GSFLimit>>.RemoveListener("ListedLimits", HandleListLimits);
		NotificationService<List<int>>.RemoveListener("FriendShipRequest", HandleFriendRequestCount);
	}

	private void OnGUILoaded(string path, object node, object param)
	{
        UIManager.Instance.SerializeFrom(node as TreeNode);
        mRootWidget = UIManager.Instance.root.FindWidget(mRoot);
        if (mRootWidget != null) mRootWidget.visible = false;
        
        // All five slots start hidden; UpdatePage shows them as data arrives.
        for (int i = 0; i < 5; i++)
        {
            UIWidget widget = mRootWidget.FindWidget("Slot " + (i + 1));
            if (widget == null) continue;
            widget.visible = false;
        }

        // Received and Remaining each hold a label and a counter text; the counters are kept for
        // later updates.
        UIWidget recv = mRootWidget.FindWidget("Received",true);
        
        UIWidget labelWidget = recv.FindWidget("Remaining Text");
	    UITextArea suggestedFriend = (UITextArea) labelWidget.FindWidget("Text Area");
	    suggestedFriend.text = Localization.Instance.Get("LOC_InvitationReceived");
		
	    UIWidget remaining = mRootWidget.FindWidget("Remaining",true);
	    labelWidget = remaining.FindWidget("Remaining Text");
	    suggestedFriend = (UITextArea) labelWidget.FindWidget("Text Area");
	    suggestedFriend.text = Localization.Instance.Get("LOC_InvitationSent");
		
		labelWidget = remaining.FindWidget("Remaining Counter");
		remainedCounter = (UITextArea) labelWidget.FindWidget("Text Area");
		
		labelWidget = recv.FindWidget("Remaining Counter");
		receivedCounter = (UITextArea) labelWidget.FindWidget("Text Area");
		
		UIWidget friendFinderWdg = mRootWidget.FindWidget("FF Status",true);
		friendFinderButton = (UIButton) friendFinderWdg.FindWidget("Green Button",true);
		// All three buttons share OnMouseClickDelegate, which tells them apart by widget and
		// parent names.
		friendFinderButton.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
		
		friendFinderText = (UITextArea) friendFinderWdg.FindWidget("Button Text",true);

		// The button offers the opposite of the current state: join when not findable, unjoin when
		// findable.
		isFindable = ClientManager.Instance.isFindable;
		friendFinderText.text = (!isFindable) 
			? Localization.Instance.Get("LOC_JoinFriendFinder") 
				: Localization.Instance.Get("LOC_UnjoinFriendFinder");
		
		closeButtonParent = mRootWidget.FindWidget(closeButtonParentName);
		closeButton = closeButtonParent.FindWidget(closeButtonName) as UIButton;
		closeButton.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
		
		moreButtonParent = mRootWidget.FindWidget(moreButtonParentName);
		moreButton = moreButtonParent.FindWidget(moreButtonName) as UIButton;
		moreButton.AddScript<USEventListener>().onMouseClick = OnMouseClickDelegate;
		// More stays disabled until a page shows that more entries exist.
		moreButton.SetState(UIButton.State.Enabled, false);

		NotificationService<MessageCenterNotification>.AddListener("MessageCenterNotificationReceived", OnNotif);
		NotificationService<List<GSFLimit>>.AddListener("ListedLimits", HandleListLimits);
		NotificationService<List<int>>.AddListener("FriendShipRequest", HandleFriendRequestCount);
		// Both requests answer through the notifications registered just above, so registration
		// has to come first.
		FriendManager.Instance.ListLimits();
		FriendManager.Instance.GetFriendshipRequestCounts();
	}

	private void HandleFriendWorldNamefound(GSFFindPlayerByNicknameSvc.GSFResponse Response)
	{
		// Stored before Toggle because UpdateSearchByWorldName reads the first player of this
		// response.
		response = Response;
		Toggle(OpenType.SearchByWorldName);
	}

	public void OnMouseClickDelegate(UIWidget widget, KeyCode key, Vector2 pos)
	{
		// Close and More both use a Blue Button, so they are told apart by their parent's name;
		// only left clicks act.
		if(widget.parent.name == closeButtonParentName && key == KeyCode.Mouse0)
		{
			UIButton button = widget as UIButton;
			if (button != null) button.SetState(UIButton.State.Pressed, false);
			
			ConfirmSave();
		}
		else if(widget.parent.name == moreButtonParentName && key == KeyCode.Mouse0)
		{
			UIButton button = widget as UIButton;
			if (button != null) button.SetState(UIButton.State.Pressed, false);
			
			// Next button handler
			++mCurrentPage;
			// UpdatePage wraps back to page 0 if this page starts past the end of the list.
			UpdatePage(mCurrentPage);
		}
		else if(widget.name == "Green Button" && key == KeyCode.Mouse0)
		{
			// Only the local flag and label change here; the server is updated in OnConfirm after
			// ConfirmSave.
			isFindable = !isFindable;
			friendFinderText.text = (isFindable) 
				? Localization.Instance.Get("LOC_UnjoinFriendFinder") 
					: Localization.Instance.Get("LOC_JoinFriendFinder");
		}
	}

	private void OnNotif(MessageCenterNotification notif)
	{
		// A friend request changes the received count, so the limits and counts are fetched again.
		if(notif.type == MessageCenterNotification.Types.FriendRequest)
	    {
			FriendManager.Instance.ListLimits();
			FriendManager.Instance.GetFriendshipRequestCounts();
		}
	}
	
	private void HandleFriendRequestCount( List<int> listCount )
	{
		// Index 0 is read as received requests and index 1 as sent ones.
		invitationRequest = listCount[0];
		invitationSent = listCount[1];
		
		receivedCounter.text = invitationRequest.ToString() + "/" + invitationRequestLimits.ToString();
		remainedCounter.text = invitationSent.ToString() + "/" + invitationSentLimits.ToString();
	}
	
	private void HandleListLimits(List<GSFLimit> limits)
	{
		foreach (GSFLimit limit in limits)
		{
			if (limit.ptag == "playerReceivedMessage" )
			{
				// A null limit counts as 0; if a tag appears twice, the last value is kept.
				invitationRequestLimits = limit.limitValue ?? 0;
			}
			if (limit.ptag == "playerSentMessage" )
			{
				invitationSentLimits = limit.limitValue ?? 0;
			}
			
		}
		
		// Both handlers redraw both counters, because either reply can arrive first.
		receivedCounter.text = invitationRequest.ToString() + "/" + invitationRequestLimits.ToString();
		remainedCounter.text = invitationSent.ToString() + "/" + invitationSentLimits.ToString();
				
	}
	
	
	private void HandleSuggestedFriendListUpdate(PlayerDetailsStatus list)
	{
		suggestedFriendList = list.details;
		suggestedFriendStatus = list.status;
		
		// A new list always restarts at the first page.
		mCurrentPage = 0;
		UpdatePage(mCurrentPage);
	}
	
	private void UpdatePage(int currentPage)
	{
		// The start index comes from mCurrentPage. With 12 players, page 0 starts at 0 and page 1
		// at 5. Page 2 starts at 10 and fills two slots. A page starting at 15 wraps back to page
		// 0.
		int start = mCurrentPage * mItemsPerPage;
		
		if (start >= suggestedFriendList.Count)
		{
			mCurrentPage = 0;
			start = 0;
		}
		
		// Becomes false once any slot has no player, which means the list ends on this page.
		bool show = true;
		
		for (int i=0; i<5; i++)
		{
			UIWidget widget = mRootWidget.FindWidget("Slot " + (i + 1));
			if (widget == null) continue;
			
			if (start + i >= suggestedFriendList.Count)
			{
				widget.visible = false;
				show = false;
			}
			else
			{
				widget.visible = true;
				
				friendData = suggestedFriendList[start + i];
				UISubPicture onlineGremlin = widget.FindWidget("Online") as UISubPicture;
				UISubPicture offlineGremlin = widget.FindWidget("Offline") as UISubPicture;
				UIPicture face = widget.FindWidget("User Character") as UIPicture;
				UITextArea namePlaceHolder = widget.FindWidget("Header Text") as UITextArea;
				UIWidget oneButton = widget.FindWidget("One Button");
				UIButton addButton = oneButton.FindWidget("Green Button") as UIButton;

				UIWidget addFriend = widget.FindWidget("Add Friend");
				addFriend.visible = false;
				
				// The add button gets a USAddFriend script carrying this player's data; the script
				// sets its own label and enabled state from the invited list.
				USAddFriend script = addButton.AddScript<USAddFriend>();
				script.friendData = friendData;
				script.SetButtonText();
				
				//Set status
				if(suggestedFriendStatus[start + i].ObjectNumber == 2981177L)//ONLINE
				{
					offlineGremlin.visible = false;
					onlineGremlin.visible = true;
				}
				else //OFFLINE
				{
					offlineGremlin.visible = true;
					onlineGremlin.visible = false;
				}
				
				namePlaceHolder.text = friendData.playerName;
				
				// The face stays hidden until the snapshot script shows a cached or freshly
				// rendered texture.
				face.visible = false;
				
				USFriendAvatarHeadSnapShot n = face.AddScript<USFriendAvatarHeadSnapShot>();
				n.CameraPosition = AvatarAssets.SnapshotCameraPosition.Face;
				n.TakeSnapShot(friendData.playerAvatar,USFriendAvatarHeadSnapShot.TextureSize.Small);
			}
		}
		
		// More is enabled only when all five slots were filled and entries remain past them. With
		// 12 players, page 1 (start 5) enables it since 10 < 12; page 2 does not.
		if (show && start + 5 < suggestedFriendList.Count) moreButton.SetState(UIButton.State.Enabled, true);
		else moreButton.SetState(UIButton.State.Enabled, false);
	}
	
	public void Toggle(OpenType pCurrent)
	{
		currentType = pCurrent;
		
		// The findable state is captured only when opening, as the baseline for ConfirmSave.
		if (!mRootWidget.visible) initialIsFindable = isFindable;
		
		mRootWidget.visible = !mRootWidget.visible;
		
		// Controllers are enabled when the window has just been hidden and disabled when it has
		// just been shown.
		ToggleControllers(!mRootWidget.visible);
		
		HUDManager.Instance.ToggleSuggestFriendCenterHUD(mRootWidget.visible);
		
		if (mRootWidget.visible)
		{
			// The suggestions come back through the SuggestedFriendListUpdateEvent notification.
			if (pCurrent == OpenType.SuggestFriend) FriendManager.Instance.GetSuggestedFriends (1, 15);
			if (pCurrent == OpenType.SearchByWorldName) UpdateSearchByWorldName();
		}
	}
	
	private void UpdateSearchByWorldName()
	{
        // The loop starts at 1, so slots 2 to 5 are hidden and only Slot 1 shows the search
        // result.
        for (int i = 1; i < 5; i++)
        {
            UIWidget widget = mRootWidget.FindWidget("Slot " + (i + 1));
            if (widget == null) continue;
            widget.visible = false;
        }
		
		slotToSearch = mRootWidget.FindWidget("Slot 1");
		slotToSearch.visible = true;
		
		UITextArea namePlaceHolder = slotToSearch.FindWidget("Header Text") as UITextArea;
		UIWidget oneButton = slotToSearch.FindWidget("One Button");
		UIButton addButton = oneButton.FindWidget("Green Button") as UIButton;

		UIWidget addFriend = slotToSearch.FindWidget("Add Friend");
		addFriend.visible = false;
		
		avatarPicToSearch = slotToSearch.FindWidget("User Character") as UIPicture;
		avatarPicToSearch.visible = false;
		
		USAddFriend script = addButton.AddScript<USAddFriend>();
		// friendData is cleared so that the add script takes its id from playerAvatarToSearch.
		script.friendData = null;
		script.playerAvatarToSearch = response.players[0];

        // Details arrive asynchronously; OnPlayerDetails then renders the avatar into the picture
        // stored above.
        PlayerInfoCache.Instance.GetPlayerDetails(response.players[0].oid, OnPlayerDetails);

		// The display name is the avatar name with its suffix replaced by a space.
		namePlaceHolder.text = response.players[0].activePlayerAvatar.name.Replace("_Avatar_0",		" ");
	}

    /// <summary>
    /// Uses avatarPicToSearch as set by the latest UpdateSearchByWorldName call.
    /// </summary>
    public void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        snapShotToSearchScript = avatarPicToSearch.AddScript<USFriendAvatarHeadSnapShot>();
        snapShotToSearchScript.CameraPosition = AvatarAssets.SnapshotCameraPosition.Face;
        snapShotToSearchScript.TakeSnapShot(details.playerAvatar, USFriendAvatarHeadSnapShot.TextureSize.Small);
    }
	private void ToggleControllers(bool pEnable)
	{
		
		// pEnable true resumes the player, unfreezes the camera and shows names again. Player
		// names return only when the resolution setting enables them, while NPC names follow
		// pEnable either way.
		PlayerController.isPaused = !pEnable;
		
		if (CameraController.Instance != null)	CameraController.Instance.freeze = !pEnable;
		
		//Hide player names
		if (ResolutionManager.Instance.playerNames)
			EntityName.ShowAll = pEnable;
		
		//Hide NPC names
		NPCName.ShowAll = pEnable;
	}
	
	private void ConfirmSave()
	{
		// If the state is unchanged, the window closes without a dialog.
		if (initialIsFindable == isFindable)
		{
			Toggle(currentType);
			return;
		}
		
		string confirmMsg = (isFindable) 
			? Localization.Instance.Get("LOC_JoinConfirmation") 
				: Localization.Instance.Get("LOC_LeaveConfirmation");
		
		// Only the confirm path saves the new state and closes the window.
		ConfirmMessage message = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, string.Empty, confirmMsg) as ConfirmMessage;
		message.SetOnConfirmCallback(OnConfirm);
	}
	
	private void OnConfirm()
	{
		FriendManager.Instance.SetPlayerFindable(isFindable);
		Toggle(currentType);
	}
	
	public void AddAvatarSnapshot(GSFOID pFriendAvatarId, Texture2D pTex)
	{
		// A later snapshot for the same avatar replaces the earlier one.
		if(!mFriendSnapshots.ContainsKey(pFriendAvatarId))
			mFriendSnapshots.Add(pFriendAvatarId,pTex);
		else
			mFriendSnapshots[pFriendAvatarId] = pTex;
	}
	
	public Texture2D GetFriendAvatarSnapshot(GSFOID pFriendId)
	{
		if(mFriendSnapshots.ContainsKey(pFriendId))
		{
			return mFriendSnapshots[pFriendId];
		}
		// Null tells the snapshot script to load and render the avatar.
		return null;
	}
	
	public void	AddSuggestedPlayer(GSFOID pSuggestedPlayer)
	{
		// Duplicates are not checked; IsInvited only tests membership.
		invitedPlayers.Add(pSuggestedPlayer);
	}
	
	public bool	IsInvited(GSFOID pPlayer)
	{
		return invitedPlayers.Contains(pPlayer);
	}
}

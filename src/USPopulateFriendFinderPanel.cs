/*
 * Lets the user search for a player by world name, shows that player's level, name, online state
 * and avatar, and sends a friend request. OnInit wires the add and search buttons and subscribes
 * to the found and not-found notifications. OnSendSearch starts the search through FriendManager,
 * and the result reaches HandleFriendWorldNamefound or HandleFriendWorldNameNotFound. The found
 * path sets PlayerStatus and then asks PlayerInfoCache for details. Its callback, OnPlayerDetails,
 * fills the status panel and stores the id that OnAddFriend later sends. OnDestroy removes both
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Friend Finder Panel click of firend request. inorder to make it work had to set ID.
/// 
/// </summary>
internal class USPopulateFriendFinderPanel : UIScript
{
	private USFriendAvatarHeadSnapShot snapShotScript;
	/// <summary>
	/// Set from the matching status value in HandleFriendWorldNamefound and left at 0 when nothing
	/// matches. OnPlayerDetails treats any value above 0 as online.
	/// </summary>
	private int PlayerStatus;
	/// <summary>
	/// Set only when details arrive and cleared after a request is sent, so a second click on the
	/// add button sends nothing.
	/// </summary>
	private GSFOID mCurrentFriendFindingId;
	private UIWidget statusPanel;
	private UIWidget findPanel;
	
	public override void OnInit()
	{
		base.OnInit();

		// Force the panel visible. This is required for the tab selction..
		owner.visible = true;

		UIButton addFriend = owner.FindWidget("Green Button", true) as UIButton;
		// Each button gets its own USEventHandler, added and initialised before its ClickEvent is
		// subscribed through GetScript.
		USEventHandler<string> eventHandler = new USEventHandler<string>();
		eventHandler.mEventArgs = new ScriptEventArgs<string>("add friend button");
		addFriend.AddExistingScript(eventHandler);
		eventHandler.Init(addFriend);
		addFriend.GetScript<USEventHandler<string>>().ClickEvent += OnAddFriend;

		UIButton sendSearchBtn = owner.FindWidget("Send Chat", true) as UIButton;
		USEventHandler<string> eventHandlerChat = new USEventHandler<string>();
		eventHandlerChat.mEventArgs = new ScriptEventArgs<string>("send Search button");
		sendSearchBtn.AddExistingScript(eventHandlerChat);
		eventHandlerChat.Init(sendSearchBtn);
		sendSearchBtn.GetScript<USEventHandler<string>>().ClickEvent += OnSendSearch;
		// The panel starts with the search graphics showing and the result panel hidden.
		statusPanel = owner.FindWidget("Status Panel", true);
		statusPanel.visible = false;

		findPanel = owner.FindWidget("Search Graphics", true);
		findPanel.visible = true;

		// listen to search reuslt..
		NotificationService<GSFFindPlayerByNicknameSvc.GSFResponse>.AddListener("FindFriendByWordNameFound", HandleFriendWorldNamefound);
		// Both listeners stay registered for the script's whole life and are removed in OnDestroy.
		NotificationService<string>.AddListener("FindFriendByWordNameNotFound", HandleFriendWorldNameNotFound);
	}
	
	public void OnTabClicked(object obj, System.EventArgs eas)
	{
		OnTabDisplay(obj);
	}
	
	// Show this panel when the "Friend Finder Tab" was clicked, hide it otherwise..
	protected void OnTabDisplay(object param)
	{
		UIWidget widget = param as UIWidget;

		// Every tab's click reaches this method, and only the "Friend Finder Tab" sender name
		// shows the panel; any other tab hides it.
		string namecomponents = widget.name;

		if (namecomponents == "Friend Finder Tab")
		{
			//forcibaly hide the notification object.
			UIWidget statusPopupWidget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Mask_Layout");
			statusPopupWidget.visible = false;
			owner.visible = true;
			
			statusPanel.visible = false;
			findPanel.visible = true;

			// Reopening the tab resets the graphics to the search prompt instead of a previous
			// not-found result.
			findPanel.FindWidget("NoPet Graphic", true).visible = false;
			findPanel.FindWidget("FindYourFriendGraphic", true).visible = true;
			return;
		}
		owner.visible = false;
	}

	private void HandleFriendWorldNameNotFound(string Response)
	{
		statusPanel.visible = false;
		findPanel.visible = true;

		findPanel.FindWidget("NoPet Graphic", true).visible = true;
		findPanel.FindWidget("FindYourFriendGraphic", true).visible = false;
	}

	private void HandleFriendWorldNamefound(GSFFindPlayerByNicknameSvc.GSFResponse Response)
	{
		
		// Only the first entry of onlineStatuses and of players is used. Its id is compared by
		// ToLong against FriendManager's statusList; a match with value 2 makes PlayerStatus 2
		// (online), and no match leaves it 0 (offline).
		List<GSFOID> onlineStatues = Response.onlineStatuses;
		PlayerStatus = 0;
		foreach (GSFOnlineStatus status in FriendManager.Instance.statusList)
		{
			if (status.oid.ToLong() == onlineStatues[0].ToLong())
			{
				PlayerStatus = (int)status.v;
				break;
			}
		}

		// PlayerStatus must be set before this call, because the OnPlayerDetails callback reads
		// it.
		PlayerInfoCache.Instance.GetPlayerDetails(Response.players[0].oid, OnPlayerDetails);
	}

	private void OnFindFriendError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Debug.LogWarning(" find error " + error);
		// A failed search is turned into the not-found notification, so the same handler resets
		// the panel.
		NotificationService<string>.Notify("FindFriendByWordNameNotFound", "NotFound");
	}

	private void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{
		// With null details the panels keep whatever they showed before.
		if (details == null)
		{
			// nothing found.. silent return ..
			return;
		}

		mCurrentFriendFindingId = playerID;

		UIPicture avatarPic = owner.FindWidget("Avatar Place Holder") as UIPicture;
		
		(owner.FindWidget("Level Number", true).FindWidget("Text") as UITextArea).text = details.level.ToString();
		(owner.FindWidget("FF Name", true).FindWidget("Text") as UITextArea).text = details.worldName.ToString();

		if (PlayerStatus > 0)
		{
			// check if online..
			owner.FindWidget("Online", true).visible = true;
			owner.FindWidget("Offline", true).visible = false;
			// adjust the visibility of the avatar..
			avatarPic.visible = false;
			
			// take the snap shot for this player (location of camera for the head)
			snapShotScript = avatarPic.AddScript<USFriendAvatarHeadSnapShot>();
			// Online players get an avatar snapshot from a script added to the picture. The
			// picture is hidden here, before the snapshot is taken.
			snapShotScript.CameraPosition = AvatarAssets.SnapshotCameraPosition.Body;
			snapShotScript.TakeSnapShot(details.playerAvatar, USFriendAvatarHeadSnapShot.TextureSize.Small);	
		}
		else
		{
			// offline!
			owner.FindWidget("Online", true).visible = false;
			owner.FindWidget("Offline", true).visible = true;
			avatarPic.visible = false;

			List<GSFAsset> imagesList = null;
            // Offline players use the first "Images" asset whose name ends in profile.png. The
            // download callback sets the texture, shows the picture on layer 100, and records the
            // path in FriendManager.paths.
            if (details.playerAvatar.avatar.AssetMap.TryGetValue("Images", out imagesList))
            {
                foreach (GSFAsset asset in imagesList)
                {
                    if (asset.resName.EndsWith("profile.png"))
                    {
                        // load the the asset of type name profile.png
                        DownloadManager.LoadAsset(asset, delegate(string path, object loadedAsset, object param)
                        {
							avatarPic.texture = loadedAsset as Texture2D;
							avatarPic.visible = true;
							avatarPic.layer = 100;
							FriendManager.Instance.paths.Add(path);
                        },
						typeof(Texture2D),
						null,
						true,
						false);

                        // assume there is only 1 such asset
                        break;
                    }
                }
            }
		}

		// show status panel/hide graphics panel
		statusPanel.visible = true;
		UIButton btnAdd = owner.FindWidget("Green Button", true) as UIButton;
		UITextArea textArea = owner.FindWidget("Button Text", true) as UITextArea;
		// The add button and its text are hidden when the found player is already a friend or is
		// the user's own avatar.
		if (FriendManager.Instance.GetFriend(mCurrentFriendFindingId) != null || mCurrentFriendFindingId == ClientManager.Instance.player.activePlayerAvatar.playerID)
		{
			btnAdd.visible = false;
			textArea.visible = false;
		}
		else
		{
			btnAdd.visible = true;
			textArea.visible = true;
		}

		findPanel.visible = false;
	}
	
	//Add friend to the friend list
	private void OnAddFriend(object obj, System.EventArgs eas)
	{
		// The free-play limit is checked first and shows an advert; the paid limit then shows a
		// warning. For example, with a free limit of 20, a free-play user with 20 friends sees the
		// advert and no request is sent.
		if (GameSettings.isFreePlayMode && FriendManager.Instance.playerFriends.Count >= GameSettings.maxFreeFriends)
		{
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.Friends, "friend_limit");
			return;
		}

		if (FriendManager.Instance.playerFriends.Count >= GameSettings.maxPaidFriends)
		{
			// max friends reached
			string msg = Localization.Instance.Get("LOC_Maximum_Friends");
			MessageDialogManager.Instance.Create(
				MessageDialogManager.MessageType.Warning,
				string.Empty,
				msg);

			return;
		}

		UIButton btnAdd = owner.FindWidget("Green Button", true) as UIButton;
		UITextArea textArea = owner.FindWidget("Button Text", true) as UITextArea;
		// The id is null when no player has been found yet, or when a request was already sent for
		// the current result.
		if (mCurrentFriendFindingId != null)
		{
			// add friend
			FriendManager.Instance.ManageFriendByPlayerId(mCurrentFriendFindingId, 0, "Suggested Friend Request");
			mCurrentFriendFindingId = null; // do not send it twice
			btnAdd.visible = false;
			textArea.visible = false;
		}
	}
	
	// Find the friend by sending a world name..
	public void OnSendSearch(object obj, System.EventArgs eas)
	{
		// find the controls to extra the name
		UIWidget searchTextWidget = owner.FindWidget("Search Text");
		// Each lookup step logs and returns if its widget or script is missing, so the search
		// stops quietly.
		if (searchTextWidget == null)
		{
			Debugger.LogError("The widget 'Search Text' not found");
			return;
		}
		
		UIMultilineInput textWidget = searchTextWidget.FindWidget("Text") as UIMultilineInput;
		if (textWidget == null)
		{
			Debugger.LogError("The widget UIMultilineInput not found");
			return;
		}
		
		USFriendFinderInput input = textWidget.GetScript<USFriendFinderInput>();
		if (input == null)
		{
			Debugger.LogError("USFriendFinderInput not found");
			return;
		}
		
		// The input is trimmed before use, so "  Ann " searches for "Ann" and input made only of
		// spaces sends no search.
		string worldName = input.TextInput.Trim();
		if (worldName.Length > 0)
		{
			FriendManager.Instance.FindFriendByWordName(worldName, OnFindFriendError);
			textWidget.GetScript<USFriendFinderInput>().OnTrigger(null);
		}
		
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// Remove listener
		NotificationService<GSFFindPlayerByNicknameSvc.GSFResponse>.RemoveListener("FindFriendByWordNameFound", HandleFriendWorldNamefound);
		NotificationService<string>.RemoveListener("FindFriendByWordNameNotFound", HandleFriendWorldNameNotFound);
	}
}

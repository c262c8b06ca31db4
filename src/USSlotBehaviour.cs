/*
 * Controls one message center slot for a single notification. Setup must run after
 * currentNotification is set: it finds the slot's widgets, shows two buttons for friend requests
 * and home invites or one button for other types, and requests player details, which
 * OnPlayerDetails later fills into the text and avatar. Clicks reach OnMouseClickDelegate, which
 * accepts or declines friend requests, accepts an invite with a timed teleport, declines an
 * invite, or opens an achievement, then marks the notification replied. Accepting a friend request
 * first fetches details again through OnSetButtons to check friend caps.
 */
using UnityEngine;
using System.Collections.Generic;

public class USSlotBehaviour : UIScript
{
	/// <summary>
	/// Must be assigned before Setup, which reads its type immediately.
	/// </summary>
	public MessageCenterNotification currentNotification;
	
	
	UIButton		okButton;
	UIButton		button;
	UIButton		cancelButton;
	UITextArea	okText;
	UITextArea	cancelText;
	UITextArea	oneText;
	
	UITextArea	mHeader;
	UITextArea	mBody;

	USFriendAvatarHeadSnapShot	snapShotScript;

	UIWidget	pSlot;
	
	/// <summary>
	/// These are filled by OnPlayerDetails and read later: fromUser by the home invite replies, and
	/// the tier and friend count by the cap check in OnSetButtons.
	/// </summary>
	string fromUser;
	GSFOID fromTier;
	int fromFriendsNumber;
	
	static CallbackDelegate<TimeLineAction> nx;
	
	public void Setup(UIWidget slot)
	{
		pSlot = slot;
		mHeader = slot.FindWidget("Header Text") as UITextArea;
		mBody = slot.FindWidget("Body Text") as UITextArea;
		okButton = slot.FindWidget("Add Friend Button") as UIButton;
		okText = slot.FindWidget("Add Friend Text") as UITextArea;
		button = slot.FindWidget("One Green Button") as UIButton;
		oneText = slot.FindWidget("One Text") as UITextArea;
		cancelButton = slot.FindWidget("Decline Button") as UIButton;
		cancelText = slot.FindWidget("Decline Button Text") as UITextArea;

        // These types fetch the sender by fromPlayerId; FriendRequestSendOut below fetches
        // toPlayerId instead, whose worldName replaces [toUser] in OnPlayerDetails.
        bool isFriendMessage = currentNotification.type == MessageCenterNotification.Types.FriendRequest ||
            currentNotification.type == MessageCenterNotification.Types.FriendRequestAccepted ||
            currentNotification.type == MessageCenterNotification.Types.FriendRequestDeclined ||
            currentNotification.type == MessageCenterNotification.Types.HomeInvite ||
            currentNotification.type == MessageCenterNotification.Types.InviteAccepted ||
            currentNotification.type == MessageCenterNotification.Types.InviteRejected;

        if (isFriendMessage)
        {
            PlayerInfoCache.Instance.GetPlayerDetails(currentNotification.notification.fromPlayerId, new PlayerInfoCache.PlayerInfoHandler(OnPlayerDetails));
        }
        if (currentNotification.type == MessageCenterNotification.Types.FriendRequestSendOut)
        {
            PlayerInfoCache.Instance.GetPlayerDetails(currentNotification.notification.toPlayerId, new PlayerInfoCache.PlayerInfoHandler(OnPlayerDetails));
        }
		else if(currentNotification.type == MessageCenterNotification.Types.Achievement)
		{
			// Achievements show the achievement image instead of an avatar, placed over the
			// "Circle Green Left" rectangle when that widget exists; the picture is made visible
			// even if no achievement matches objectId.
			UIPicture avatarPic = pSlot.FindWidget("Real Zing Ring",true) as UIPicture;
			
			UIWidget npcPlaceholder = pSlot.FindWidget("NPC Placeholder");
            UIWidget zingRingPlacer = pSlot.FindWidget("Circle Green Left");
			if(npcPlaceholder != null)
			{
				npcPlaceholder.visible = false;
			}
			
			if(avatarPic != null)
			{
				AchievementsNotificationManager.Achievement achievement = null;
				
				if( AchievementsNotificationManager.Instance.achievements.TryGetValue(currentNotification.notification.objectId, out achievement))
				{
					if (achievement != null && achievement.imagePic != null)
					{
                        if (zingRingPlacer != null )
                        {
                            avatarPic.relativeRect = zingRingPlacer.relativeRect;
                        }
						avatarPic.texture = achievement.imagePic.texture;
					}
				}
				
				avatarPic.visible = true;
				avatarPic.SetDirty();
			}
		}
		
		// The body shows the raw description here; OnPlayerDetails rewrites its placeholders and
		// refreshes the body once details arrive.
		if (mHeader != null && mBody != null)
		{
			mHeader.text = currentNotification.fromName;
			mBody.text = currentNotification.description;
		}
		
		if (okButton != null && cancelButton != null && button != null)
		{
			// The two-button layout appears only for FriendRequest and HomeInvite. The single
			// button is hidden for those and for FriendRequestAccepted, FriendRequestSendOut,
			// InviteAccepted and InviteRejected, so Achievement and FriendRequestDeclined, for
			// example, still get it.
			okButton.visible = okText.visible = (currentNotification.type == MessageCenterNotification.Types.FriendRequest || currentNotification.type == MessageCenterNotification.Types.HomeInvite );
			cancelButton.visible = cancelText.visible = (currentNotification.type == MessageCenterNotification.Types.FriendRequest || currentNotification.type == MessageCenterNotification.Types.HomeInvite );
			button.visible = oneText.visible = (currentNotification.type != MessageCenterNotification.Types.FriendRequest &&
                                                currentNotification.type != MessageCenterNotification.Types.FriendRequestAccepted &&
                                                currentNotification.type != MessageCenterNotification.Types.FriendRequestSendOut && 
                                                currentNotification.type != MessageCenterNotification.Types.HomeInvite &&
                                                currentNotification.type != MessageCenterNotification.Types.InviteAccepted && 
                                                currentNotification.type != MessageCenterNotification.Types.InviteRejected);
			
			// All three buttons share one handler, which tells them apart by widget name.
			okButton.AddScript<USEventHandler<Notification>>().ClickEvent += OnMouseClickDelegate;
			cancelButton.AddScript<USEventHandler<Notification>>().ClickEvent += OnMouseClickDelegate;
			button.AddScript<USEventHandler<Notification>>().ClickEvent += OnMouseClickDelegate;

            if (currentNotification.type == MessageCenterNotification.Types.HomeInvite)
            {
                okText.text = "Accept"; cancelText.text = "Decline";
            }
		}

        // Runs after the header was set from fromName, so achievements end with this fixed title.
        if (currentNotification.type == MessageCenterNotification.Types.Achievement)
        {
            mHeader.text = "Achievement Unlocked!";
            if (oneText != null)
            {
                oneText.text = "View";
            }
        }
	}
    
	/// <summary>
	/// Callback for PlayerInfoCache lookups; null details leave the slot unchanged. The
	/// replacements rewrite currentNotification.description itself, so a second call finds no
	/// [toUser] or [fromUser] left to replace.
	/// </summary>
	public void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{
		if (details == null)
			return;

        if (currentNotification.type == MessageCenterNotification.Types.FriendRequestSendOut)
        {
            currentNotification.description = currentNotification.description.Replace("[toUser]", details.worldName);
        }
        else if (currentNotification.type == MessageCenterNotification.Types.HomeInvite)
        {
            currentNotification.description = currentNotification.description.Replace("[fromUser]", details.worldName);
            fromUser = details.playerName;
        }
        // Stored for OnSetButtons, which calls this method before its cap check and so reads
        // values from the same lookup.
        if(currentNotification.type == MessageCenterNotification.Types.FriendRequest)
        {
            fromTier = details.tierID;
            fromFriendsNumber = details.playerFriendCount;
        }

		if (mBody != null)
			mBody.text = currentNotification.description;

        List<GSFAsset> imageList = null;
        
		// Only the first image asset whose name ends in icon.png is loaded; the picture becomes
		// visible when the asynchronous load completes.
		if (details.playerAvatar.avatar.AssetMap.TryGetValue("Images", out imageList))
		{
			UIWidget zingRingPlacer = pSlot.FindWidget("Real Zing Ring", true);
			UIPicture avatarPic = zingRingPlacer as UIPicture;

			UIWidget npcPlaceholder = pSlot.FindWidget("NPC Placeholder");
			if(npcPlaceholder != null)
			{
				npcPlaceholder.visible = false;
			}


			if (avatarPic != null)
			{
				foreach (GSFAsset asset in imageList)
				{
					if (asset.resName.EndsWith("icon.png"))
					{
						DownloadManager.LoadAsset(asset, delegate( string path, object loadedAsset, object param)
						{
							avatarPic.texture = loadedAsset as Texture2D;
							avatarPic.visible = true;
							avatarPic.SetDirty();
						}
						, typeof(Texture2D), null, true, false);
						break;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Reached when Add Friend is clicked on a friend request, after a fresh details lookup. It
	/// refreshes the slot, then shows a dialog if either side has reached its friend cap; otherwise
	/// it hides the two buttons, shows the accepted text and sends the accept action.
	/// </summary>
	void OnSetButtons(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{
		// update avatar also
		OnPlayerDetails(playerID, details);
		
		//cap by tier availability
		try{
			int myFriends = FriendManager.Instance.playerFriends.Count;
			
			// True when this player is at a cap: in free play at maxFreeFriends or more, and in
			// any mode at maxPaidFriends or more. With caps of 10 free and 50 paid, 12 friends
			// gives true in free play and false outside it.
			bool playerCanAddMoreFriends = (GameSettings.isFreePlayMode && myFriends >= GameSettings.maxFreeFriends) || (myFriends >= GameSettings.maxPaidFriends);
			
			// The other side uses its tier's paid flag in place of free play mode. Any exception
			// in this block, such as a failed tier lookup, goes to the catch below, which shows a
			// warning and returns without accepting.
			bool otherPlayerCanAddMoreFriends = (!ClientManager.Instance.allTiers[fromTier].paid && fromFriendsNumber >= GameSettings.maxFreeFriends) || (fromFriendsNumber >= GameSettings.maxPaidFriends);
			
			if(playerCanAddMoreFriends  || otherPlayerCanAddMoreFriends)
			{
                // When both sides are capped, the other player's message is shown.
                string msg = otherPlayerCanAddMoreFriends ? Localization.Instance.Get("LOC_Other_Cannot_Add_Friends") : Localization.Instance.Get("LOC_You_Cannot_Add_Friends");
				ConfirmMessage message = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, string.Empty, msg) as ConfirmMessage;
                // Choosing Remove declines the request through ConfirmRemoveNotification; the
                // cancel button gets no callback.
                message.ConfigureConfirmButton(ConfirmRemoveNotification, Localization.Instance.Get("LOC_Remove").ToUpper());
                message.ConfigureCancelButton(null, Localization.Instance.Get("LOC_Cancel"));
				return;
			}
		}catch{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Free player max num of friends", "Player info is not currently available. Please try again later.");
			return;
		}
		
		okButton.visible = okText.visible = cancelButton.visible = cancelText.visible = false;
		
		currentNotification.description = Localization.Instance.Get("LOC_MessageCenterNotificationFriendRequestAccepted");
		currentNotification.description = currentNotification.description.Replace("[user]", currentNotification.fromName);
		
		mBody.text = currentNotification.description;
		
		//bring friend list
		FriendManager.Instance.GetActiveFriendList();
		FriendManager.Instance.ManageFriendByPlayerId(currentNotification.fromOid, (int)MessageActionType.accept, "Accepting request");
	}
	
	/// <summary>
	/// Branches on substrings of the clicked widget's name, in order: Add Friend, Decline, One
	/// Button, then the achievement's One Green Button, which does not contain "One Button" and so
	/// reaches the last branch. Whatever branch runs, even none, the notification is then marked
	/// replied, so MessageCenterGUI removes it the next time the panel opens. For friend requests
	/// this happens before OnSetButtons has its lookup result.
	/// </summary>
	public void OnMouseClickDelegate(System.Object obj, System.EventArgs efa)
	{
        UIWidget widget = obj as UIWidget;
		if(widget.name.Contains("Add Friend"))
		{
            UIButton button = widget as UIButton;
            if (button != null)
            {
                button.SetState(UIButton.State.Pressed, false);
            }
			if(currentNotification.type == MessageCenterNotification.Types.FriendRequest)
			{
				PlayerInfoCache.Instance.GetPlayerDetails(currentNotification.notification.fromPlayerId, new PlayerInfoCache.PlayerInfoHandler(OnSetButtons));
			}
            else if (currentNotification.type == MessageCenterNotification.Types.HomeInvite)
            {
                //accept home invite
                okButton.visible = okText.visible = cancelButton.visible = cancelText.visible = false;

                currentNotification.description = Localization.Instance.Get("LOC_MessageCenterNotificationInviteAccepted");
                currentNotification.description = currentNotification.description.Replace("[fromUser]", fromUser);

                mBody.text = currentNotification.description;

                // Closing the panel re-enables the paused controllers before the teleport, and
                // HandleTeleportSpawn then blocks input on its own.
                MessageCenterGUI.Instance.Close();

                HandleTeleportSpawn();
            }
		}
		else if(widget.name.Contains("Decline"))
		{
            UIButton button = widget as UIButton;
            if (button != null)
            {
                button.SetState(UIButton.State.Pressed, false);
            }
			if(currentNotification.type == MessageCenterNotification.Types.FriendRequest)
            {
				okButton.visible = okText.visible = cancelButton.visible = cancelText.visible = false;

				currentNotification.description = Localization.Instance.Get("LOC_MessageCenterNotificationRequestDeclined");
			
				currentNotification.description = currentNotification.description.Replace("[user]",currentNotification.fromName);
				
				mBody.text = currentNotification.description;
				
				FriendManager.Instance.GetActiveFriendList();
				FriendManager.Instance.ManageFriendByPlayerId(currentNotification.fromOid, (int)MessageActionType.reject, "Decline request");
		    }
            else if (currentNotification.type == MessageCenterNotification.Types.HomeInvite)
            {
                okButton.visible = okText.visible = cancelButton.visible = cancelText.visible = false;

                currentNotification.description = Localization.Instance.Get("LOC_MessageCenterNotificationInviteRejected");

                currentNotification.description = currentNotification.description.Replace("[fromUser]", fromUser);

                mBody.text = currentNotification.description;

                FriendManager.Instance.InviteHome(currentNotification.fromOid, false, false);
            }
		}
		else if(widget.name.Contains("One Button"))
		{
            UIButton button = widget as UIButton;
            if (button != null)
            {
                button.SetState(UIButton.State.Pressed, false);
            }
			// Refers to the slot's single button field, not the local button above.
			this.button.visible = oneText.visible = false;
		}
		//This is the Achievement View Button
		else if(currentNotification.type == MessageCenterNotification.Types.Achievement && widget.name.Contains("One Green Button"))
		{
			AchievementsNotificationManager.Instance.ShowJornal(currentNotification.notification.objectId);
            MessageCenterGUI.Instance.Close();
		}
		currentNotification.notificationReplied = true;
    }
	
	public void SetButtonsState()
	{
		// Only achievement slots react: their View button is disabled while the HUD shows the Task
		// menu.
		if(currentNotification.type == MessageCenterNotification.Types.Achievement && button != null)
		{
			button.SetState(UIButton.State.Enabled, !(HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Task));
		}
	}
	
	private void ConfirmRemoveNotification()
	{
		OnMouseClickDelegate(cancelButton, null);
	}
	
	/// <summary>
	/// Runs a three-step timeline. At 0 s it blocks input, hides the avatar layer and the player's
	/// name, shows smoke, travels to fromOid's home yard and calls InviteHome with true (the
	/// decline branch passes false). At 1.5 s it shows smoke at the player's position, and at 2 s
	/// it restores the layer and input.
	/// </summary>
	void HandleTeleportSpawn()
    {
        TimeLine timeline = new TimeLine("TeleportPosition");

        GameObject player = PlayerController.target;

        timeline.Add(0, new TimeLineAction((TimeLineAction a) =>
        {
            PlayerController.ignoreInput = true;

            // Clears the avatar layer's bit from the culling mask; & 31 keeps the shift within 0
            // to 31, so 33 & 31 = 1 clears bit 1 << 1. The step at 2 s sets the same bit back with
            // |=.
            CameraController.Instance.GetComponent<Camera>().cullingMask &= ~(1 << (RaycastLayer.Avatar & 31));

            EntityName name = PlayerController.Instance.gameObject.GetComponent<EntityName>();
            if (name != null)
            {
                name.visible = false;
            }

            TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);

			ZoneManager.Instance.TravelToHomeYard(currentNotification.fromOid,true);

            FriendManager.Instance.InviteHome(currentNotification.fromOid, true, false);
        }));

        timeline.Add(1.5f, new TimeLineAction((TimeLineAction a) =>
        {
            TeleportationSmoke.Instance.Display(player.transform.position);
        }));

        timeline.Add(2, new TimeLineAction((TimeLineAction a) =>
        {
            CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Avatar & 31);
            PlayerController.ignoreInput = false;
        }));

        timeline.Start();
    }
}

/*
 * Radial menu shown on another player, whose id is properties.gsfOid and is the target of every
 * action. SetCallBacks binds twelve click events. SetUpInterface shows or hides buttons based on
 * friendship, settings, zone ownership and trade state, then asks PlayerInfoCache for the player's
 * details; OnPlayerDetails refines the add-friend and go-home buttons when they arrive. Most
 * handlers close the menu and then hand off to a manager singleton for chat, gifting, friends,
 * reporting, trading, travel or sync notifications.
 */
using UnityEngine;

public class PlayerToPlayerRadialMenu : RadialMenu {
	
	private const string mTalkEventName = "Talk: Click";
	private const string mSendGiftEventName = "SendGift: Click";
	private const string mAddFriendEventName = "AddFriend: Click";
	private const string mRemoveFriendEventName = "RemoveFriend: Click";
	private const string mInviteHomeEventName = "InviteHome: Click";
	private const string mProfileEventName = "PlayersProfile: Click";
	private const string mRemoveFromTaskEventName = "RemoveFromTask: Click";
	private const string mAddToTaskEventName = "AddToTask: Click";
	private const string mBlockEventName = "Block: Click";
	private const string mTradeEventName = "Trade: Click";
	private const string mGoToPlayerHomeEventName = "GoToPlayerHome: Click";
	private const string mEvictPlayerEventName = "EvictPlayer: Click";
	
	/// <summary>
	/// Sets the call backs.
	/// </summary>
	public override void SetCallBacks()
	{		
		AssignCallback(mTalkEventName, TalkToPlayer);
		AssignCallback(mSendGiftEventName, SendGiftToPlayer);
		AssignCallback(mAddFriendEventName, AddFriend);
		AssignCallback(mRemoveFriendEventName, RemoveFriend);
		AssignCallback(mInviteHomeEventName, InvitePlayerHome);
		AssignCallback(mProfileEventName, ShowPlayerProfile);
		AssignCallback(mRemoveFromTaskEventName, RemoveUserFromTaskDialog);
		AssignCallback(mAddToTaskEventName, AddUserToTask);
		AssignCallback(mBlockEventName, BlockUser);
		AssignCallback(mTradeEventName, Trade);
		AssignCallback(mGoToPlayerHomeEventName, GoToPlayerHome);
		AssignCallback(mEvictPlayerEventName, EvictPlayer);
	}
	
	public override void SetUpInterface()
	{
		// Only one of AddFriend and RemoveFriend stays visible; the other is hidden by setting its
		// alpha to 0.
		if (IsUserAFriend())
		{
			UIButton addFriend = owner.FindWidget("AddFriend") as UIButton;
			if (addFriend != null)
			{
				addFriend.alpha = 0.0f;
			}
		}
		else
		{
			UIButton removeFriend = owner.FindWidget("RemoveFriend") as UIButton;
			if (removeFriend != null)
			{
				removeFriend.alpha = 0.0f;
			}
		}
		
		//Turn on SendGift button per settings
		if(GameSettings.useGifts)
		{
			UIButton mGiftButton = owner.FindWidget("SendGift") as UIButton;
			mGiftButton.visible = true;
		}
		
		if (RadialMenuManager.Instance.selectedObj != null)
		{
			// The request is asynchronous, so OnPlayerDetails may change buttons after this method
			// has returned.
			PlayerInfoCache.Instance.GetPlayerDetails(properties.gsfOid, OnPlayerDetails);
		}

        UIButton profileButton = owner.FindWidget("ProfileP2P") as UIButton;
        profileButton.visible = false;
		
		UIButton inviteToHome = owner.FindWidget("InviteToHome") as UIButton;
		// Invite is shown only to friends, outside a multiplayer quest, and either inside a zone
		// or when the current yard is not the local player's. Example: standing in your own yard
		// outside a zone hides the button.
		inviteToHome.visible = IsUserAFriend() && !QuestManager.Instance.isMultiplayerRunning && (ZoneManager.Instance.isInZone || ClientManager.Instance.player.oid != ZoneManager.Instance.yardPlayerId);
		
		UIButton blockUser = owner.FindWidget("BlockUser") as UIButton;
		blockUser.visible = true;

        UIButton tradeButton = owner.FindWidget("Trade") as UIButton;
        // Trade is hidden while TradingManager reports a session in progress.
        tradeButton.visible = !TradingManager.Instance.IsBusy();

		UiTweenButton evictPlayerButton = owner.FindWidget("EvictPlayer") as UiTweenButton;
		// Evict is shown only when the local player owns the yard being visited.
		evictPlayerButton.visible = ClientManager.Instance.player.oid == ZoneManager.Instance.yardPlayerId;
    }
	
	public void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{
		if (details != null)
		{
			GSFOID tier = PlayerInstancesManager.Instance.GetOtherPlayerTier(properties.gsfOid); //The opposing players tier
			// The friend cap is the other player's, not the local player's: the paid limit for a
			// paid tier and the free limit for any other tier or an unknown tier. Example: a
			// free-tier player at exactly maxFreeFriends friends gets AddFriend disabled.
			int maxFriends = null != tier && ClientManager.Instance.allTiers[tier].paid ? GameSettings.maxPaidFriends: GameSettings.maxFreeFriends; //Max friends of the other player
			
			if (details.playerFriendCount >= maxFriends)
			{
				UIButton addFriend = owner.FindWidget("AddFriend") as UIButton;
				if (addFriend != null)
				{
					addFriend.enabled = false;
					addFriend.SetState(UIButton.State.Enabled, false);
				}
			}
			
			UiTweenButton goToPlayersHome = owner.FindWidget("GoToPlayerHome") as UiTweenButton;
			// Go-home requires the player to be findable with a positive findable duration.
			goToPlayersHome.visible = details.findable && details.findableDuration > 0;
		}		
	}
	
	/// <summary>
	/// Linear scan of the local friend list, comparing each friend's player id with the target's.
	/// </summary>
	private bool IsUserAFriend()
	{
		foreach (GSFPlayerFriend friend in FriendManager.Instance.playerFriends)
		{
			if (friend.friendPlayerId == properties.gsfOid)
			{
				return true;
			}
		}
		
		return false;
	}
	
	#region Button Hook Ups
	private void TalkToPlayer (object param)
	{
		ChatManager.Instance.PrivateChat("PRIVATE CHAT TEST", properties.gsfOid);
	}
	
	private void SendGiftToPlayer(object param)
	{
		GiftingSvcManager.Instance.SendGift(properties.gsfOid, SendGiftToPlayerCallback);
		Close();
	}

    private void SendGiftToPlayerCallback(GSFManageGiftRequestSvc.GSFResponse pResponse)
    {
        // The response is not inspected; the same notice appears whatever the service returns.
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Gifting", "Gift sent.");
    }

	private void AddFriend(object param)
	{
		// In free-play mode the free cap is checked first and a banner is shown; below that cap,
		// the paid cap is still checked. Example: free-play with 3 friends and a free cap of 5
		// passes on to the paid-cap comparison.
		if (GameSettings.isFreePlayMode && FriendManager.Instance.playerFriends.Count >= GameSettings.maxFreeFriends)
		{
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.Friends, "friend_limit");
		}
		else if (FriendManager.Instance.playerFriends.Count >= GameSettings.maxPaidFriends)
		{
			string maxFriendsMessage = Localization.Instance.Get("LOC_Maximum_Friends");
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, maxFriendsMessage);
		}
		else
		{
			FriendManager.Instance.ManageFriendByPlayerId(properties.gsfOid, 0, "test add friend");
		}
		Close();
	}
	
	private void RemoveFriend(object param)
	{
		// Removal happens only if the player confirms; the menu closes right after the dialog is
		// created, and Cancel does nothing.
		ConfirmMessage dialog = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Remove Friend?","Do you want to remove " + FriendManager.Instance.GetFriendName(properties.gsfOid) + " from your friends list?") as ConfirmMessage;
		dialog.ConfigureConfirmButton(ConfirmRemoveFriend, "REMOVE");
		dialog.ConfigureCancelButton(null, "Cancel");

		Close();
	}

	private void ConfirmRemoveFriend() 
	{	
		FriendManager.Instance.RemoveFriend(properties.gsfOid, true);
	}

	private void ConfirmInviteFriend()
	{
		FriendManager.Instance.InviteHome(properties.gsfOid, true, true, false);
	}

	private void InvitePlayerHome(object param)
	{
		// The invite is sent directly without a dialog, but only when MessageDialogManager exists.
		if(MessageDialogManager.Instance != null)
		{
            Close();
			ConfirmInviteFriend();
		}
	}
	
	private void ShowPlayerProfile(object param)
	{
	}
	
	private void RemoveUserFromTaskDialog(object param)
	{
		//This will open up the Message Dialog Manager and ask if the user is sure they want to remove this person from their task
		if(MessageDialogManager.Instance != null)
		{ 
			ConfirmMessage dialog = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Remove < > from your task?", "You will not be able to re-add < >") as ConfirmMessage;
			// Confirming only runs RemoveFromTask, which closes the menu.
			dialog.ConfigureConfirmButton(RemoveFromTask, "yes");
		}
	}
	
	private void RemoveFromTask()
	{
		Close();
	}
	
	private void AddUserToTask(object param)
	{
		Close();
	}
	
	private void BlockUser(object param)
	{
		Close();

		// A player can have only one pending report per person; a repeat attempt shows a warning
		// instead of the report UI.
		if (PlayerReportManager.Instance.reportedUsers.Contains(properties.gsfOid))
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, "We're sorry, you can only send one report per person until the issue has been addressed.");
		}
		else
		{
			PlayerReportManager.Instance.DisplayReportUI(properties.gsfOid);
		}
	}
	
	private void Trade(object param)
	{
        Close();

        // Free-play accounts see an advertising banner instead of trading.
        if (GameSettings.isFreePlayMode) //open pop up to show red head banner		
        {
            BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.TradingRocks, "trading");
        }
        else
        {
            GSFOID tier = PlayerInstancesManager.Instance.GetOtherPlayerTier(properties.gsfOid); //The opposing players tier

            // Trading requires the other player to have a paid tier. Otherwise a warning names
            // them (empty if they have no spawn info), and a TradingWithNonMember sync action is
            // sent with their id.
            if (null == tier || false == ClientManager.Instance.allTiers[tier].paid) //Dont allow a trade, the other players tier is free
            {
                string playerName = string.Empty;
                if (PlayerInstancesManager.Instance.GetSpawnInfo.ContainsKey(properties.gsfOid))
                {
                    playerName = PlayerInstancesManager.Instance.GetSpawnInfo[properties.gsfOid].playerName;
                }

                string oTradeMessage = Localization.Instance.Get("LOC_TradingOnlyWithMembers");
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, string.Empty, string.Format(oTradeMessage, playerName));
                SyncManager.Instance.SyncActionNotify(null, null, properties.gsfOid, "TradingWithNonMember", null, null, null, false, false, null, null);
            }
            else
            {
                TradingManager.Instance.StartTradingSession(properties.gsfOid);
            }
        }
	}
	
	private void GoToPlayerHome(object param)
	{
		Close();
		
		// Travel is skipped when the local player is already in the target's yard; firstEntry is
		// set before travelling.
		if (properties.gsfOid != ZoneManager.Instance.yardPlayerId) //if we are a not already in the selected players yard
		{
			MazeManager.Instance.firstEntry = true;
			ZoneManager.Instance.TravelToHomeYard(properties.gsfOid, true, null);
		}
	}
	
	private void EvictPlayer(object param)
	{
		Close();
		// Sends a SuggestEviction sync action carrying both the target's id and the local player's
		// id.
		SyncManager.Instance.SyncActionNotify(null, properties.gsfOid, ClientManager.Instance.player.oid, "SuggestEviction", null, null, null, false, false, null, null); //Visible notify for victim player		
	}
	#endregion
}

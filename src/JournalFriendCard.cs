/*
 * Fills and drives the journal's friend card: the header, online state, friendship date, a
 * browsable set of avatar snapshots, a level bar, and the chat, invite, visit and remove buttons.
 * The constructor looks up the widgets by name once; SetFriendInfo runs each time the card opens
 * and attaches or removes button handlers for that friend. Player details are fetched
 * asynchronously through PlayerInfoCache, and the callbacks set the level text and the visit
 * button. The previous and next arrows step through mCurrentAvatarList via SetAvatars, which
 * checks the index and redraws the snapshot, name and counter.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


internal class JournalFriendCard : JournalCard
{
    /// <summary>
    /// Widget names searched for in the loaded layout.
    /// </summary>
    private class Layout
    {
        public const string InviteToChat = "Talk To";
        public const string InviteHome = "Invite Home";
        public const string RemoveFriend = "Remove";
        public const string SendGift = "Send Gift";
        public const string AddTask = "Task";

        public const string FriendsSince = "Friends Since Text";

        public const string NextAvatar = "Right";
        public const string PrevAvatar = "Left";
        public const string AvatarName = "Zing Name Header Text";

        public const string AvatarCard = "Friend Card";
        public const string AvatarImage = "Gelato";
        public const string AvatarCounter = "Zings";

        public const string OnlineIndicator = "Online Light";
        public const string OfflineIndicator = "Offline Light";

        public const string VisitHome = "Visit User Home Button";
    }
    /// <summary>
    /// The friend that every button handler acts on. SetFriendInfo sets it, and each handler
    /// returns early while it is null.
    /// </summary>
    private GSFPlayerFriend mSelectedFriend;

    private UIButton mInviteHomeBtn;
    private UIButton mChatBtn;
    private UIButton mRemoveBtn;
    private UIButton mVisitHomeBtn;

    private UIButton mNextAvatar;
    private UIButton mPrevAvatar;
    private UITextArea mAvatarName;
    private UIWidget mAvatarCard;
    private UIPicture mAvatarImage;
    /// <summary>
    /// Index into mCurrentAvatarList of the avatar being shown. It changes only when SetAvatars
    /// accepts a new index.
    /// </summary>
    private int mCurrentAvatarIdx;
    private List<GSFPlayerAvatar> mCurrentAvatarList;

    /// <summary>
    /// If no root widget is found, the card gets no buttons or avatar widgets.
    /// </summary>
    public JournalFriendCard(UIWidget pJournalCardsRoot) : base(pJournalCardsRoot, "Friend Card")
    {
        if (mRootWidget == null)
            return;

        InitHeaderButtons();
        InitAvatarCards();
    }

    /// <summary>
    /// Hiding the card also hides the avatar card, which is found under the root's parent rather
    /// than inside the root.
    /// </summary>
    public override bool visible
    {
        set
        {
            base.visible = value;
            if (!value)
            {
                if (mAvatarCard != null)
                {
                    mAvatarCard.visible = false;
                }
            }
        }
    }

    private void InitHeaderButtons()
    {
        mChatBtn = mRootWidget.FindWidget(Layout.InviteToChat, true) as UIButton;
        mRemoveBtn = mRootWidget.FindWidget(Layout.RemoveFriend, true) as UIButton;
        mInviteHomeBtn = mRootWidget.FindWidget(Layout.InviteHome, true) as UIButton;
        mVisitHomeBtn = mRootWidget.FindWidget(Layout.VisitHome, true) as UIButton;

        UIButton sendGift = mRootWidget.FindWidget(Layout.SendGift, true) as UIButton;
        UIButton addTask = mRootWidget.FindWidget(Layout.AddTask, true) as UIButton;

        // Send Gift and Task are always disabled on this card.
        if (sendGift != null)
        {
            sendGift.SetState(UIButton.State.Enabled, false);
        }

        if (addTask != null)
        {
            addTask.SetState(UIButton.State.Enabled, false);
        }
    }

    private void InitAvatarCards()
    {
        if (mRootWidget.parent == null)
        {
            UnityEngine.Debug.LogWarning("mRootWidget.parent is null, early return");
            return;
        }
        // The avatar card is searched for in the parent, not in the card root.
        mAvatarCard = mRootWidget.parent.FindWidget(Layout.AvatarCard);

        if (mAvatarCard != null)
        {
            mAvatarImage = mAvatarCard.FindWidget(Layout.AvatarImage) as UIPicture;
        }

        mAvatarName = mRootWidget.FindWidget(Layout.AvatarName) as UITextArea;
        mNextAvatar = mRootWidget.FindWidget(Layout.NextAvatar, true) as UIButton;
        mPrevAvatar = mRootWidget.FindWidget(Layout.PrevAvatar, true) as UIButton;

        if (mNextAvatar != null)
        {
            // The arrow handlers are attached once, here; SetAvatars only enables or disables the
            // arrows.
            USEventListener eventListener = mNextAvatar.AddScript<USEventListener>();
            eventListener.onMouseClick = ShowNextAvatar;
        }

        if (mPrevAvatar != null)
        {
            USEventListener eventListener = mPrevAvatar.AddScript<USEventListener>();
            eventListener.onMouseClick = ShowPrevAvatar;
        }
    }

    public void SetFriendInfo(JournalFriendsDO.Friend pFriendData)
    {
        // NPC entries and entries without player friend data are ignored, so the card keeps its
        // previous contents.
        if (mRootWidget == null ||
            pFriendData.isNPC ||
            pFriendData.gsfFriend == null)
            return;

        mSelectedFriend = pFriendData.gsfFriend;
        SetHeader(pFriendData.name, string.Empty);

        bool online = FriendManager.Instance.IsOnLine(mSelectedFriend.friendPlayerId);
        
        // OnPlayerDetails fills in the level text when these details arrive.
        PlayerInfoCache.Instance.GetPlayerDetails(
            mSelectedFriend.friendPlayerId,
            OnPlayerDetails);

        UISubPicture onlineIndicator = mRootWidget.FindWidget(Layout.OnlineIndicator) as UISubPicture;
        UISubPicture offlineIndicator = mRootWidget.FindWidget(Layout.OfflineIndicator) as UISubPicture;

        if (onlineIndicator != null)
        {
            onlineIndicator.visible = online;
        }

        if (offlineIndicator != null)
        {
            offlineIndicator.visible = !online;
        }

        // Finds where the main avatar sits in allAvatars, stopping at the first match. If it is
        // not found, index 0 is used; if the list is null, SetAvatars returns without changing
        // anything.
        int mainAvatarIdx = -1;
        if (pFriendData.allAvatars != null)
        {
            for (int i = 0; i < pFriendData.allAvatars.Count && mainAvatarIdx < 0; ++i)
            {
                if (pFriendData.allAvatars[i].oid == pFriendData.mainAvatar.oid)
                {
                    mainAvatarIdx = i;
                }
            }
        }
        if (mainAvatarIdx < 0)
        {
            mainAvatarIdx = 0;
        }
        SetAvatars(pFriendData.allAvatars, mainAvatarIdx);

        UITextArea friendsSince = mRootWidget.FindWidget(Layout.FriendsSince, true) as UITextArea;
        if (friendsSince != null &&
            pFriendData.gsfFriend != null)
        {
            if ((pFriendData.gsfFriend.createDate != null) )
            {
                // The localized label is followed by the date written as full month name, day and
                // four-digit year.
                friendsSince.text = Localization.Instance.Get("LOC_FriendsSince") + " " + pFriendData.gsfFriend.createDate.Value.ToString("MMMM d, yyyy");
            }
        }

        if (mChatBtn != null)
        {
            // Chat and Invite Home are enabled only for an online friend while the journal allows
            // visits.
            mChatBtn.SetState(UIButton.State.Enabled, pFriendData.isOnline && JournalManager.Instance.allowVisits);
        }

        if (mInviteHomeBtn != null)
        {
            mInviteHomeBtn.SetState(UIButton.State.Enabled, pFriendData.isOnline && JournalManager.Instance.allowVisits);
        }

        if (mVisitHomeBtn != null)
        {
            // The visit button is decided when the friend's details come back, in
            // OnFriendDetailsLoaded.
            PlayerInfoCache.Instance.GetPlayerDetails(pFriendData.gsfFriend.friendPlayerId, OnFriendDetailsLoaded);
        }

        if (pFriendData.isOnline &&
            JournalManager.Instance.allowVisits)
        {
            if (mChatBtn != null)
            {
                mChatBtn.AddScript<USEventListener>().onMouseClick = InviteToChat;
            }
            if (mInviteHomeBtn != null)
            {
                mInviteHomeBtn.AddScript<USEventListener>().onMouseClick = InviteHome;
            }
        }
        else
        {
            // Removing the listeners means no click handler attached for an earlier online friend
            // stays on these buttons.
            if (mChatBtn != null)
            {
                mChatBtn.RemoveScript<USEventListener>();
            }
            if (mInviteHomeBtn != null)
            {
                mInviteHomeBtn.RemoveScript<USEventListener>();
            }
        }        

        if (mRemoveBtn != null)
        {
            mRemoveBtn.AddScript<USEventListener>().onMouseClick = RemoveFriend;
        }
    }

    private void OnFriendDetailsLoaded(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        if (details != null)
        {
            // Visiting is allowed only when the player is marked findable and findableDuration is
            // not negative.
            bool findable = ((details.findable == true) && !(details.findableDuration < 0));

            mVisitHomeBtn.SetState(UIButton.State.Enabled, findable);

            if (findable)
            {
                mVisitHomeBtn.AddScript<USEventListener>().onMouseClick = VisitHome;
            }
        }

    }

    private void SetAvatars(List<GSFPlayerAvatar> pAvatars, int pAvatarIdx)
    {
        // Out-of-range indexes are ignored, so the arrows cannot step past either end. With 3
        // avatars, an index of 3 or -1 leaves the card as it was.
        if (pAvatars == null ||
            mRootWidget == null ||
            mRootWidget.parent == null ||
            pAvatarIdx < 0 ||
            pAvatarIdx >= pAvatars.Count)
            return;

        mCurrentAvatarList = pAvatars;
        mCurrentAvatarIdx = pAvatarIdx;

        if (mAvatarCard != null)
        {
            // The avatar card is hidden while the snapshot is requested and shown again right
            // after.
            mAvatarCard.visible = false;
        }

        int i = mCurrentAvatarIdx;
        USFriendAvatarSnapshot snapshotScript = mAvatarImage.AddScript<USFriendAvatarSnapshot>();
        snapshotScript.TakeSnapShot(
            pAvatars[i],
            USFriendAvatarSnapshot.TextureSize.Medium,
            null);

        mAvatarCard.visible = true;

        string name = pAvatars[mCurrentAvatarIdx].name;
        // TitleShortener is given a limit of 25 for the header text.
        string shortenedName = UnicodeText.TitleShortener(name, 25);

        if (mAvatarName != null)
        {
            mAvatarName.text = shortenedName;
        }

        // Next is enabled below the last index and Prev above 0. With 3 avatars at index 1, both
        // are enabled.
        mNextAvatar.SetState(UIButton.State.Enabled, (pAvatarIdx < pAvatars.Count - 1));
        mPrevAvatar.SetState(UIButton.State.Enabled, (pAvatarIdx > 0));

        UITextArea avatarCounter = mRootWidget.FindWidget(Layout.AvatarCounter, true) as UITextArea;
        if (avatarCounter != null)
        {
            // Shows a 1-based position; index 0 of 3 avatars reads 1/3.
            avatarCounter.text =
                (pAvatarIdx + 1).ToString() +
                "/" +
                pAvatars.Count.ToString();
        }
    }

    /// <summary>
    /// The arrow handlers pass the stepped index to SetAvatars, which rejects it when it falls
    /// outside the list.
    /// </summary>
    private void ShowNextAvatar(UIWidget pWidget, KeyCode pKey, Vector2 pPos)
    {
        SetAvatars(mCurrentAvatarList, mCurrentAvatarIdx + 1);
    }

    private void ShowPrevAvatar(UIWidget pWidget, KeyCode pKey, Vector2 pPos)
    {
        SetAvatars(mCurrentAvatarList, mCurrentAvatarIdx - 1);
    }

    private void RemoveFriend(UIWidget pWidget, KeyCode pKey, Vector2 pPos)
    {
        if (mSelectedFriend == null)
            return;

        // The friend is removed only from the confirm button; the cancel button has no callback.
        ConfirmMessage removePrompt = MessageDialogManager.Instance.Create(
            MessageDialogManager.MessageType.Confirmation,
            Localization.Instance.Get("LOC_RemoveFriend")+"?",
            string.Format(
                Localization.Instance.Get("LOC_RemoveFriendMessage"),
                mSelectedFriend.friendName)) as ConfirmMessage;

        removePrompt.ConfigureConfirmButton(
            ConfirmRemoveFriend,
            Localization.Instance.Get("LOC_Remove").ToUpper());
        removePrompt.ConfigureCancelButton(null, Localization.Instance.Get("LOC_Cancel"));
    }

    private void ConfirmRemoveFriend()
    {
        if (mSelectedFriend != null)
        {
            FriendManager.Instance.RemoveFriend(mSelectedFriend.friendPlayerId, true);
            // The card is closed after removal so it no longer shows the removed friend.
            JournalCardsManager.Instance.Close(false);
        }
    }

    private void InviteToChat(
        UIWidget pWidget,
        KeyCode pKey,
        Vector2 pPos)
    {
        if (mSelectedFriend != null)
        {
            // In free play mode an advertising banner is shown and no chat is started.
            if (GameSettings.isFreePlayMode)
            {
                BillboardAdvertizingUIManager.Instance.Show(
                    BillboardAdvertizingUIManager.Banner.PrivateChat,
                    "private_chat");
                return;
            }
            // The chat starts only in OnGetPlayerDetail, once the friend's details show a paid
            // tier.
            PlayerInfoCache.Instance.GetPlayerDetails(mSelectedFriend.friendPlayerId, OnGetPlayerDetail);
        }
    }

    private void OnGetPlayerDetail(GSFOID playerId, GSFOtherPlayerDetails info, params object[] parameters)
    {
        // Missing details or an unpaid tier shows a warning and starts no chat. The tier id is
        // used as a key into allTiers.
        if (info == null || !(ClientManager.Instance.allTiers[info.tierID].paid))
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Free player cannot chat", "This player cannot participate in a private chat.");
            return;
        }

        // The journal is closed before the chat invitation is sent.
        JournalManager.Instance.Close();
        FriendManager.Instance.InviteToChat(mSelectedFriend.friendPlayerId);
    }

    private void InviteHome(
        UIWidget pWidget,
        KeyCode pKey,
        Vector2 pPos)
    {
        if (mSelectedFriend != null)
        {
            // The journal is closed before the home invitation is sent.
            JournalManager.Instance.Close();
            FriendManager.Instance.InviteHome(mSelectedFriend.friendPlayerId, true, true, false);
        }
    }
    private void VisitHome(
        UIWidget pWidget, 
        KeyCode pKey, 
        Vector2 pPos)
    {
        if (mSelectedFriend != null)
        {
            JournalManager.Instance.Close();
            // The journal is closed either way, but no travel happens when the friend's id equals
            // ZoneManager.Instance.yardPlayerId.
            if (mSelectedFriend.friendPlayerId != ZoneManager.Instance.yardPlayerId)
            {
                MazeManager.Instance.firstEntry = true;
                ZoneManager.Instance.TravelToHomeYard(mSelectedFriend.friendPlayerId, true, null);
            }
        }
    }
    


protected override void SetProgressBar(int pLevel, int pPts, int pMin, int pMax)
{
    if (mRootWidget == null)
        return;

     UISubPicture barFill = mRootWidget.FindWidget("Progress Fill") as UISubPicture;
     if (barFill != null)
     {
         // Clamping first means points outside the range give an empty or a full bar.
         pPts = Mathf.Clamp(pPts, pMin, pMax);

         // The divisor is pMax - pMin. For example, pts 50, min 0, max 100 gives 0.5.
         // With the 0,0,0 call from OnPlayerDetails the range is empty and progress is 0.
         float progress = (pMax > pMin) ? (pPts - pMin) / (float)(pMax - pMin) : 0f;
         progress = Mathf.Clamp(progress, 0f, 1f);

         float w = mProgressBarWidth * progress;

         // Subtracts the width added by the previous call before adding the new one, so repeated
         // calls do not accumulate. For this to work, mPreviousWidth must match exactly what was
         // last added.
         barFill.region.Adjust(0, 0, -mPreviousWidth, 0);
         barFill.region.Adjust(0, 0, w, 0);

         mPreviousWidth = w;
     }

     UITextArea level = mRootWidget.FindWidget("Progress Level", true) as UITextArea;
     if (level != null)
     {
         level.text = pLevel.ToString();
     }
 }

    /// <summary>
    /// Callback for the details request made in SetFriendInfo. Only the level number is shown, and
    /// the bar stays empty.
    /// </summary>
    private void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        if (details != null)
        {
            SetProgressBar(details.level,0,0,0);
        }
    }
}

/*
 * Fills the journal's friends tab with pages of twelve cards, each showing a player friend or an
 * NPC friend from the list that JournalFriendsServices hands to SetFriendListing. Opening the
 * journal marks the page as -1. Selecting the tab or switching pages then asks the service for the
 * list again, and SetFriendListing resets and redraws the card slots. While a page is drawn, each
 * player friend queues an avatar snapshot and a level lookup keyed by player id. TakeSnapshots
 * then sends one batched details request, and the response or error handler drains that queue. On
 * Facebook a chain of callbacks finds the friend's matching external site, then its picture URL,
 * then the texture.
 */
using System.Collections.Generic;
using UnityEngine;

internal class JournalFriendsTab : JournalTab
{
    /// <summary>
    /// Names of widgets looked up under the tab's root. Card slots are matched by the FriendSlot
    /// prefix plus a number from 1 to 12, and OnlinePrefix and OfflinePrefix are button prefixes
    /// rather than widget names.
    /// </summary>
    private class Layout
    {
        public const string FriendSlot = "CardSlot";

        public const string OnlineStatus = "Online Indicator";
        public const string OnlinePrefix = "Button ChatOnline";
        public const string OfflinePrefix = "Button ChatDND";

        public const string FriendName = "ZingName";

        public const string ExternalSiteIcon = "External Site Avatar";
        public const string ExternalSiteFrame = "External Site Frame";
        public const string ExternalSiteDefaultIcon = "External Site Default Avatar";

        // NPCCard
        public const string NPCName = "NPCName";
        public const string XPValue = "XPValue";
        public const string XPImage = "PlayerXP";
        public const string RPValue = "RPValue";
        public const string RPImage = "RPLevel";
        public const string AvatarImg = "Friends Card Avatar";
        // Bookmark
        public const string BmFriends = "MyFriendsBtn";
        public const string FriendCard = "FriendsCard";
        public const string OnlineIndicator = "Online";
        public const string OfflineIndicator = "Offline";
        public const string NpcCard = "NPCFriendCard";
        public const string BlankCard = "BlankCard";


        public const string LeftBtn = "BTNPageLeft";
        public const string RightBtn = "BTNPageRight";
        public const string PageNumber = "PageNumber";
        public const string ExternalSiteAddFriendsBtn = "ExternalSiteAddFriendsBtn"; // Add Friends button on friend tab
    }

    public const bool CardEnabled = true;
    public const bool Enabled = true;
    public const bool Visible = true;

    // Selected Card
    private USJournalFriendCard mSelectedCard;

    // Dictionary of Snapshot that needs to be taken
    private Dictionary<GSFOID, SnapshotData> mSnapshotList = new Dictionary<GSFOID, SnapshotData>();

    // struct to store information related to avatar snapshot
    private struct SnapshotData
    {
        /// <summary>
        /// Avatar script that draws the snapshot once the batched details reply arrives.
        /// </summary>
        public USFriendAvatarSnapshot snapshotScript;
        public GSFOID friendPlayerId;
        /// <summary>
        /// Page that was showing when the entry was queued; it is handed to TakeSnapShot along with
        /// the avatar.
        /// </summary>
        public int currentPage;
    }

    // Dictionary of text area to fill when we get the player details
    private Dictionary<GSFOID, UITextArea> mLevelTextAreas = new Dictionary<GSFOID, UITextArea>();

    /// <summary>
    /// Starts on page 0 with a single page; the real page count is set when the first friend list
    /// arrives in SetFriendListing.
    /// </summary>
    public JournalFriendsTab(UIWidget pJournalRoot) : base(pJournalRoot, "Friends")
    {
        // Initialize bookmarks
        this.InitBookmarks();

        // Initialize the page widgets
        UITextArea pageNumberWidget = mRootWidget.FindWidget(Layout.PageNumber) as UITextArea;
        UIButton rightWidget = mRootWidget.FindWidget(Layout.RightBtn) as UIButton;
        UIButton leftWidget = mRootWidget.FindWidget(Layout.LeftBtn) as UIButton;

        // The add-friends button appears only on the Facebook host; the FindWidget result is used
        // without a null check, so the layout must contain this widget.
        mRootWidget.FindWidget(Layout.ExternalSiteAddFriendsBtn).visible = (GameSettings.host == Host.facebook); // Only show on Facebook
        this.InitPagination(pageNumberWidget, rightWidget, leftWidget);

        // Set the current page to 0
        mCurrentPage = 0;
        totalPages = 1;
    }

    // Called during the init of this class
    private void InitCards()
    {

        // Only resets the slots; the cards are filled later by SetFriendListing.
        EmptyCards();
    }

    // Called to destroy the cards placed on the field
    private void EmptyCards()
    {
        // Returns quietly when the root or the Cards container is missing, leaving the slots as
        // they are.
        if (mRootWidget == null)            
            return;

        UIWidget CardsWidget = mRootWidget.FindWidget("Cards");

        if (CardsWidget == null)
            return;
                       
        // Only children whose names begin with CardSlot are reset. Each ends with its friend card,
        // NPC card, avatars and online button hidden and its blank card shown, so unused slots on
        // a short last page look empty.
        foreach (UIWidget friend in CardsWidget.children)
        {
            if (!friend.name.StartsWith(Layout.FriendSlot))
            { continue; }

            UIWidget friendsCardWidget  = friend.FindWidget(Layout.FriendCard);
            UIWidget npcFriendCardWidget= friend.FindWidget(Layout.NpcCard);            
            UIWidget blankCardWidget    = friend.FindWidget(Layout.BlankCard);
            UIButton onlineIndicator    = friend.FindWidget(Layout.OnlineStatus) as UIButton;

            UIPicture iconFriendCard    = friendsCardWidget != null ? friendsCardWidget.FindWidget(Layout.AvatarImg) as UIPicture : null; // Also the avatar container
            UIPicture icomNpcCard       = npcFriendCardWidget != null ? npcFriendCardWidget.FindWidget(Layout.AvatarImg) as UIPicture : null; // Also the avatar container

            if (friendsCardWidget != null)       
                friendsCardWidget.visible = false;           

            if (npcFriendCardWidget != null)
                npcFriendCardWidget.visible = false;
                              
            if (blankCardWidget != null)
                blankCardWidget.visible = true;

            if (onlineIndicator != null)
                onlineIndicator.visible = false;
            
            if (iconFriendCard != null)
                iconFriendCard.visible = false;
            
            if (icomNpcCard != null)
                icomNpcCard.visible = false;          
        }                
    }

    // Called to put the queried list of friends on the cards
    private void SetFriendListing(JournalFriendsDO pInfo)
    {
        // Every slot is blanked first, so on null or empty input the page shows only blank cards.
        EmptyCards(); // Empty all card slots

        if (pInfo == null || pInfo.friendList == null || pInfo.friendCount <= 0) { Debug.LogError("SetFriendListing early return"); return; }

        int cardsPerPage = 12;
        int pageCount = pInfo.friendCount - 1; // -1 of the overall list (ex: 2 friend, when dividing by 12, will return a value of 0) so + 1

        // pageCount holds the last friend index. For example, 12 friends give 11/12+1 = 1 page and
        // 13 friends give 12/12+1 = 2 pages, so a full page never adds an extra empty one.
        totalPages = (pageCount / cardsPerPage) + 1;

        // A page of -1, set when the journal opens, stops here once the page count is updated;
        // OnTabSelected then resets it to 0 and requests the list again.
        if (mCurrentPage < 0) { return; }

        // Set the page number on the cache
        JournalFriendsServices.Instance.Page = mCurrentPage;

        // Level text areas from the previous page are dropped, so a late OnPlayerDetails reply for
        // a friend no longer shown finds no entry.
        mLevelTextAreas.Clear();

        // Go through the card slots and prepopulate
        for (int i = 0; i < cardsPerPage; i++)
        {
            // Get the current index
            int idx = mCurrentPage * cardsPerPage + i;
            // Stops at the end of the list. For example, page 1 with 15 friends fills slots for
            // indexes 12, 13 and 14, then breaks at index 15, leaving nine blank cards.
            if (idx > pageCount || idx >= pInfo.friendList.Count || i >= pInfo.friendList.Count) { break; }
            
            // Get friend
            JournalFriendsDO.Friend currFriendData = pInfo.friendList[idx];
            GSFPlayerFriend currfriend  = currFriendData.gsfFriend; // Friend
            GSFNPC currnpcFriend        = currFriendData.gsfNpc; // NPC

            // An entry with neither a player nor an NPC leaves its slot blank.
            if (currfriend == null && currnpcFriend == null)
                continue;
            
            // Find the widgets
            string slotName         = Layout.FriendSlot + (i + 1).ToString(); // CardSlot#, enumerate by one
            UIWidget cardSlot       = mRootWidget.FindWidget(slotName);
            // A missing slot ends the loop, so no later friends on this page are shown.
            if (cardSlot == null)
                break;
            UIWidget friendsCardWidget = cardSlot.FindWidget(Layout.FriendCard);

            // Card widget post vars setup
            if (!currFriendData.isNPC && friendsCardWidget != null)
            {
                UISubPicture onlineIndWidget    = friendsCardWidget.FindWidget(Layout.OnlineIndicator) as UISubPicture;
                UISubPicture offlineIndWidget   = friendsCardWidget.FindWidget(Layout.OfflineIndicator) as UISubPicture;

                // Set Online/Offline widgets
                if (onlineIndWidget != null)
                    onlineIndWidget.visible = currFriendData.isOnline;

                if (offlineIndWidget != null)
                    offlineIndWidget.visible = !currFriendData.isOnline;
            }

            // Base UI components
            UIWidget npcFriendCardWidget    = cardSlot.FindWidget(Layout.NpcCard);
            UIWidget blankCardWidget        = cardSlot.FindWidget(Layout.BlankCard);

            // GSF Components
            UIPicture mainFriendAvatar      = null;
            UITextArea friendName           = null;
            UITextArea levelValue           = null;
            UISubPicture levelBg            = null;
            UIPicture externalSiteAvatar    = null;
            UISubPicture externalSiteAvatarFrame = null;
            UISubPicture externalSiteDefaultAvatar = null;

            if (currFriendData.isNPC)
            {
                // NPC Card is visible
                if (npcFriendCardWidget != null)
                {
                    mainFriendAvatar    = npcFriendCardWidget.FindWidget(Layout.AvatarImg) as UIPicture;
                    friendName          = npcFriendCardWidget.FindWidget(Layout.NPCName) as UITextArea;
                    levelValue          = npcFriendCardWidget.FindWidget(Layout.RPValue) as UITextArea;
                    levelBg             = npcFriendCardWidget.FindWidget(Layout.RPImage) as UISubPicture;
                }
            }
            else
            {
                // friendsCardWidget is visible
                if (friendsCardWidget != null)
                {
                    mainFriendAvatar        = friendsCardWidget.FindWidget(Layout.AvatarImg) as UIPicture;
                    friendName              = friendsCardWidget.FindWidget(Layout.FriendName) as UITextArea;
                    levelValue              = friendsCardWidget.FindWidget(Layout.XPValue) as UITextArea;
                    levelBg                 = friendsCardWidget.FindWidget(Layout.XPImage) as UISubPicture;

                    // External sites (only facebook at the moment)
                    externalSiteAvatar      = friendsCardWidget.FindWidget(Layout.ExternalSiteIcon) as UIPicture;
                    externalSiteDefaultAvatar = friendsCardWidget.FindWidget(Layout.ExternalSiteDefaultIcon) as UISubPicture;
                    externalSiteAvatarFrame = friendsCardWidget.FindWidget(Layout.ExternalSiteFrame) as UISubPicture;
                }
            }
            
            UIButton onlineIndicator    = cardSlot.FindWidget(Layout.OnlineStatus) as UIButton;

            // Change the layer based on detail (avatar -> level bg -> level value)
            if (levelBg != null && mainFriendAvatar != null && levelValue != null)
            {
                // Orders the layers so the level background sits above the avatar and the level
                // number sits above the background.
                levelBg.layer = mainFriendAvatar.layer + 1;
                levelValue.layer = levelBg.layer + 1;                
            }
            
            // Setup Avatar
            if (mainFriendAvatar != null && currfriend != null && !currFriendData.isNPC)
            {
                mainFriendAvatar.eventHandling = (uint)UIWidget.EventHandling.All;
                SnapshotData data = new SnapshotData();
                data.snapshotScript = mainFriendAvatar.AddScript<USFriendAvatarSnapshot>();
                data.friendPlayerId = currfriend.friendPlayerId;
                data.currentPage = mCurrentPage;

                // Dictionary.Add throws on an existing key. Removing first means any earlier entry
                // for this friend, such as one still pending from a previous page, is replaced by
                // the new avatar script and page.
                mSnapshotList.Remove(data.friendPlayerId);
                mSnapshotList.Add(data.friendPlayerId, data);
            }
            else if (mainFriendAvatar != null && currFriendData.isNPC) // NPC pre-populate
            {
                mainFriendAvatar.eventHandling = (uint)UIWidget.EventHandling.All;
                mainFriendAvatar.visible = true;

                // NPC avatars are fetched from the service directly and are not part of the
                // batched snapshot request.
                JournalFriendsServices.Instance.GetNpcSnapshot(currnpcFriend, mainFriendAvatar);
            }

            // LazyUpdateExternalSitePicture reads the three widgets passed here as parameters 0, 1
            // and 2, so their order must stay frame, external avatar, default avatar.
            if (GameSettings.host == Host.facebook && currfriend != null)
            {
                // Setup External Site Avatar Image
                // 1. Get PlayerInfo
                PlayerInfoCache.Instance.GetPlayerExternalSite(currfriend.friendPlayerId, LazyUpdateExternalSitePicture, externalSiteAvatarFrame, externalSiteAvatar, externalSiteDefaultAvatar);
            }

            // Populate text area
            if (friendName != null)
            {
                // Names are cut by TitleShortener to a limit of 13 so they fit the card.
                string finalName = UnicodeText.TitleShortener(currFriendData.name, 13);
                friendName.text = finalName;
                friendName.visible = true;
            }

            if (levelValue != null)
            {
                levelValue.textColor = Color.black;

                if (currfriend != null)
                {
                    // Dictionary.Add throws on a duplicate id, so a friend may appear only once
                    // per page. The level text is filled in later by OnPlayerDetails.
                    mLevelTextAreas.Add(currfriend.friendPlayerId, levelValue);
                    PlayerInfoCache.Instance.GetPlayerDetails(currfriend.friendPlayerId, OnPlayerDetails);
                }

                if (currnpcFriend != null)
                {
                    // An NPC's level is the relationship level already in the list data, so no
                    // lookup is needed.
                    levelValue.text = currFriendData.relationshipLevel.ToString();
                }
            }
            
            if (onlineIndicator != null)
            {
                // The online button is display only. Its events are turned off, its prefix
                // switches between online and offline artwork, and NPC cards never show it.
                onlineIndicator.eventHandling = (uint)UIWidget.EventHandling.None;
                onlineIndicator.prefix = currFriendData.isOnline ? Layout.OnlinePrefix : Layout.OfflinePrefix;
                onlineIndicator.visible = !currFriendData.isNPC;
            }

            // Add card script
            USJournalFriendCard currCard = null;
            // The card script lives on the avatar and is also attached to the visible card widget,
            // so both carry the same friend data and selection callback.
            if (mainFriendAvatar != null)
                currCard = mainFriendAvatar.AddScript<USJournalFriendCard>();
            
            if (currCard != null)
            {
                currCard.cardType   = currFriendData.isNPC ? Journal.Cards.Npc : Journal.Cards.Friend;
                currCard.friendData = currFriendData;

                if (friendsCardWidget != null && !currFriendData.isNPC)
                {                    
                    friendsCardWidget.eventHandling = (uint)UIWidget.EventHandling.All;

                    friendsCardWidget.AddExistingScript(currCard);
                }
                else if (npcFriendCardWidget != null && currFriendData.isNPC)
                {                    
                    npcFriendCardWidget.eventHandling = (uint)UIWidget.EventHandling.All;

                    npcFriendCardWidget.AddExistingScript(currCard);
                }
                
                currCard.AssignOnSelectionChangeCallback(this.OnSelectCardChange, null);
            }

            // Whichever of the friend card and the NPC card exists is shown to match the entry's
            // type, and the blank card is hidden.
            if (friendsCardWidget != null)
                friendsCardWidget.visible = !currFriendData.isNPC;
            
            if (npcFriendCardWidget != null)
                npcFriendCardWidget.visible = currFriendData.isNPC;

            if (blankCardWidget != null)
                blankCardWidget.visible = false;
        }
        
        // Snapshots are requested only after the whole page has been queued, so a single request
        // covers all of its friends.
        RefreshPageWidgets(mCurrentPage);
        TakeSnapshots();
    }


    // Populate external sites
    private void LazyUpdateExternalSitePicture(List<GSFPlayerExternalSite> externalSiteIds, object[] parameters)
    {
        // Parameters arrive in the order given to GetPlayerExternalSite in SetFriendListing:
        // frame, external avatar, default avatar.
        UISubPicture frame              = (UISubPicture)parameters[0];
        UIPicture externalSiteAvatar    = (UIPicture)parameters[1];
        UISubPicture defaultAvatar      = (UISubPicture)parameters[2];

        if (externalSiteIds != null && externalSiteIds.Count > 0)
        {                  
            // Service will always return the external sites related to the given player ID regardless if its configured or not; match it to the configured site
            GSFPlayerExternalSite match = externalSiteIds.Find(p => p.siteName.ToLower() == GameSettings.host.ToString().ToLower());

            // Site names are compared in lowercase with the host name, so "Facebook" matches
            // Host.facebook.
            if (match != null)
            {
                // Check enum for external sites, this should be all of them
                switch (GameSettings.host)
                {
                    // Only Facebook is handled; a match under any other host leaves the widgets
                    // untouched. The frame and default avatar are shown at once, and the external
                    // picture loads through GetPictureCallback.
                    case Host.facebook:
                        // UI Setup
                        frame.visible = true;  // Make the frame visible
                        defaultAvatar.visible = true;

                        // Image setup from external sites
                        FacebookAPI.getPictureURL(match.sitePlayerId, externalSiteAvatar, this.GetPictureCallback);
                        externalSiteAvatar.visible = true;
                        break;
                }
            }
            else
            {
                // With no matching site, or with no sites at all, the frame and both avatars are
                // hidden.
                frame.visible = false;
                defaultAvatar.visible = false;
                externalSiteAvatar.visible = false;
            }
        }
        else
        {
            frame.visible = false;
            defaultAvatar.visible = false;
            externalSiteAvatar.visible = false;
        }
    }

    // Callback upon getting the paramenters needed to load an external site image
    private void GetPictureCallback(string pictureUrl, object param)
    {
        // param is the avatar widget passed to getPictureURL; it is handed on again as the parent
        // for OnPictureLoaded.
        UIPicture extAvatar = param as UIPicture;
        extAvatar.LoadTexture( pictureUrl, new UIPicture.TextureLoaded(OnPictureLoaded), extAvatar, new DownloadManager.LoadAssetErrorCallback(OnPictureError));
    }
        
    /// <summary>
    /// Shows the avatar only once its texture has loaded.
    /// </summary>
    private void OnPictureLoaded(object parent, Texture2D texture2d, string path)
    {
        // show the external avatar widget
        (parent as UIPicture).visible = true;
    }

    /// <summary>
    /// Load failures are ignored.
    /// </summary>
    private void OnPictureError(string path, object asset, object param)
    {
        // The default pictures stay shown
    }

    // Process the snapshot
    private void TakeSnapshots()
    {                
        // Nothing is sent when no player friend was queued, for example on a page of NPCs only.
        if (mSnapshotList.Count > 0)
        {
            List<GSFOID> idList = new List<GSFOID>();
            
            foreach (var pair in mSnapshotList)
            {                
                idList.Add(pair.Value.friendPlayerId);
            }
            
            // One batched request covers every pending snapshot; OtherPlayerDetailsResponse or
            // OtherPlayerDetailsError then clears the entries.
            ClientManager.Instance.UserServiceCall(ServiceEventHandler.GSFGetOtherPlayerDetailsListSvc, new GSFGetOtherPlayerDetailsListSvc.GSFRequest(idList), OtherPlayerDetailsResponse, OtherPlayerDetailsError);
        }
    }

    private void OtherPlayerDetailsResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {        
        // Replies are matched by the avatar's player id. Each matched entry is drawn at small size
        // and removed, while ids missing from the reply stay queued and are requested again on the
        // next TakeSnapshots.
        GSFGetOtherPlayerDetailsListSvc.GSFResponse otherPlayerDetailsResponse = (GSFGetOtherPlayerDetailsListSvc.GSFResponse)response.Body;

        for (int i = 0; i < otherPlayerDetailsResponse.playerDetailsList.Count; i++)
        {
            SnapshotData data;                        
            GSFOID playerID = otherPlayerDetailsResponse.playerDetailsList[i].playerAvatar.playerID;
            if (mSnapshotList.TryGetValue(playerID, out data))
            {
                data.snapshotScript.TakeSnapShot(otherPlayerDetailsResponse.playerDetailsList[i].playerAvatar, USFriendAvatarSnapshot.TextureSize.Small, data.currentPage, otherPlayerDetailsResponse.playerDetailsList[i].clothing);
                mSnapshotList.Remove(playerID);
            }
        }
    }        

    private void OtherPlayerDetailsError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        // On error, every id in the failed request is dropped from the queue, so it is not asked
        // for again unless a page queues it anew.
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));

        GSFGetOtherPlayerDetailsListSvc.GSFRequest playerDetailsRequest = (GSFGetOtherPlayerDetailsListSvc.GSFRequest)request.Body;

        for (int i = 0; i < playerDetailsRequest.playerIDs.Count; i++)
        {
            if (mSnapshotList.ContainsKey(playerDetailsRequest.playerIDs[i]))
                mSnapshotList.Remove(playerDetailsRequest.playerIDs[i]);
        }
    }    

    // Double callback, one to know which one got selected, and one for the tracking of USJState
    private void OnSelectCardChange(USJournalFriendCard selectedCard, object param)
    {
        // Selecting the already selected card does nothing. Otherwise the old card is shown
        // unselected before the new one is marked.
        if (mSelectedCard != selectedCard)
        {
            // If card is changed, turn it's state off              
            if (mSelectedCard != null)
                mSelectedCard.ShowAsSelected(false);
            
            mSelectedCard = selectedCard;
            mSelectedCard.ShowAsSelected(true);
        }        
    }

    public void OnPlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
    {
        UITextArea textArea;
        // A reply with no details, or for a friend whose text area was cleared when another page
        // loaded, is ignored.
        if (details != null && mLevelTextAreas.TryGetValue(playerID, out textArea))
        {
            // The selected card's own view is refreshed only while the friend card view is open
            // and shows this same player.
            textArea.text = details.level.ToString();

            // Need to also refresh currently selected card
            if (JournalCardsManager.Instance.currentCard == Journal.Cards.Friend &&
                mSelectedCard != null && mSelectedCard.friendData != null &&
                mSelectedCard.friendData.gsfFriend.friendPlayerId == playerID)
            {
                mSelectedCard.UpdateCard();
            }
        }
    }    

    /// <summary>
    /// Refresh the page number widget
    /// </summary>
    protected override void OnPageSwitched()
    {
        // The selection is cleared before the new page arrives because the selected card's widgets
        // will be reused for another friend.
        if (mSelectedCard != null)
        {
            mSelectedCard.ShowAsSelected(false);
            mSelectedCard = null;
        }

        // Get the list of friends
        JournalFriendsServices.Instance.GetFriendList(SetFriendListing);
    }

    public override void OnJournalToggled(bool pToggle)
    {
        // Opening the journal sets the page to -1 so the next OnTabSelected fetches the list from
        // page 0. The friends listener is active only while the journal is open.
        base.OnJournalToggled(pToggle);
        if (pToggle == true)
        {
            this.mCurrentPage = -1;
            JournalFriendsServices.Instance.AddFriendsListener();
        }
        else
        {
            JournalFriendsServices.Instance.RemoveFriendsListener();
        }
    }

    public override void OnTabSelected()
    {
        base.OnTabSelected();
        // Reloads only after the journal was reopened; otherwise the current page is kept, though
        // any selection is still cleared.
        if (mCurrentPage < 0)
        {
            mCurrentPage = 0;
            // Get the list of friends
            JournalFriendsServices.Instance.GetFriendList(SetFriendListing);
        }

        if (mSelectedCard != null)
        {
            mSelectedCard.ShowAsSelected(false);
            mSelectedCard = null;
        }
    }

    protected override bool InitBookmarks()
    {
        // Returns false if the base bookmarks or the friends bookmark widget are missing;
        // otherwise the friends bookmark becomes the current selection.
        if (!base.InitBookmarks())
            return false;

        UISelectiveTweenButton friendBookmark = JournalTab.mBookmarksWidget.FindWidget(Layout.BmFriends) as UISelectiveTweenButton;
        if (friendBookmark == null)
            return false;

        mCurrentSelection = friendBookmark;

        return true;
    }
}

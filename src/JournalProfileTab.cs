/*
 * Drives the journal's profile tab, which shows the player's level, experience bar, names and join
 * date, plus a grid of up to six Zing cards for switching or renaming the active avatar. The
 * constructor finds the profile and contents sections and the card slots, and hides all the cards.
 * Opening the journal or selecting the tab asks service singletons for profile data and the Zing
 * list. Their callbacks, SetProfile and SetAvatarListing, fill the widgets. Card, switch and
 * rename scripts call back into OnSelectCardChange, OnAvatarSwitched and OnAvatarRenamed, which
 * share mSelectedCard, mActiveCard and mRenameAvatarScript to keep the card highlights and the
 * name labels in step.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

/**
 * Profile Tab in the journal
 */

internal class JournalProfileTab : JournalTab
{
    /** Constants */
    private const int MinExperienceBarValue = 17;
    /// <summary>
    /// Profile user and Zing names are shortened to this many characters by
    /// UnicodeText.TitleShortener; card names use the shorter limit below.
    /// </summary>
    private const int cMaxNameLength = 22;
    private const int cMaxCardNameLength = 14;
    private const int MaxExperienceBarValue = 380; //XP Bar rectangle max width

    /// <summary>
    /// Card slot roots found by InitAvatarListing in slot order, at most six; index i here is the
    /// card filled from entry i of the Zing list.
    /// </summary>
    private List<UIWidget> mAvatarListing = new List<UIWidget>();
    /// <summary>
    /// Every card script SetAvatarListing has attached, kept so OnSelectCardChange can clear the
    /// border on each of them.
    /// </summary>
    private List<USJournalZingCard> mZingScripts = new List<USJournalZingCard>();

    /// <summary>
    /// Card widget currently drawn in the green (active) state; OnAvatarSwitched resets it to
    /// Normal before marking the new one.
    /// </summary>
    private UIWidget mActiveCard = null;
    /// <summary>
    /// Card chosen by the user, or the yellow card for JournalManager's newAvatar; OnAvatarSwitched
    /// does nothing while this is null.
    /// </summary>
    private USJournalZingCard mSelectedCard = null;
    private USJournalSwitchAvatar mSwitchAvatarScript = null;
    private USJournalRenameAvatar mRenameAvatarScript = null;
    private USJournalSwitchAvatar mSaveScript = null;
    private string mProfileTooltip = null;
    
    private UIWidget mProfilePageWidget = null;
    private UIWidget mContentsPageWidget = null;

    /// <summary>
    /// Width in pixels last added to the XP bar's right edge, from 0 to MaxExperienceBarValue;
    /// SetExperienceBar takes it back off before applying a new width.
    /// </summary>
    private int mCurrentExperienceBar = 0;
    private UISubPicture mXpBar = null;
    /// <summary>
    /// Static, so every instance of this tab shares the XP icon found by the most recent
    /// InitProfilePage.
    /// </summary>
    protected static UISubPicture mXPIcon = null;
    
    private USJournalSwitchAvatar mSwitchScript = null;
    private USJournalSwitchAvatar mDressScript = null;

    /// <summary>
    /// Names of the child widgets looked up with FindWidget; each must match a widget name in the
    /// journal layout, or the lookup returns null and the dependent step is skipped.
    /// </summary>
    private class Layout
    {
        public const string Section_Profile = "Profile";
        public const string Section_Contents = "Contents";

        public const string ExperienceFrame = "CurrentExpFrame";
        public const string ExperienceBar = "CurrentExperience";
        public const string Avatar = "AvatarPH";
        public const string XPIcon = "XP Icons";

        public const string SwitchAvatar = "SwitchAvatarBtn";
        public const string RenameAvatar = "RenameAvatarBtn";
        public const string SwitchAvatarText = "SwitchZingText";

        public const string CurrentExpNo = "CurrentLevelNo";
        public const string AdoptedDate = "JoinedDate";
        public const string UserName = "PlayersWorldName";
        public const string ZingName = "PlayersZingName";
        public const string ZingsCount = "ZingAmount";
        public const string ZingText = "ZingText";
        public const string ZingItem = "CardSlot";
        public const string ZingCardActive = "ZingCards";
        public const string ZingCardInactive = "ZingCardInactive";
        public const string BlankCard = "EmptyCard";
        public const string CardIcon = "AW Icon";
        public const string ZingImage = "AvatarIcon One";
        public const string ZingShadow = "Avatar Dropshadow";
        public const string BmPets = "MyZingsBtn";
        public const string CardZingName = "ZingName";
    }

    
    /** Enums */
    private enum CardState
    {
        /// <summary>
        /// SetupCard maps Normal to the "ZingCard" child, yellow to "ZingCardSelect" (a pending
        /// newAvatar) and Green to "ZingCardSelected" (the active avatar).
        /// </summary>
        Normal = 0,
        yellow,
        Green
    }
    
    
    /// <summary>
    /// Texture for the members-only lock icon, loaded lazily by SetProfileInfo the first time the
    /// level must be hidden.
    /// </summary>
    public static string iconTextureName = "UI/Skins/NPC_Members_Only.png";
    private UIPicture mMembersOnlyIcon = null;
    
    public override bool visible
    {
        get
        {
            return base.visible;
        }
        // Also shows or hides the contents page, because InitContentsPage finds it under the
        // journal root on its own and the base class does not toggle it.
        set
        {
            base.visible = value;
            if(mContentsPageWidget != null)
                mContentsPageWidget.visible = value;
        }
    }
    
    /// <summary>
    /// Order matters: bookmarks and pagination are set up through the base class before the pages
    /// are looked up, and InitAvatarListing runs last so that HideCards has the slot list to work
    /// on.
    /// </summary>
    public JournalProfileTab(UIWidget pJournalRoot)
        : base(pJournalRoot, "Profile")
    {
        InitBookmarks();
        UITextArea label = mRootWidget.FindWidget("PageNumber") as UITextArea;
        UIButton rightBtn = mRootWidget.FindWidget("BTNPageRight") as UIButton;
        UIButton leftBtn = mRootWidget.FindWidget("BTNPageLeft") as UIButton;
        InitPagination(label, rightBtn, leftBtn);

        InitProfilePage();
        InitContentsPage();
        InitAvatarListing();

        // Starts on page 0 with a single page; SetAvatarListing recomputes totalPages once the
        // Zing list arrives.
        mCurrentPage = 0;
        totalPages = 1;
    }

    /// <summary>
    /// Returns false and leaves mContentsPageWidget null when the journal root or the "Contents"
    /// section is missing; the visible setter then skips it.
    /// </summary>
    private bool InitContentsPage()
    {
        if (mJournalRootWidget == null)
        {
            return false;
        }
        mContentsPageWidget = mJournalRootWidget.FindWidget(Layout.Section_Contents);
        if (mContentsPageWidget == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false before any buttons are wired if the "Profile" section is missing, so the
    /// switch and rename scripts stay null. The XP icon is searched with the recursive flag and
    /// brought to front so it draws over the bar.
    /// </summary>
    private bool InitProfilePage()
    {
        if (mJournalRootWidget == null)
        {
            return false;
        }
        mProfilePageWidget = mJournalRootWidget.FindWidget(Layout.Section_Profile);
        if (mProfilePageWidget == null)
        {
            return false;
        }

        mXPIcon = mProfilePageWidget.FindWidget(Layout.XPIcon, true) as UISubPicture;
        if (mXPIcon != null)
        {
            mXPIcon.BringToFront();
        }

        UIButton switchAvatarBtn = mProfilePageWidget.FindWidget(Layout.SwitchAvatar) as UIButton;
        if (switchAvatarBtn != null)
        {
            // The switch script's callback is OnAvatarSwitched, which repaints the cards after the
            // switch goes through.
            mSwitchAvatarScript = switchAvatarBtn.AddScript<USJournalSwitchAvatar>();
            mSwitchAvatarScript.AssignAvatarSwitchedCallback(OnAvatarSwitched);
        }
        UIButton renameAvatarBtn = mProfilePageWidget.FindWidget(Layout.RenameAvatar) as UIButton;
        if (renameAvatarBtn != null)
        {
            mRenameAvatarScript = renameAvatarBtn.AddScript<USJournalRenameAvatar>();
            mRenameAvatarScript.AssignAvatarRenamedCallback(OnAvatarRenamed);
        }

        return true;
    }
    
    /// <summary>
    /// Looks for slots "CardSlot1" to "CardSlot6". A missing slot is skipped, so the later slots
    /// move down one index in mAvatarListing. Card portraits get no event handling, so clicks reach
    /// the card itself.
    /// </summary>
    private bool InitAvatarListing()
    {
        if (mRootWidget == null)
        {
            return false;
        }

        // all card are hidden first till populated by set avatar listing function
        int avListingCount = 6;
        for (int i = 0; i < avListingCount; i++)
        {
            UIWidget zing = mRootWidget.FindWidget(Layout.ZingItem+(i+1).ToString());
            if (zing == null)
            {
                continue;
            }
            mAvatarListing.Add(zing);
            UIPicture zingImage = zing.FindWidget(Layout.ZingImage) as UIPicture;
            if (zingImage != null)
            {
                zingImage.eventHandling = (uint)UIWidget.EventHandling.None;
            }
        }
        HideCards();

        return true;
    }
    
    /// <summary>
    /// Resets every slot to the blank look: hides the portrait and the active card, clears the card
    /// name and shows the "EmptyCard" placeholder. SetAvatarListing then reveals only the slots it
    /// fills.
    /// </summary>
    private void HideCards()
    {
        //hide zing cards
        if (mAvatarListing.Count < 1)
        {
            return;
        }
        foreach (UIWidget cardRoot in mAvatarListing)
        {
            UIWidget zingCard = cardRoot.FindWidget(Layout.ZingCardActive);
            UIWidget emptyCard = cardRoot.FindWidget(Layout.BlankCard);

            UITextArea nameWidget = null;

            if (zingCard != null)
            {
                nameWidget = zingCard.FindWidget(Layout.ZingName) as UITextArea;
            }

            UIPicture imagePic = cardRoot.FindWidget(Layout.ZingImage) as UIPicture;
            if (imagePic != null)
            {
                imagePic.visible = false;
            }
            
            if (nameWidget != null)
            {
                nameWidget.text = string.Empty;
            }
            
            if (zingCard != null)
            {
                zingCard.visible = false;
            }
            
            if (emptyCard != null)
            {
                emptyCard.visible = true;
            }
        }

    }
    
    /// <summary>
    /// Callback for the lock texture download. It builds a 48x48 picture on the "XP Level" widget,
    /// against its right edge and centred vertically. For a 64-pixel-high widget the y offset is
    /// (64-48)/2 = 8. It returns early if the download gave no object.
    /// </summary>
    private void OnTierLockTextureLoaded(string path, object textureObj, object param)
    {
        if (textureObj == null)
        {
            return;
        }
        Texture2D currTexture = textureObj as Texture2D;
        float IconSize = 48;

        UIWidget expLevel = mJournalRootWidget.FindWidget("XP Level");
        mMembersOnlyIcon = expLevel.AddWidget<UIPicture>("MembersOnlyIcon");
        mMembersOnlyIcon.relativeRect = new Rect(
            expLevel.relativeRect.width-IconSize, 
            (expLevel.relativeRect.height - IconSize)/2, 
            IconSize, 
            IconSize); 
        mMembersOnlyIcon.visible = true;
        // Layer 3 and no event handling on the picture itself; clicks are handled through the
        // USEventListener added on the next lines.
        mMembersOnlyIcon.layer = 3;
        mMembersOnlyIcon.texture = currTexture;
        mMembersOnlyIcon.eventHandling = (uint)UIWidget.EventHandling.None;
        mMembersOnlyIcon.AddScript<USEventListener>().onMouseClick = OnMembersOnlyClick; 

    }
    
    /// <summary>
    /// Opens the level-up billboard banner unless the billboard is already showing, so repeated
    /// clicks do not stack a second Show.
    /// </summary>
    private void OnMembersOnlyClick(UIWidget widget, KeyCode key, Vector2 pos)
    {   
        if (BillboardAdvertizingUIManager.Instance.visible)
        {
            return;
        
        }
        BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
        
    }


    /// <summary>
    /// Fills the profile page labels from the profile data object. The level is shown unless
    /// free-play mode caps it. The names and join date are written only when no newAvatar is
    /// pending, so a pending selection's info written by SetCurrentZingInfo stays in place.
    /// </summary>
    private void SetProfileInfo(JournalProfileDO pInfo)
    {
        if (mProfilePageWidget == null || pInfo == null)
        {
            return;
        }

		mRenameAvatarScript.currentAvatar = pInfo.currentAvatar;

        UITextArea curExpWidget1 = mProfilePageWidget.FindWidget(Layout.CurrentExpNo) as UITextArea;
        UITextArea userNameWidget = mProfilePageWidget.FindWidget(Layout.UserName) as UITextArea;
        UITextArea zingNameWidget = mProfilePageWidget.FindWidget(Layout.ZingName) as UITextArea;
        UITextArea joinDateWidget = mProfilePageWidget.FindWidget(Layout.AdoptedDate) as UITextArea;

        // The level number shows when not in free play, or in free play while the level is below
        // maxFreePlayXPLevel. For example, with a cap of 10, level 9 shows "9", but level 10
        // blanks the label and shows the lock icon.
        if ((GameSettings.isFreePlayMode && (GameConfig.Instance.maxFreePlayXPLevel > pInfo.currentLevel)) ||
               !GameSettings.isFreePlayMode)
        {
            if (curExpWidget1 != null)
                curExpWidget1.text = Convert.ToString(pInfo.currentLevel);
                // The lock icon is hidden here whether or not the level label was found, since
                // only the first statement belongs to the null check above.
                if (mMembersOnlyIcon != null)
                {
                    mMembersOnlyIcon.visible = false;
                }    
        }
        else
        {
            if (curExpWidget1 != null)
                curExpWidget1.text = string.Empty;
                if(mMembersOnlyIcon != null)
                {
                    mMembersOnlyIcon.visible = true;
                }    
                else
                {
                        // On the first locked display the icon does not exist yet, so the texture
                        // is requested and OnTierLockTextureLoaded creates the icon later. After
                        // that the icon is only made visible again.
                        DownloadManager.LoadAsset(iconTextureName, 0,
                                OnTierLockTextureLoaded, typeof(Texture2D), null, false, false, false, JournalManager.Instance.JournalOID);

                }
            
            
        }
        if (JournalManager.Instance.newAvatar == null)
        {
            if (userNameWidget != null)
                userNameWidget.text = UnicodeText.TitleShortener(pInfo.userName, cMaxNameLength);

            if (zingNameWidget != null)
            {
                zingNameWidget.text = UnicodeText.TitleShortener(pInfo.zingName, cMaxNameLength);
                zingNameWidget.wordWrap = false;
            }

            if (joinDateWidget != null)
                joinDateWidget.text = pInfo.joinDate;

            if (mDressScript != null)
                mDressScript.switchToAvatar = pInfo.currentAvatar;
            if (mSwitchScript != null)
                mSwitchScript.switchToAvatar = pInfo.currentAvatar;
        }    
    }

    /// <summary>
    /// Takes the first entry of the returned list as the portrait. It searches the profile page
    /// recursively for the avatar placeholder and brings the picture to front after setting the
    /// texture.
    /// </summary>
    private void GotCurrAvatarAsset(List<AvatarAssets> avatarsAssetList, object param)
    {
		AvatarAssets avatarAssets = avatarsAssetList [0];

        UIPicture avatarImage = mProfilePageWidget.FindWidget(Layout.Avatar, true) as UIPicture;
        if (avatarImage != null)
        {
			avatarAssets.UpdateSelfPortraitIfNeeded();
			avatarImage.texture = avatarAssets.portraitTexture;
            avatarImage.BringToFront();
        }
    }
    /// <summary>
    /// Finds the avatar's index in AvatarManager and asks for the assets in the range from that
    /// index to itself, so the callback receives that one avatar's assets.
    /// </summary>
    private void SetAvatarImage(GSFPlayerAvatar pAvatar)
    {
        if (mProfilePageWidget == null || pAvatar == null)
        {
            return;
        }
		
		int avatarIndex = AvatarManager.Instance.FindGSFPlayerAvatarIndex (pAvatar.oid);
		AvatarManager.Instance.GetAvatarAssetsInRange (GotCurrAvatarAsset, avatarIndex, avatarIndex);
    }
    /// <summary>
    /// Sizes the XP bar to the progress within the current level. On first use it finds the bar and
    /// sets its right edge 17 pixels past its left edge. On every call it takes the previous width
    /// back off through Adjust, then sets the right edge to left + the new width when the new width
    /// is above zero.
    /// </summary>
    private void SetExperienceBar(JournalProfileDO pInfo)
    {
        if (mProfilePageWidget == null)
        {
            return;
        }

        if (mXpBar == null)
        {
            mXpBar = mProfilePageWidget.FindWidget(Layout.ExperienceBar) as UISubPicture;
            if (mXpBar == null)
            {
                return;
            }
            mXpBar.region.SetRight(mXpBar.region.right.mRelative, mXpBar.region.left.mAbsolute + MinExperienceBarValue);
        }

        if (mCurrentExperienceBar > 0)
        {
            mXpBar.region.Adjust(0, 0, -mCurrentExperienceBar, 0);
        }

        // xpDiff is clamped to the level span. For example, currLevelPts 100, nextLevelPts 300 and
        // experiencePts 200 give 100 of 200, which is 50%, and 50 * 380 / 100 = 190 pixels.
        int xpDiff = pInfo.experiencePts - pInfo.currLevelPts;
        int levelDiff = pInfo.nextLevelPts - pInfo.currLevelPts;
        xpDiff = Mathf.Clamp(xpDiff, 0, levelDiff);

        // At or above maxXPLevel the bar is forced full, whatever the point values are.
        int barPercentage = pInfo.currentLevel >= GameConfig.Instance.maxXPLevel ? 100 : (int)((xpDiff / (float)levelDiff) * 100.0f);

        int newVal = barPercentage * MaxExperienceBarValue / 100;

        mCurrentExperienceBar = Mathf.Clamp(newVal, 0, MaxExperienceBarValue);

        if (mCurrentExperienceBar > 0)
        {
            mXpBar.region.SetRight(mXpBar.region.right.mRelative, mXpBar.region.left.mAbsolute + mCurrentExperienceBar);
            mXpBar.region.SetDirty();
            mXpBar.SetDirty();
        }
    }

    /// <summary>
    /// Callback for JournalProfileServices.GetProfileInfo. The argument is cast to
    /// JournalProfileDO, so any other JournalDO subtype fails at the cast. The portrait is skipped
    /// while a newAvatar is pending, so the pending Zing's image stays.
    /// </summary>
    public void SetProfile(JournalDO pInfo)
    {
        SetProfileInfo((JournalProfileDO)pInfo);
        SetExperienceBar((JournalProfileDO)pInfo);
        if (JournalManager.Instance.newAvatar == null)
        {
            SetAvatarImage((pInfo as JournalProfileDO).currentAvatar);
        }
    }
    
    /// <summary>
    /// When the journal opens, the tab resets the switch button state, initializes the profile
    /// service and refreshes the Zing count label. It then goes back to page 0 and requests the
    /// first page of Zings, which arrives in SetAvatarListing.
    /// </summary>
    public override void OnJournalToggled(bool pToggle)
    {
        base.OnJournalToggled(pToggle);
        if (pToggle)
        {
            UIButton switchAvatarBtn = mProfilePageWidget.FindWidget(Layout.SwitchAvatar) as UIButton;
            if (switchAvatarBtn != null)
            {
                switchAvatarBtn.SetState(UIButton.State.Enabled, false);
            }
 
            JournalProfileServices.Instance.Initialize();
            UpdateZingsCountLabel();
            JournalPetsServices.Instance.GetZingCount(null);
            mCurrentPage = 0;
            OnPageSwitched();
        }
    }

    /// <summary>
    /// The count label may be a text area or a bitmap font. Only the bitmap font path also updates
    /// the "Zing"/"Zings" caption, using the singular form when the count is exactly 1.
    /// </summary>
    private void UpdateZingsCountLabel()
    {
        //get number of avatars
        UIWidget zingCountLabel = mRootWidget.FindWidget(Layout.ZingsCount);
        

        if (zingCountLabel is UITextArea)
        {
            (zingCountLabel as UITextArea).text = AvatarManager.Instance.NumPlayerAvatars.ToString();
        }
        else if (zingCountLabel is UIBitmapFont)
        {
            (zingCountLabel as UIBitmapFont).SetChars(AvatarManager.Instance.NumPlayerAvatars.ToString());
            UIBitmapFont zingText = mRootWidget.FindWidget(Layout.ZingText) as UIBitmapFont;
            if (zingText != null)
            {
                zingText.SetChars("Zing" + ((AvatarManager.Instance.NumPlayerAvatars == 1) ? string.Empty : "s"));
            }
        }        
    }

    /// <summary>
    /// Callback for GetZingList. It hides all cards, computes the page count from AvatarManager's
    /// avatar count, then fills up to six cards from entries 0..5 of pInfo.avatarList. Each card is
    /// coloured as active (green), pending newAvatar (yellow) or normal. Last, it syncs the current
    /// page and refreshes the page widgets.
    /// </summary>
    public void SetAvatarListing(JournalPetsDO pInfo, int pPage)
    {
        if (mAvatarListing == null || pInfo == null ||
                pInfo.avatarList == null)
        {
            return;
        }
        
        //hide all cards first
        HideCards();
        
        int avListingCount = 6;
        int numPlayerAvatars = AvatarManager.Instance.GSFPlayerAvatars.Count;

        #region Calculate total card pages
        // Rounds up to whole pages of six. For example, 12 avatars give 2 pages, 13 give 13/6 + 1
        // = 3, and 0 give 0.
        if ((numPlayerAvatars % avListingCount) == 0)
        {
            totalPages = numPlayerAvatars / avListingCount;
        }
        else
        {
            totalPages = (numPlayerAvatars / avListingCount) + 1;
        }
        #endregion


        #region Populate Card Info
        for (int i = 0; i < avListingCount; i++)
        {
            int assetIndex = i;
            // Stops at the first index beyond the avatar count, the supplied list or the found
            // slots, leaving the remaining slots blank from HideCards.
            if ((assetIndex) > numPlayerAvatars ||
                    assetIndex >= pInfo.avatarList.Count ||
                    i >= mAvatarListing.Count)
            {
                break;
            }
            AvatarAssets avatarAssets = pInfo.avatarList[assetIndex];

            if (avatarAssets == null)
            {
                // A null entry ends the whole method, so the page index sync and
                // RefreshPageWidgets below are skipped too.
                return;
            }
			avatarAssets.UpdateSelfPortraitIfNeeded();
			GSFPlayerAvatar avatar = avatarAssets.gsfPlayerAvatar;

            UIWidget cardRoot = mAvatarListing[i];
            if (cardRoot == null)
            {
                continue;
            }
            UIWidget cardWidget = cardRoot.FindWidget(Layout.ZingCardActive);

            if (cardWidget == null)
            {
                    Debugger.LogError("Cannot find ZingCards in layout.");
                    continue;
            }

            // Compares avatar oids as long values; the active avatar's card is recorded in
            // mActiveCard for OnAvatarSwitched.
            if (avatar.oid.ToLong() == ClientManager.Instance.player.activePlayerAvatar.oid.ToLong())
            {
                mActiveCard = cardWidget;
                SetupCard(cardWidget, CardState.Green);
            }
            else if (JournalManager.Instance.newAvatar != null && JournalManager.Instance.newAvatar.oid != null && avatar.oid.ToLong() == JournalManager.Instance.newAvatar.oid.ToLong())
            {
                // The pending newAvatar's card becomes the selection, and the switch button and
                // the info panel are pointed at that avatar.
                mSelectedCard = cardWidget.GetScript<USJournalZingCard>();
                SetupCard(cardWidget, CardState.yellow);
                if (mSwitchAvatarScript != null)
                {
                    mSwitchAvatarScript.switchToAvatar = avatar;
                    JournalPetsDO pets = JournalPetsDO.Convert(avatar);
                    SetCurrentZingInfo(pets);
                }

            }
            else
            {
                SetupCard(cardWidget, CardState.Normal);
            }

            UIPicture zingImage = cardWidget.FindWidget(Layout.ZingImage) as UIPicture;
            if (zingImage != null)
            {
                zingImage.visible = true;
				zingImage.texture = avatarAssets.portraitTexture;
                // AddScript gives back the card's script once it has one, and mZingScripts holds
                // each script once.
                // Selection changes therefore clear borders on every script collected so far.
                USJournalZingCard script = cardWidget.AddScript<USJournalZingCard>();
                script.zingDO = avatar;
                script.petsTab = this;
                script.AssignOnSelectionChangeCallback(OnSelectCardChange);
                if (!mZingScripts.Contains(script))
                {
                    mZingScripts.Add(script);
                }

                // Portrait input is turned off so clicks land on the card widget, where the
                // USJournalZingCard script is.
                zingImage.eventHandling = (uint)UIWidget.EventHandling.None;                
                
            }
            
			UIWidget zingName = cardWidget.FindWidget(Layout.CardZingName);
            if (zingName is UITextArea)
            {
                (zingName as UITextArea).text = UnicodeText.TitleShortener(avatar.name, cMaxCardNameLength);
                (zingName as UITextArea).wordWrap = false;
            }
            else if (zingName is UIBitmapFont)
            {
                (zingName as UIBitmapFont).SetChars(UnicodeText.TitleShortener(avatar.name, cMaxCardNameLength));
            }
            cardWidget.visible = true;

            UIWidget emptyCard = cardRoot.FindWidget(Layout.BlankCard);
            if (emptyCard != null)
            {
				emptyCard.visible = false;
            }
        }
        #endregion

        // A negative page leaves mCurrentPage alone; a different non-negative page updates it and
        // the scroll script before the widgets refresh.
        if (pPage >= 0)
        {
            if (pPage != mCurrentPage)
            {
                mCurrentPage = pPage;
                if (mPageScrollScript != null)
                {
                    mPageScrollScript.currentPage = mCurrentPage;
                }
            }
        }

        RefreshPageWidgets(mCurrentPage);
    }

    /** Over Rides */
    protected override void OnPageSwitched()
    {
        // Every page change or refresh goes through the service, which calls SetAvatarListing with
        // the Zing list and the page.
        JournalPetsServices.Instance.GetZingList(SetAvatarListing, mCurrentPage);
    }
    
    /// <summary>
    /// Keeps at most one selected border: it clears the border on every collected card script,
    /// marks the new card and points the switch button at its avatar.
    /// </summary>
    private void OnSelectCardChange(USJournalZingCard selectedCard, object param)
    {
        //unselect all cards first
        foreach (USJournalZingCard zingCard in mZingScripts)
        {
            zingCard.ShowSelectedBorder(false);
        }
        
        mSelectedCard = selectedCard;
        
        selectedCard.ShowSelectedBorder(true);
        
        if (mSwitchAvatarScript != null)
        {
            mSwitchAvatarScript.switchToAvatar = selectedCard.zingDO;
        }
    }

    /// <summary>
    /// Hides all three state overlays found on the card, then shows only the one matching the
    /// state. An overlay that is missing is skipped, so the card can end up with none showing.
    /// </summary>
    private void SetupCard(UIWidget cardRoot, CardState cs)
    {
        if (cardRoot == null)
        {
            Debugger.LogError("CardRoot cannot be null.");
            return;
        }

        UIWidget normalState = cardRoot.FindWidget("ZingCard");
        if (normalState != null)
        {
            normalState.visible = false;
        }

        UIWidget active = cardRoot.FindWidget("ZingCardSelected");
        if (active != null)
        {
            active.visible = false;
        }
        
        UIWidget select = cardRoot.FindWidget("ZingCardSelect");
        if (select != null)
        {
            select.visible = false;
        }

        switch(cs)
        {
            case CardState.Normal :
                if (normalState != null)
                {
                    normalState.visible = true;
                }
            break;

            case CardState.Green:
                if (active != null)
                {
                    active.visible = true;
                }
            break;
            
            case CardState.yellow:
                if (select != null)
                {
                    select.visible = true;
                }
            break;
                
            default :
                if(normalState != null)
                {
                    normalState.visible = true;
                }
            break;
        }
    }
    
    
    /// <summary>
    /// Runs after the switch script completes a switch. It turns the old active card back to
    /// Normal, makes the selected card green and records it as the new active card. It then resets
    /// the button and label and points the rename script at the avatar just switched to.
    /// </summary>
    private void OnAvatarSwitched()
    {
        if (mSelectedCard == null)
        {
            return;
        }

        if (mActiveCard != null)
        {
            SetupCard(mActiveCard, CardState.Normal);
        }

        // The script sits on the card widget itself, so its owner is the card widget
        // that SetupCard expects.
        SetupCard(mSelectedCard.owner, CardState.Green);
        mActiveCard = mSelectedCard.owner;
        UIButton switchAvatarBtn = mProfilePageWidget.FindWidget(Layout.SwitchAvatar) as UIButton;
        if (switchAvatarBtn != null)
        {
            switchAvatarBtn.SetState(UIButton.State.Enabled, false);
        }
        
        UITextArea switchZingText = mProfilePageWidget.FindWidget(Layout.SwitchAvatarText) as UITextArea;
        if (switchZingText != null)
        {
            switchZingText.text = "Active";
        }
		mRenameAvatarScript.currentAvatar = mSwitchAvatarScript.switchToAvatar;
    }

    /// <summary>
    /// Writes the new name into the avatar object, updates the info label and notifies the matching
    /// card by event. The card number and page come from the avatar's index in groups of six. For
    /// example, index 7 gives card 7 % 6 + 1 = 2 on page 7 / 6 = 1, so "NameCard2" fires only while
    /// page 1 is showing.
    /// </summary>
    private void OnAvatarRenamed(string newName)
    {
        mRenameAvatarScript.currentAvatar.name = newName;
        UITextArea zingNameText = mRootWidget.FindWidget(Layout.ZingName) as UITextArea;
        if (zingNameText != null)
        {
            zingNameText.text = UnicodeText.TitleShortener(newName, cMaxNameLength);
            zingNameText.wordWrap = false;
        }
        int avatarIndex = AvatarManager.Instance.FindGSFPlayerAvatarIndex (mRenameAvatarScript.currentAvatar.oid);
        int avCardNo = (avatarIndex) % 6 + 1;
        int avPageNo = (avatarIndex) / 6;
        
        if (avPageNo == mCurrentPage)
        {
            EventReceiver.TriggerEvent("NameCard" + avCardNo.ToString(), newName);
        }
    }

    /// <summary>
    /// Highlights the My Zings bookmark and resets the switch button and label. It then requests
    /// the profile info (handled by SetProfile) and the current page of Zings. totalPages is set to
    /// 1 here but is replaced when SetAvatarListing computes it from the avatar count.
    /// </summary>
    public override void OnTabSelected()
    {
        base.OnTabSelected();
        UISelectiveTweenButton myZingsBtn = mJournalRootWidget.FindWidget("MyZingsBtn") as UISelectiveTweenButton;
        if (myZingsBtn != null)
        {
            myZingsBtn.SetAsSelected();
        }

        UIButton uiSwitchAvatarBtn = mProfilePageWidget.FindWidget(Layout.SwitchAvatar) as UIButton;
        if (uiSwitchAvatarBtn != null)
        {
            uiSwitchAvatarBtn.SetState(UIButton.State.Enabled, false);
        }
        
        UITextArea switchZingText = mProfilePageWidget.FindWidget(Layout.SwitchAvatarText) as UITextArea;
        if (switchZingText != null)
        {
            switchZingText.text = "Active";
        }
        

        JournalProfileServices.Instance.GetProfileInfo(SetProfile);
        totalPages = 1; /* Only one page as per new GUI design */
        UpdateZingsCountLabel();
        OnPageSwitched();
    }
    
    /// <summary>
    /// Re-requests the current page from the service without changing mCurrentPage.
    /// </summary>
    public void RefreshPage()
    {
        OnPageSwitched();
    }


    /// <summary>
    /// Shows a chosen Zing's name, join date and portrait on the info panel and makes it the rename
    /// target. The switch button is enabled and labelled "Make Active" only when this avatar is not
    /// the player's active one; otherwise it reads "Active".
    /// </summary>
    public void SetCurrentZingInfo(JournalPetsDO pInfo)
    {
        if (mRootWidget == null || pInfo == null)
        {
            return;
        }
        
		mRenameAvatarScript.currentAvatar = pInfo.avatar;

        UITextArea zingNameWidget = mRootWidget.FindWidget(Layout.ZingName) as UITextArea;
        UITextArea joinDateWidget = mRootWidget.FindWidget(Layout.AdoptedDate) as UITextArea;

        if (zingNameWidget != null)
        {
            zingNameWidget.text = UnicodeText.TitleShortener(pInfo.avatarName, cMaxNameLength);
            zingNameWidget.wordWrap = false;
        }

        if (joinDateWidget != null)
            joinDateWidget.text = pInfo.adoptedDate;

		SetCurrentZingImage (pInfo.avatar);

        if (mSaveScript != null)
        {
            mSaveScript.switchToAvatar = pInfo.avatar;
        }

        UIButton switchAvatar = mRootWidget.FindWidget(Layout.SwitchAvatar) as UIButton;
        if (switchAvatar != null)
        {
            bool isActiveAvatar = ClientManager.Instance.player.activePlayerAvatar.oid == pInfo.avatar.oid;
            switchAvatar.SetState((uint)UIButton.State.Enabled, !isActiveAvatar);
            UITextArea switchText = mRootWidget.FindWidget(Layout.SwitchAvatarText) as UITextArea;
            if (switchText != null)
            {
                if (isActiveAvatar)
                {
                    switchText.text = "Active";
                }
                else
                {
                    switchText.text = "Make Active";
                }
            }
        }

    }

	/// <summary>
	/// Requests the single-entry asset range for this avatar's index; GotCurrAvatarAsset2 receives
	/// it and sets the portrait.
	/// </summary>
	private void SetCurrentZingImage(GSFPlayerAvatar pZing)
    {
		if (pZing == null) {
			return;
		}

		int avatarIndex = AvatarManager.Instance.FindGSFPlayerAvatarIndex (pZing.oid);
		AvatarManager.Instance.GetAvatarAssetsInRange (GotCurrAvatarAsset2, avatarIndex, avatarIndex);
    }

	/// <summary>
	/// Unlike GotCurrAvatarAsset, this checks for a null list, searches from mRootWidget without
	/// the recursive flag and does not bring the picture to front. It takes the first list entry as
	/// the portrait.
	/// </summary>
	private void GotCurrAvatarAsset2(List<AvatarAssets> avatarsAssetList, object param)
	{
		if(avatarsAssetList == null)
		{
			Debugger.LogError("JournalPetsTab: GotCurrAvatarAsset: avatar asset list is null");
			return;
		}
		AvatarAssets avatarAssets = avatarsAssetList [0];

        UIPicture zingImage = mRootWidget.FindWidget(Layout.Avatar) as UIPicture;
        if (zingImage != null)
        {
			zingImage.texture = avatarAssets.portraitTexture;
        }
	}

    /// <summary>
    /// Returns false, leaving mCurrentSelection unchanged, if the base bookmarks or the
    /// "MyZingsBtn" bookmark are missing. Otherwise it marks that bookmark as the current
    /// selection.
    /// </summary>
    protected override bool InitBookmarks()
    {
        if (!base.InitBookmarks())
        {
            return false;
        }

        UISelectiveTweenButton myZingsBtn = mBookmarksWidget.FindWidget(Layout.BmPets) as UISelectiveTweenButton;
        if (myZingsBtn == null)
        {
            return false;
        }
        mCurrentSelection = myZingsBtn;

        return true;
    }

    /// <summary>
    /// Whatever visibility is asked for, pagination is always turned off, and the XP icon is shown
    /// again after the base call.
    /// </summary>
    protected override void TogglePagination(bool pVisible)
    {
        // Always Off for Profile Page
        base.TogglePagination(false);
        if (mXPIcon != null)
            mXPIcon.visible = true;
    }
    
    
    /**  Get Registration */
    private void EnableRegistration(bool pEnable, int pHours, int pMinutes)
    {
    }
}

/*
 * Singleton that opens, builds, switches and tears down the journal UI. Toggle(true) starts the
 * build through Setup. Setup either asks for the layout asset asynchronously or rebuilds straight
 * from an already-loaded widget tree, and both routes end in OnLayoutLoaded, which finds the root
 * widget, creates the tab objects, starts session time tracking and shows the recorded tab. A tab
 * chosen before the layout finishes loading is only recorded, then shown once OnLayoutLoaded runs.
 * Close hides everything, restores gameplay and resets state through CleanUp, so the next open
 * reloads the layout.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed class JournalManager
{
    public static readonly JournalManager Instance = new JournalManager();
    /// <summary>
    /// Owner ID under which the journal layout is downloaded; hiding the journal unloads resources
    /// registered to this ID.
    /// </summary>
    public GSFOID JournalOID = new GSFOID(5);
    /// <summary>
    /// Null until the first OnLayoutLoaded, and again after CleanUp.
    /// </summary>
    public JournalCurrentSessionTimeManager CurrentSessionTimeManager
    {
        get
        {
            return mAvatarsSessionTimeManger;
        }
    }
    /// <summary>
    /// Opening the journal clears this flag. If it is true when Close runs, Close refreshes the
    /// player's consumable items and clears it.
    /// </summary>
    public bool avatarSwitched
    {
        get
        {
            return mAvatarSwitched;
        }
        set
        {
            mAvatarSwitched = value;
        }
    }
    /// <summary>
    /// Copied from Toggle's allowVisits argument each time the journal opens; it is true until
    /// then.
    /// </summary>
    public bool allowVisits
    {
        get
        {
            return mAllowVisits;
        }
    }
    public GSFOID achievementCategory
    {
        get
        {
            return mAchievementCategory;
        }        
        set
        {
            mAchievementCategory = value;
        }
    }
    public GSFOID collectionId
    {
        get
        {
            return mCollectionId;
        }
        set
        {
            mCollectionId = value; 
        }
    }
    public NameAvatar nameAvatarDlg
    {
        get
        {
            return mNameAvatarDlg;
        }
        set
        {
            mNameAvatarDlg = value;
        }
    }
    public AvatarGifts avatarGiftsDlg
    {
        get
        {
            return mAvatarGiftsDlg;
        }
        set
        {
            mAvatarGiftsDlg = value;
        }
    }
    public Journal.Tabs currentTab
    {
        get
        {
            return mCurrentTab;
        }
        set
        {
            // Changes are refused while registration is in progress or either dialog is open, and
            // RegistrationInProgress shows a warning as it refuses. ShowTab runs before the field
            // is stored; it returns early while no tabs exist.
            if (!RegistrationInProgress() && null == mNameAvatarDlg && null == mAvatarGiftsDlg)
            {
                ShowTab(value);
                mCurrentTab = value;
            }
        }
    }
    public GSFPlayerAvatar newAvatar
    {
        get
        {
            return mNewAvatar;
        }
        set
        {
            mNewAvatar = value;
        }
    }

    /// <summary>
    /// Filled by CreateTabs with Friends, Profile, Registration, Achievements, AccountLinking and
    /// Collections only, and emptied by CleanUp.
    /// </summary>
    private Dictionary<Journal.Tabs, JournalTab> mTabPages = new Dictionary<Journal.Tabs, JournalTab>();
    private Journal.Tabs mCurrentTab;
    private GSFPlayerAvatar mNewAvatar;
    /// <summary>
    /// True until Setup has asked for the layout asset, which prevents a second download request;
    /// CleanUp sets it back to true.
    /// </summary>
    private bool mLoadLayout = true;
    /// <summary>
    /// Set as soon as the asset is requested, not when it arrives, so a Toggle made during the
    /// download goes to SetTabs, which finds no tabs yet.
    /// </summary>
    private bool mInitialized;
    private UIWidget mJournalRootWidget;
    private JournalCurrentSessionTimeManager mAvatarsSessionTimeManger;
    private bool mAvatarSwitched;
    private bool mAllowVisits = true;
    private GSFOID mAchievementCategory;
    private GSFOID mCollectionId;
    private NameAvatar mNameAvatarDlg;
    private AvatarGifts mAvatarGiftsDlg;
    
    public JournalManager()
    {
    }
    
    public void CleanUp()
    {
        // The parameterless form also forgets the current tab, while Close's CleanUp(false) keeps
        // it.
        CleanUp(true);
        mCurrentTab = Journal.Tabs.None;
    }
    
    /// <summary>
    /// Resets the load flags so the next Toggle(true) reloads the layout, and destroys the
    /// registration object, the root widget and the session time manager, together with its tracked
    /// times.
    /// </summary>
    public void CleanUp(bool clearFriendCache)
    {
        mInitialized = false;
        mLoadLayout = true;
        mNewAvatar = null;

        mTabPages.Clear();

        if (null != JournalRegistrationTab.mRegistrationObj)
        {
            UnityEngine.Object.Destroy(JournalRegistrationTab.mRegistrationObj);
            JournalRegistrationTab.mRegistrationObj = null;
        }
        
        if (null != mJournalRootWidget)
        {
            mJournalRootWidget.DestroySelf();
        }

        if (null != mAvatarsSessionTimeManger)
        {
            mAvatarsSessionTimeManger.CleanUp();
            mAvatarsSessionTimeManger = null;
        }
    }

    /// <summary>
    /// Shows or Hides the Journal.
    /// </summary>
    /// <param name="visible">
    /// A <see cref="System.Boolean"/> to check if Journal should be hidden or visible.
    /// </param>
    public void Toggle(bool visible, Journal.Tabs tabToOpen)
    {
        Toggle(visible, tabToOpen, true);
    }

    /// <summary>
    /// Overload to handle toggling visit questions.
    /// </summary>
    /// <param name="pVisible">
    /// A <see cref="System.Boolean"/> to set if journal is visible or not
    /// </param>
    /// <param name="allowVisits">
    /// A <see cref="System.Boolean"/> to lock visit functionality for certain pages
    /// </param>
    public void Toggle(bool pVisible, Journal.Tabs tabToOpen, bool allowVisits)
    {
        // Opening resets the avatar-switch flag, records whether visits are allowed and loads the
        // cards layout; closing unloads the resources owned by JournalOID.
        if (pVisible)
        {
            mAvatarSwitched = false;
            mAllowVisits = allowVisits;
            JournalCardsManager.Instance.LoadLayout(true);
        }
        else
            DownloadManager.Instance.UnloadResourceByID(JournalOID, true, false); 
        // This assigns through the currentTab setter, so the registration and dialog gate applies.
        currentTab = pVisible ? tabToOpen : Journal.Tabs.None;

        // The first call builds the journal; later calls only tell the existing tabs whether they
        // are now visible.
        if (!mInitialized)
        {
            Setup(false);
        }
        else
        {
            SetTabs(pVisible);
        }
        
        // Gameplay input, the camera and name labels are frozen while the journal is shown.
        ToggleControllers(!pVisible);
        HUDManager.Instance.ToggleJournalHUD(pVisible);

        // Each time the journal opens, unused resources and assets are released and a garbage
        // collection is forced.
        if (pVisible)
        {
            DownloadManager.Instance.UnloadUnusedResources();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
    
    /// <remarks>
    /// Loads the Journal layout, or builds the Journal from the layout that is already loaded.
    /// This in turn causes all UI tabs to be instantiated and set to its defaults.
    /// </remarks>
    public void Setup(bool pLayoutLoaded)
    {
        // With no layout loaded and none requested yet, the layout is fetched asynchronously with
        // OnLayoutLoaded as the callback; the flags are set right away so a repeated call does not
        // download it again.
        if (!pLayoutLoaded && mLoadLayout)
        {
            DownloadManager.LoadAsset("UI/Layouts/Journal_Layout.txt", 0, OnLayoutLoaded, typeof(TreeNode), null, false, false, false, Instance.JournalOID, null);
            mLoadLayout = false;
            mInitialized = true;
        }
        else
        {
            // For Setup(true), or any call after the request, OnLayoutLoaded runs at once with a
            // null tree, so it only looks up the widget that is already there.
            OnLayoutLoaded("root uiwidget Journal_Layout", null, null);
        }
    }
    
    private void CreateTabs(UIWidget pJournalRoot)
    {
        mTabPages[Journal.Tabs.Friends] = new JournalFriendsTab(pJournalRoot);
        mTabPages[Journal.Tabs.Profile] = new JournalProfileTab(pJournalRoot);
        mTabPages[Journal.Tabs.Registration] = new JournalRegistrationTab(pJournalRoot);
        mTabPages[Journal.Tabs.Achievements] = new JournalAchievementsTab(pJournalRoot);
        mTabPages[Journal.Tabs.AccountLinking] = new JournalAccountLinkingTab(pJournalRoot);
        mTabPages[Journal.Tabs.Collections] = new JournalCollectionsTab(pJournalRoot);
    }

    /// <remarks>
    /// Notifies all tabs within the journal that they have been created.
    /// </remarks>
    private void OnCreateTabs()
    {
        foreach (KeyValuePair<Journal.Tabs, JournalTab> page in mTabPages)
        {
            if (null != page.Value)
            {
                page.Value.OnTabCreated();
                page.Value.OnJournalToggled(true);
            }
        }
    }
    
    /// <remarks>
    /// Creates the Journal and its Tabs.
    /// </remarks>
    /// <param name="pPath">
    /// A <see cref="System.String"/> Layout file path of the Journal
    /// </param>
    /// <param name="pTreeNode">
    /// A <see cref="System.Object"/> Layout Data of the Journal
    /// </param>
    /// <param name="pParam">
    /// A <see cref="System.Object"/>
    /// </param>
    private void OnLayoutLoaded(string pPath, System.Object pTreeNode, System.Object pParam)
    {
        // The widget tree is built only when the asset data is given; the direct rebuild path
        // skips this step.
        if (null != pTreeNode)
        {
            UIManager.Instance.SerializeFrom(pTreeNode as TreeNode);
        }
                    
        // The root stays hidden until ShowTab is asked for a real tab.
        mJournalRootWidget = UIManager.Instance.root.FindWidget("root uiwidget Journal_Layout");
                    
        if (mJournalRootWidget != null)
        {
            mJournalRootWidget.visible = false;
        }
        else
        {
            Debugger.LogError("Journal Layout not found.");
        }

        // Tabs are created even when the root is missing, in which case they get null.
        CreateTabs(mJournalRootWidget);
                    
        mInitialized = true;

        // Each tab gets OnTabCreated, then OnJournalToggled(true).
        OnCreateTabs();

        // Only one time manager exists between cleanups, so tracked times survive reopening the
        // journal until CleanUp runs.
        if (null == mAvatarsSessionTimeManger)
        {
            mAvatarsSessionTimeManger = new JournalCurrentSessionTimeManager();
        }

        // Shows the tab that currentTab recorded before the layout arrived.
        ShowTab(currentTab);
    }
    
    public void Close()
    {
        Close(true);
    }
    
    public void Close(bool force)
    {
        // A forced close cancels registration and closes both dialogs. Clearing the dialog fields
        // lets the currentTab setter pass inside the Toggle call below.
        if (force)
        {
            if (Journal.Tabs.Registration == mCurrentTab)
            {
                ((JournalRegistrationTab)mTabPages[mCurrentTab]).Cancel();
            }

            if (null != mNameAvatarDlg)
            {
                mNameAvatarDlg.CloseDialogue();
                mNameAvatarDlg = null;
            }

            if (null != mAvatarGiftsDlg)
            {
                mAvatarGiftsDlg.CloseDialogue();
                mAvatarGiftsDlg = null;
            }
        }
        else if (RegistrationInProgress() || null != mNameAvatarDlg || null != mAvatarGiftsDlg)
        {
            return;
        }

        // Order matters here: Toggle(false) calls SetTabs(false) so the tabs hear that the journal
        // closed before CleanUp discards them.
        JournalCardsManager.Instance.Close(true);
        ShowTab(Journal.Tabs.None);
        Toggle(false, Journal.Tabs.None);
        CleanUp(false);
        
        JournalFriendsServices.Instance.ClearTextures();
        AvatarManager.Instance.ClearUnusedAvatars();
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // ShowTab hides chat whenever a tab is shown, so chat is restored here.
        ChatManager.Instance.ShowChat(true);
        
        NotificationService<Mobquest>.Notify("UpdateMobQuestLeader", null);
        NotificationService<bool>.Notify("MobQuestCancelItemDelivery", true);
        NotificationService<bool>.Notify("RespawnMobIfNeeded", true);
        
        if (mAvatarSwitched)
        {
            // Refreshes consumables for the player when the avatar changed while the journal was
            // open.
            ConsumableItemsManager.Instance.UpdatePlayer(ClientManager.Instance.player.oid, true, false);
            mAvatarSwitched = false;
        }
    }
    
    /// <remarks>
    /// Toggles between all tabs within the journal.
    /// </remarks>
    /// <param name="pTab">
    /// A <see cref="Journal.Tabs"/> Current Active Tab
    /// </param>
    private void ShowTab(Journal.Tabs pTab)
    {
        // Does nothing before CreateTabs has run.
        if (null == mTabPages || 0 >= mTabPages.Count)
        {
            return;
        }

        // The root is hidden only for None; for any other tab, all pages are hidden first and then
        // the requested one is selected.
        if (null != mJournalRootWidget && Journal.Tabs.None == pTab)
        {
            mJournalRootWidget.visible = false;
        }

        foreach (KeyValuePair<Journal.Tabs, JournalTab> page in mTabPages)
        {
            if (null != page.Value)
            {
                page.Value.visible = false;
            }
        }

        // if tab type is None
        if (Journal.Tabs.None == pTab)
        {
            return;
        }

        if (mTabPages.ContainsKey(pTab))
        {
            if (null != mJournalRootWidget)
            {
                mJournalRootWidget.visible = true;
            }
            mTabPages[pTab].OnTabSelected();
        }
        else
        {
            // if tab page hasn't been created yet
            ToggleControllers(true);
        }
        
        ChatManager.Instance.ShowChat(false);
    }
    
    private void ToggleControllers(bool pEnable)
    {
        // When pEnable is false, the player is paused, the camera is frozen and names are hidden.
        // Entity names are toggled only when the playerNames setting is on, while NPC names are
        // always toggled.
        PlayerController.isPaused = !pEnable;
        
        if (null != CameraController.Instance)
        {
            CameraController.Instance.freeze = !pEnable;
        }

        if (ResolutionManager.Instance.playerNames == true)
        {
            EntityName.ShowAll = pEnable;
        }

        NPCName.ShowAll = pEnable;        
    }
    
    private void SetTabs(bool pVisible)
    {
        foreach (KeyValuePair<Journal.Tabs, JournalTab> page in mTabPages)
        {
            if (null != page.Value)
            {
                page.Value.OnJournalToggled(pVisible);
            }
        }
    }
    
    private bool RegistrationInProgress()
    {
        // Shows a warning dialog each time it returns true, so every refused tab change or soft
        // close shows the message.
        if (mCurrentTab == Journal.Tabs.Registration && mTabPages.ContainsKey(mCurrentTab) &&
            ((JournalRegistrationTab)mTabPages[mCurrentTab]).RegistrationInProgress)
        {
            MessageDialogManager.Instance.Create
                (MessageDialogManager.MessageType.Warning, null, Localization.Instance.Get("LOC_RenameZingError"));
            return true;
        }
        return false;
    }
    
    public bool eventsEnabled
    {
        get
        {
            return mJournalRootWidget.eventHandling != (uint)UIWidget.EventHandling.None;
        }
        set
        {
            if (null != mJournalRootWidget)
            {
                if (!value)
                {
                    // With None the journal ignores input, while Children lets its child widgets
                    // receive events; the setter does nothing when no root widget exists.
                    mJournalRootWidget.eventHandling = (uint)UIWidget.EventHandling.None;
                }
                else
                {
                    mJournalRootWidget.eventHandling = (uint)UIWidget.EventHandling.Children;
                }
            }
        }
    }
    
    public JournalTab GetTab(Journal.Tabs tab)
    {
        // Returns null for any tab that CreateTabs did not create, or when the tabs have been
        // cleared.
        if (!mTabPages.ContainsKey(tab))
        {
            return null;
        }
        return mTabPages[tab];
    }
}

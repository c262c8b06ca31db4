/*
 * Singleton that loads the journal cards layout once, builds the friend and NPC cards under its
 * root widget, and shows at most one card at a time. LoadLayout starts an asynchronous asset load;
 * OnLayoutLoaded finds the root, creates the cards, marks the manager initialized and closes them.
 * Setting currentCard hides every card and then shows the chosen one, turning JournalManager
 * events off while a card is up and back on when the card is set to None. CleanUp destroys the
 * root widget and forgets the cards, so LoadLayout must run again before any card can show.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class JournalCardsManager
{
    public static readonly JournalCardsManager Instance = new JournalCardsManager();

    private Journal.Cards mCurrentCard;

    /// <summary>
    /// Together with mLoading, this stops LoadLayout from starting a second load while one is
    /// pending or already finished.
    /// </summary>
    private bool mInitialized = false;
    private bool mLoading = false;

    private UIWidget mJournalCardsRootWidget;

    public int layer = 1;

    /// <summary>
    /// Keyed by card kind; it is empty until OnLayoutLoaded runs and again after CleanUp, and
    /// ShowCard does nothing while it is empty.
    /// </summary>
    private Dictionary<Journal.Cards, JournalCard> mCardsLayouts = new Dictionary<Journal.Cards, JournalCard>();



    /// <summary>
    /// The setter calls ShowCard before storing the value, and it stores the value even when
    /// ShowCard returns early.
    /// </summary>
    public Journal.Cards currentCard
    {
        get
        {
            return mCurrentCard;
        }
        set
        {
            ShowCard(value);
            mCurrentCard = value;
        }
    }

    /// <summary>
    /// The parameter is not read.
    /// </summary>
    public void LoadLayout(bool pLayoutLoaded)
    {
        if (mInitialized ||
            mLoading)
            return;

        DownloadManager.LoadAsset(
            "UI/Layouts/Journal_Cards_Layout.txt",
            0, OnLayoutLoaded,
            typeof(TreeNode), null, false, false, false,
            JournalManager.Instance.JournalOID);

        // Marks the load as pending until OnLayoutLoaded clears it.
        mLoading = true;
    }


    private void CreateCards(UIWidget pJournalCardsRoot)
    {
        mCardsLayouts[Journal.Cards.Friend] = new JournalFriendCard(pJournalCardsRoot);

        mCardsLayouts[Journal.Cards.Npc] = new JournalNPCCard(pJournalCardsRoot);
    }

    private void OnLayoutLoaded(string pPath, object pTreeNode, object pParam)
    {
        if (pTreeNode != null)
        {
            UIManager.Instance.SerializeFrom(pTreeNode as TreeNode);
        }

        // Looked up whether or not a tree node arrived. If the widget is missing, an error is
        // logged and the cards are still created with a null root.
        mJournalCardsRootWidget = UIManager.Instance.root.FindWidget("root uiwidget Journal_Cards_Layout");

        if (mJournalCardsRootWidget != null)
        {
            mJournalCardsRootWidget.visible = false;
        }
        else
        {
            Debugger.LogError("Journal Cards Layout not found.");
        }

        CreateCards(mJournalCardsRootWidget);

        mInitialized = true;
        mLoading = false;
        // Closing without destroy leaves the new cards hidden and sets currentCard to None.
        Close(false);
    }

    public void Close(bool destroy)
    {
        currentCard = Journal.Cards.None;

        if (destroy)
        {
            CleanUp();
        }
    }

    /// <summary>
    /// Resets both flags so that a later LoadLayout loads the layout again.
    /// </summary>
    public void CleanUp()
    {
        mInitialized = false;
        mLoading = false;

        if (mJournalCardsRootWidget != null)
        {
            mJournalCardsRootWidget.DestroySelf();
        }

        mCardsLayouts.Clear();
    }

    /// <summary>
    /// Does nothing while the journal is on the Profile (avatar) tab or before the cards exist, which leaves
    /// event handling unchanged.
    /// </summary>
    private void ShowCard(Journal.Cards pCard)
    {
        if (mCardsLayouts == null ||
            mCardsLayouts.Count <= 0 ||
            JournalManager.Instance.currentTab == Journal.Tabs.Profile)
            return;

        if (mJournalCardsRootWidget != null)
        {
            mJournalCardsRootWidget.visible = false;
        }

        // Every card is hidden first, so only the chosen one is visible afterwards.
        foreach (KeyValuePair<Journal.Cards, JournalCard> card in mCardsLayouts)
        {
            if (card.Value != null)
            {
                card.Value.visible = false;
            }
        }

        if (pCard == Journal.Cards.None)
        {
            JournalManager.Instance.eventsEnabled = true;
            return;
        }
        else
        {
            // A card kind with no layout leaves everything hidden and does not change
            // eventsEnabled.
            if (mCardsLayouts.ContainsKey(pCard))
            {
                if (mJournalCardsRootWidget != null)
                {
                    mJournalCardsRootWidget.visible = true;
                }

                mCardsLayouts[pCard].visible = true;

                // Journal events stay off while a card is open and come back when the card is set
                // to None.
                JournalManager.Instance.eventsEnabled = false;
            }
        }
    }    

    public void ShowNpcCard(JournalFriendsDO.Friend pInfo)
    {
        if (mCardsLayouts.ContainsKey(Journal.Cards.Npc))
        {
            // The card is made current before SetNpcInfo fills it with pInfo.
            currentCard = Journal.Cards.Npc;
            ((mCardsLayouts[Journal.Cards.Npc] as JournalNPCCard)).SetNpcInfo(pInfo);
        }
        else
        {
            Debugger.LogError("Fail to open card due to not proper init");
        }
    }

    public void ShowFriendCard(JournalFriendsDO.Friend pInfo)
    {
        if (mCardsLayouts.ContainsKey(Journal.Cards.Friend))
        {
            // The friend card opens only after the friend's active avatars arrive, and
            // UpdateFriendCard receives pInfo back as callData.
            JournalFriendsServices.Instance.GetActiveFriendAvatars(
                pInfo.gsfFriend.friendPlayerId,
                UpdateFriendCard,
                pInfo);
        }
    }

    private void UpdateFriendCard(object callData)
    {
        // Checked again because the cards may have been cleared by CleanUp before the reply
        // arrives.
        if (!mCardsLayouts.ContainsKey(Journal.Cards.Friend))
            return;

        currentCard = Journal.Cards.Friend;
        JournalFriendsDO.Friend info = (JournalFriendsDO.Friend)callData;
        ((mCardsLayouts[Journal.Cards.Friend] as JournalFriendCard)).SetFriendInfo(info);
    }
}

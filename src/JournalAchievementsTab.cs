/*
 * Shows the player's achievements across two journal pages. The left page holds a category grid
 * filled by USPopulateAchievementsGrid and a score bar; the right page holds four achievement
 * slots and pagination controls. Selecting the tab repopulates the grid, then selects either a
 * pending achievement's category from JournalManager or the "Recent" category, and updates the
 * score. AchievementsNotificationManager supplies the selected category's achievements one page at
 * a time. SetListing, also registered as the manager's selection callback, resets to page 0 and
 * recomputes the page count, and OnPageSwitched fills the slots for whichever page is current.
 */
using System.Collections.Generic;

using UnityEngine;

public class JournalAchievementsTab : JournalTab
{
	private class Layout
	{
		public const string Section_Left = "Achievements Left";
		public const string Section_Right = "Achievements Right";
		public const string AllAchievementItems = "AchievementsList";
		public const string AchievementItem = "AchieveSlot";
		public const string AchievementPanelCompleted = "AchievePan";
		public const string AchievementPanelUncompleted = "NotComplete";
		public const string AchievementHeader = "AchHeaderText";
		public const string AchievementCopy = "AchCopy";
		public const string RewardsDate = "RewardsDate";
		public const string RewardCash = "RewardCash";
		public const string RewardsCoins = "Rewards";
		public const string AchievementIcon = "AchIconDummy";
		public const string CheckMark = "Complete";
		public const string CoinIcon = "CoinIcon";
		public const string RewardIcon1 = "RewardIcon";
		public const string ButtonLeft = "BTNPageLeft";
		public const string ButtonRight = "BTNPageRight";
		public const string PageNumConatiner = "PageNumConatiner";
		public const string PageField = "PageField";
		public const string AchievementsBM = "AchievementsBtn";
		public const string ScoreBar = "ScoreBar";
		public const string AchieveScore = "AchieveScore";
		public const string ABarFill = "ABarFill";
	}

	UIWidget mAchievementsPageWidgetLeft;
	UIWidget mAchievementsPageWidgetRight;
	USPopulateAchievementsGrid achievementsScript;
	UIGridDynamicLength achievementsGrid;
	List<UIWidget> mAchievementsList = new List<UIWidget>();
	
	UIWidget mScoreWidget;
	UIBitmapFont mScoreText;
	UISubPicture mScoreBar;
	float mScoreBarWidth = 0; //only get this once and cache it, so we can scale the bar for the score

	public JournalAchievementsTab (UIWidget pJournalRoot) : base(pJournalRoot, "Achievements")
	{
		InitBookmarks();
		InitAchievementsPage();
		InitAchievementsList();

		mCurrentPage = 0;
		// A single page is assumed until a listing arrives and SetListing computes the real count.
		totalPages = 1;

        // Once registered, every category selection made through the manager rebuilds the listing
        // from page 0.
        AchievementsNotificationManager.Instance.SetSelectedCallback(new IJournalServices.SelectedPlayerAchievements(SetListing));
	}

	public override bool visible
	{
		get
		{
			return base.visible;
		}
		set
		{
			base.visible = value;
		}
	}

	/// <summary>
	/// Returns false at the first missing page widget. A missing category grid does not stop
	/// initialisation; achievementsScript then stays null, which SetPlayerAchievementsList checks
	/// for.
	/// </summary>
	private bool InitAchievementsPage()
	{
		if (mJournalRootWidget == null)
			return false;

		mAchievementsPageWidgetLeft = mJournalRootWidget.FindWidget(Layout.Section_Left);
		if (mAchievementsPageWidgetLeft == null)
			return false;

		achievementsGrid = mAchievementsPageWidgetLeft.FindWidget("AchievementCategoryGrid", true) as UIGridDynamicLength;
		if (achievementsGrid != null)
		{
			achievementsGrid.forceVisible = true;
			achievementsScript = achievementsGrid.GetScript<USPopulateAchievementsGrid>();
		}

		mAchievementsPageWidgetRight = mJournalRootWidget.FindWidget(Layout.Section_Right);
		if (mAchievementsPageWidgetRight == null)
			return false;

		UITextArea lPageField = mAchievementsPageWidgetRight.FindWidget(Layout.PageField) as UITextArea;
		UIButton lPageRightButton = mAchievementsPageWidgetRight.FindWidget(Layout.ButtonRight) as UIButton;
		UIButton lPageLeftButton = mAchievementsPageWidgetRight.FindWidget(Layout.ButtonLeft) as UIButton;

		// The page field and both page buttons come from the right page and are handed to the base
		// class's pagination.
		InitPagination(lPageField, lPageRightButton, lPageLeftButton);

		mScoreWidget = mAchievementsPageWidgetLeft.FindWidget(Layout.ScoreBar);
		mScoreText = mScoreWidget.FindWidget(Layout.AchieveScore) as UIBitmapFont;
		mScoreBar = mScoreWidget.FindWidget(Layout.ABarFill) as UISubPicture;
		// The full width is measured only once, while the bar is unscaled; SetScore later moves
		// the right edge, so a later measurement would capture the already-shrunk width.
		if (mScoreBarWidth == 0)
		{
			// For example, left edge 10 and right edge 210 give a cached width of 200.
			mScoreBarWidth = mScoreBar.region.right.mAbsolute - mScoreBar.region.left.mAbsolute;
		}

		return true;
	}

	void InitAchievementsList()
	{
		if (mAchievementsPageWidgetRight == null)
			return;

		UIWidget lAchievementsList = mAchievementsPageWidgetRight.FindWidget(JournalAchievementsTab.Layout.AllAchievementItems);

		// The slots are named AchieveSlot1 to AchieveSlot4. Missing ones are skipped, so the list
		// can hold fewer than four entries.
		for (int i = 0; i < 4; ++i)
		{
			UIWidget lAchievementsWidget = lAchievementsList.FindWidget(JournalAchievementsTab.Layout.AchievementItem + (i + 1).ToString());
			if (lAchievementsWidget == null)
				continue;

			mAchievementsList.Add(lAchievementsWidget);
		}

		// All slots start hidden; SetAchievementListing shows only the ones it fills.
		HideAchievementsList();
	}

	void HideAchievementsList()
	{
		if (mAchievementsList.Count < 1)
			return;

		foreach (UIWidget lWidget in mAchievementsList)
		{
			lWidget.visible = false;
		}
	}
	
	protected override void OnPageSwitched()
	{
        // Passing the current page makes the page check at the end of SetAchievementListing leave
        // mCurrentPage unchanged.
        SetAchievementListing(AchievementsNotificationManager.Instance.GetSelectedAchievements(mCurrentPage), mCurrentPage);
	}
	
	/// <summary>
	/// Hides every slot, then fills one slot per entry, stopping at four entries or at the end of
	/// pInfo. A null list leaves the slots exactly as they were.
	/// </summary>
	internal void SetAchievementListing(List<AchievementsNotificationManager.Achievement> pInfo, int pPage)
	{
		if (pInfo == null)
			return;

        HideAchievementsList();
		for (int i = 0; i < 4; ++i)
		{
			if (i >= pInfo.Count)
			{
				break;
			}
			
			UIBitmapFont lHeader = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.AchievementHeader) as UIBitmapFont;
			UITextArea lAchievementCopy = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.AchievementCopy) as UITextArea;
				
			UIBitmapFont lCashReward = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.RewardCash) as UIBitmapFont;
			UIPicture lIcon = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.AchievementIcon) as UIPicture;
			UISubPicture lCompletedPanel = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.AchievementPanelCompleted) as UISubPicture;
			UISubPicture lUncompletedPanel = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.AchievementPanelUncompleted) as UISubPicture;
			UISubPicture lCompletedCheckmarkPanel = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.CheckMark) as UISubPicture;
			UISubPicture lRewardIcon1 = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.RewardIcon1) as UISubPicture;
			UIBitmapFont mRewardCount1 = mAchievementsList[i].FindWidget(JournalAchievementsTab.Layout.RewardsCoins) as UIBitmapFont;

            // A slot with no header widget is skipped and stays hidden.
            if (lHeader == null)
                continue;

            lHeader.SetChars(pInfo[i].titleText);
            lAchievementCopy.text = pInfo[i].bodyText;
            // The tooltip of the cash reward reads as points earned for a completed achievement
            // and as points available otherwise.
            if (pInfo[i].completed)
                lCashReward.tooltip = Localization.Instance.Get("LOC_Achievement_Points_Earned");
            else
                lCashReward.tooltip = Localization.Instance.Get("LOC_Achievement_Points");

            // The first award's amount goes into the cash field. The second reward icon appears
            // only when there are two or more awards. For example, awards of 50 and 3 show "50"
            // plus an icon with "3", while a single award of 50 hides the icon.
            lCashReward.SetChars((pInfo[i].awards.Count > 0) ? pInfo[i].awards[0].amount.ToString() : "SetIt");
            lCompletedCheckmarkPanel.visible = pInfo[i].completed;
            lUncompletedPanel.visible = !pInfo[i].completed;
            // When image is null, the icon keeps whatever texture an earlier listing left in that
            // slot.
            if (pInfo[i].image != null)
                lIcon.texture = pInfo[i].imagePic.texture;
            lRewardIcon1.visible = pInfo[i].awards.Count > 1;
            if (lRewardIcon1.visible)
                mRewardCount1.SetChars(pInfo[i].awards[1].amount.ToString());

            // The slot becomes visible only after all its fields are set.
            mAchievementsList[i].visible = true;
		}
				
		// A non-negative page different from the current one becomes the current page; a negative
		// page leaves it unchanged.
		if (pPage >= 0 && pPage != mCurrentPage)
		{
			mCurrentPage = pPage;
			return;
		}
	}
	
	public override void OnTabSelected()
	{
        // The recent achievements are requested before the grid is repopulated and the listing is
        // rebuilt.
        AchievementsNotificationManager.Instance.achievementsDO.GetRecentAchievements();

        SetPlayerAchievementsList(AchievementsNotificationManager.Instance.achievementsDO);

        // A pending achievement OID is used once and then cleared, so the next opening falls back
        // to the "Recent" category.
        if (JournalManager.Instance.achievementCategory != null)
        {
            SelectAchievement(JournalManager.Instance.achievementCategory);
            JournalManager.Instance.achievementCategory = null;
        }
        else
        {
            // Selects the first grid child whose category is "Recent"; if there is none, the
            // selection is left unchanged.
            foreach (UIWidget child in achievementsScript.owner.children)
            {
                USAchievementCategory script = child.GetScript<USAchievementCategory>();
                if (script != null && script.CategoryName == "Recent")
                {
                    achievementsScript.Select(script);
                    break;
                }
            }
        }

		// The score is refreshed on every selection, before base.OnTabSelected runs.
		SetScore();
		base.OnTabSelected();
    }

	protected override void TogglePagination(bool pVisible)
	{
		base.TogglePagination(pVisible);

		// The controls show only when visibility is requested and there is more than one page; for
		// example, 3 achievements give 1 page, so the controls stay hidden.
		bool lEnablePagination = pVisible && this.totalPages > 1;

		if (this.mAchievementsPageWidgetRight == null)
			return;

		UIWidget lPageBtn = mAchievementsPageWidgetRight.FindWidget(JournalAchievementsTab.Layout.ButtonLeft);
		if (lPageBtn != null)
			lPageBtn.visible = lEnablePagination;

		lPageBtn = mAchievementsPageWidgetRight.FindWidget(JournalAchievementsTab.Layout.ButtonRight);
		if (lPageBtn != null)
			lPageBtn.visible = lEnablePagination;

		lPageBtn = mAchievementsPageWidgetRight.FindWidget(JournalAchievementsTab.Layout.PageField);
		if (lPageBtn != null)
			lPageBtn.visible = lEnablePagination;

		lPageBtn = mAchievementsPageWidgetRight.FindWidget(JournalAchievementsTab.Layout.PageNumConatiner);
		if (lPageBtn != null)
			lPageBtn.visible = lEnablePagination;
	}

	/// <summary>
	/// Does nothing when no category grid script was found at initialisation.
	/// </summary>
	public void SetPlayerAchievementsList(JournalAchievementsDO achievements)
	{
        if (achievementsScript != null)
        {
            achievementsScript.PopulateAchievementsGrid();
            SetListing(achievements);
        }
	}

	//This is called after the clicked, and when each category is selected
	private void SetListing(JournalAchievementsDO achievements)
	{
		// Any new listing starts at the first page.
		mCurrentPage = 0;
		SetAchievementListing(AchievementsNotificationManager.Instance.GetSelectedAchievements(0), 0);
        // The page count is the ceiling of count divided by four: 4 gives 1, 8 gives 2 and 9 gives
        // 3. An empty list still counts as 1 page through the first branch.
        int lPageSize = 4;
        if (achievements.SelectedAchievements.Count <= lPageSize)
        {
            totalPages = 1;
        }
        else if (achievements.SelectedAchievements.Count % lPageSize == 0)
        {
            totalPages = achievements.SelectedAchievements.Count / lPageSize;
        }
        else
        {
            totalPages = (achievements.SelectedAchievements.Count / lPageSize) + 1;
        }

		// The page widgets are refreshed after totalPages is recomputed, so they reflect the new
		// page count.
		RefreshPageWidgets(mCurrentPage);
	}

	/// <summary>
	/// This is called after the token is clicked and the popup is opened.  It finds the achievement, 
	/// if there is one, and selects the category tab so that the achievements are shown.
	/// </summary>
	public void SelectAchievement(GSFOID achievementOID)
	{
		AchievementsNotificationManager.Achievement selectedAchievement = null;
		// An OID not found in the manager's achievements leaves the selection unchanged.
		if (AchievementsNotificationManager.Instance.achievements.TryGetValue(achievementOID, out selectedAchievement))
		{
			string categoryName = selectedAchievement.categoryName;
			
			// Every category widget whose name matches receives a simulated left click at its own
			// position, and the grid is marked dirty after each click.
			foreach (UIWidget widget in achievementsScript.owner.children)
			{
				USAchievementCategory script = widget.GetScript<USAchievementCategory>();
				if (script == null)
                    continue;

                if (script.CategoryName == categoryName)
                {
                    script.OnMouseClick(KeyCode.Mouse0, script.owner.position);
                    if (achievementsGrid != null)
                    {
                        achievementsGrid.SetDirty();
                    }
                }
			}
		}
	}

	/// <summary>
	/// Writes "completed / total" to the score text and scales the bar to the completed share.
	/// </summary>
	private void SetScore()
	{
		int lCompletedScore;
		int lTotalAvailableScore;
		
		if (mScoreWidget != null && mScoreText != null)
		{
			AchievementsNotificationManager.Instance.GetCompletedAchievementsScore(out lCompletedScore, out lTotalAvailableScore);
			
			mScoreText.SetChars(string.Format("{0} / {1}", lCompletedScore.ToString(), lTotalAvailableScore.ToString()));
			
			
			// With a total of zero the bar is left as it is, which avoids a division by zero, but
			// the text is still written.
			if (lTotalAvailableScore != 0  && mScoreBar != null)
			{
				//only going to adjust the subpicture, since only tweens on that, not the picture or the gradient
				float lScoreRatio = lCompletedScore / (float)lTotalAvailableScore;
				// Only the absolute right edge moves and its relative anchor is kept. For example,
				// 30 of 120 points with a cached width of 200 puts the right edge 50 units past
				// the left edge.
				mScoreBar.region.SetRight(mScoreBar.region.right.mRelative, mScoreBar.region.left.mAbsolute + (lScoreRatio * mScoreBarWidth));
			}
		}
	}

	protected override void RefreshPageWidgets(int pCurrentPage)
	{
		base.RefreshPageWidgets(pCurrentPage);
	}

	/// <summary>
	/// Fails when the base bookmarks or this tab's "AchievementsBtn" is missing; otherwise that
	/// button becomes the current selection.
	/// </summary>
	protected override bool InitBookmarks()
	{
		if (!base.InitBookmarks())
			return false;

		UISelectiveTweenButton lBMButton = mBookmarksWidget.FindWidget(Layout.AchievementsBM) as UISelectiveTweenButton;
		if (lBMButton == null)
			return false;

		mCurrentSelection = lBMButton;
		return true;
	}
}

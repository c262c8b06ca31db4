/*
 * Base for journal tabs: each tab finds its root widget by name under a journal root and shares
 * static book, top, bookmark and bottom widgets with every other tab. A tab tracks a zero-based
 * current page (-1 when none is open) and a last-page index. GoToPage, OnTabSelected and
 * OnJournalToggled update that state and then call RefreshPageWidgets, which redraws the "n/total"
 * text and enables or disables the previous and next buttons. Visibility matters throughout:
 * paging, refreshing and showing pagination do nothing while the tab is hidden. Subclasses must
 * set mTopWidget before calling the name-based InitPagination.
 */
using UnityEngine;

public abstract class JournalTab
{
	/// <summary>
	/// Child widget names that tabs look up in the journal layout; TogglePagination compares
	/// top-widget children against Exit so the exit button is never hidden with the pagination
	/// controls.
	/// </summary>
	public static class Layout
	{
		public const string Section_Book = "Book";
		public const string Section_Bookmarks_Back = "Bookmarks In Back";
		public const string Section_Bookmarks_Front = "Bookmarks In Top";
		public const string Section_Main_Tex_Top = "Main Texture Top";
		public const string BMAchievements = "AchievementsBM";
		public const string BMQuestLog = "QuestBM";
		public const string BMCollections = "CollectionsBM";
		
		public const string HeaderLeft = "HeaderLeft";
		public const string HeaderRight = "HeaderRight";
		
		public const string BookBottom = "Book Bottom Pattern";
		public const string BookBottomNoSlider = "Book Bottom No Slider";
		
		public const string Exit = "Exit";
		
		public const string PageCircleR = "PageNumber Rt";
		public const string PageCircleL = "PageNumber Lt";
		
		public const string CurrentPageRight = "CurrentPageRight";
		public const string CurrentPageLeft = "CurrentPageLeft";
		
		public const string PageSlider = "PageSlider";
		public const string PageThumb = "Thumb";
		public const string PageIndicator = "Indicator Back";
		public const string PageIndicatorNo = "Page Indicator Number";
	}

	protected UIWidget mRootWidget;
	protected static UIWidget mJournalRootWidget = null; // static so all tabs in the same 'Journal' group can use it
	/// <summary>
	/// Static, so hiding or showing it from one tab affects every tab that shares the journal.
	/// </summary>
	protected static UIWidget mBookWidget;              // everything else is included in this widget
	protected static UIWidget mTopWidget;			    // the part that includes pagination
	protected UITextArea mPageIndicatorNo;
	protected UIButton mNextPage;
	protected UIButton mPrevPage;
	protected static UISubPicture mBookBottom;              // generic bottom pattern
	protected static UISubPicture mBookBottomNoSlider;      // generic bottom pattern that doesnt cover the slider
	
	protected UISelectiveTweenButton mCurrentSelection;

	/// <summary>
	/// -1 means no page is open yet; RefreshPageWidgets still shows "1/..." for it and disables
	/// both page buttons.
	/// </summary>
	protected int mCurrentPage = -1;
	protected bool mVisible;
	/// <summary>
	/// Zero-based index of the last page, so the page count is mLastPage + 1; it is never negative.
	/// </summary>
	protected int mLastPage;

	protected JournalDO mCurrentInfo;
	
	protected USJournalPageScrollbar mPageScrollScript;

	protected static UIWidget mBookmarksWidget;

	protected string mWidgetName;

	/// <summary>
	/// With a null root the tab keeps its name but finds no widgets and stays uninitialised; the
	/// static root set by an earlier tab is left unchanged.
	/// </summary>
	public JournalTab(UIWidget pJournalRoot, string pWidgetName)
	{
		mWidgetName = pWidgetName;
		
		if (pJournalRoot == null)
		{
			return;
		}
		mJournalRootWidget = pJournalRoot;
		mRootWidget = mJournalRootWidget.FindWidget(mWidgetName);

		if(mRootWidget == null)
		{
			Debug.LogError("Failed to find mRootWidget named " + mWidgetName);
			return;
		}

		InitBook();
		// Setting visible hides this tab's root and also the shared book and top widgets, so each
		// newly built tab hides the whole journal until a tab is selected.
		visible = false;
	}

	public virtual bool visible
	{
		get { return mVisible; }

		set
		{
			mVisible = value;

			if (mRootWidget != null)
			{
				mRootWidget.visible = value;
			}

			if (mBookWidget != null)
			{
				mBookWidget.visible = value;
			}

			if (mTopWidget != null)
			{
				mTopWidget.visible = value;
			}

			// Selecting only when showing lets the remembered selection re-highlight itself each
			// time the tab becomes visible.
			if (mCurrentSelection != null && value == true)
			{
				mCurrentSelection.SetAsSelected();
			}
		}
	}

	/// <summary>
	/// Counts of zero or below are stored as one page. For example, totalPages = 5 gives mLastPage
	/// 4 and shows pagination, while totalPages = 0 gives mLastPage 0, a scrollbar total of 1, and
	/// hidden pagination.
	/// </summary>
	protected int totalPages
	{
		get { return mLastPage + 1; }
		set
		{
			mLastPage = value < 1 ? 0 : value - 1;

			if (mPageScrollScript != null)
			{
				mPageScrollScript.totalPages = value < 1 ? 1 : value;
			}

			// A request to show pagination is ignored by TogglePagination while the tab is hidden,
			// so OnTabSelected repeats the toggle after making the tab visible.
			TogglePagination(mLastPage > 0);
		}
	}

	public virtual void OnJournalToggled(bool pToggle)
	{
		if (pToggle == true)
		{
			RefreshPageWidgets(mCurrentPage);
		}
		else
		{
			if (mCurrentInfo != null)
			{
				mCurrentInfo.Clear();
			}
			// Resetting to -1 makes the next GoToPage(0) count as a change, because GoToPage skips
			// a call for the page that is already current.
			mCurrentPage = -1;

			if (mCurrentSelection != null)
			{
				// Passing nulls clears the selective button's current selection when the journal
				// closes.
				mCurrentSelection.OnSelectiveClick(null, null);
			}
		}
	}

	/// <summary>
	/// The signature matches the onMouseClick event that InitPagination hooks this method to; the
	/// bounds check is left to GoToPage.
	/// </summary>
	protected void NextPage(UIWidget widget, KeyCode key, Vector2 pos)
	{
		GoToPage(mCurrentPage + 1);
	}

	protected void PrevPage(UIWidget widget, KeyCode key, Vector2 pos)
	{
		GoToPage(mCurrentPage - 1);
	}

	protected virtual void OnPageSwitched()
	{

	}

	protected void GoToPage(int pPage)
	{
		// Out-of-range pages are dropped rather than clamped, so pressing next on the last page or
		// previous on page 0 does nothing.
		if (pPage < 0 || pPage > mLastPage || mCurrentPage == pPage || !visible)
		{
			return;
		}

		// mCurrentPage is updated before OnPageSwitched, so overrides see the new page; the
		// scrollbar is synced last.
		mCurrentPage = pPage;
		OnPageSwitched();

		RefreshPageWidgets(mCurrentPage);
		if (mPageScrollScript != null)
		{
			mPageScrollScript.currentPage = mCurrentPage;
		}
	}

	/// <summary>
	/// Stores the shared "Nav" widget; returns false if the journal root or that widget is missing.
	/// </summary>
	protected virtual bool InitBookmarks()
	{
		if(mJournalRootWidget == null)
			return false;
		
		//Set up the on/off for the bookmarks
		mBookmarksWidget = mJournalRootWidget.FindWidget("Nav");
		if (mBookmarksWidget == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns false only when there is no journal root; a missing exit button is tolerated.
	/// </summary>
	protected bool InitBook()
	{
		if(mJournalRootWidget == null)
			return false;
		
		UIButton exitButton = mJournalRootWidget.FindWidget("Exit") as UIButton;
		if (exitButton != null)
		{
			// The exit button is looked up by the same name as Layout.Exit and given the
			// close-journal shortcut.
			exitButton.AddScript<USJournalShortcut>().shortcut = USJournalShortcut.Shortcut.CloseJournal;
		}

		return true;
	}

	protected bool InitPagination(string prevPageBtn, string nextPageBtn)
	{
		// Fails if mTopWidget has not been assigned yet; the buttons are looked up only under the
		// top widget.
		if(mTopWidget == null)
			return false;
		
		mPageIndicatorNo = mTopWidget.FindWidget(Layout.PageIndicatorNo) as UITextArea;
		
		mNextPage = mTopWidget.FindWidget(nextPageBtn) as UIButton;
		mPrevPage = mTopWidget.FindWidget(prevPageBtn) as UIButton;

		if (mNextPage != null)
		{
			mNextPage.AddScript<USEventListener>().onMouseClick += NextPage;
		}

		if (mPrevPage != null)
		{
			mPrevPage.AddScript<USEventListener>().onMouseClick += PrevPage;
		}

		return true;
	}

	protected bool InitPagination(UITextArea pageIndicatorNo, UIButton nextPage, UIButton prevPage)
	{
		// The indicator is assigned even when null, but the buttons replace the stored ones only
		// when non-null.
		mPageIndicatorNo = pageIndicatorNo;
		
		if (nextPage != null)
		{
			nextPage.AddScript<USEventListener>().onMouseClick += NextPage;
			mNextPage = nextPage;
		}

		if (prevPage != null)
		{
			prevPage.AddScript<USEventListener>().onMouseClick += PrevPage;
			mPrevPage = prevPage;
		}

		return true;
	}

	public virtual void OnTabSelected()
	{
		// The tab is made visible first; otherwise TogglePagination(true) and RefreshPageWidgets
		// would both return early.
		visible = true;

		TogglePagination(totalPages > 1);

		RefreshPageWidgets(mCurrentPage);
		if (mPageScrollScript != null)
		{
			mPageScrollScript.currentPage = mCurrentPage;
		}
	}

	protected virtual void TogglePagination(bool pVisible)
	{
		// Hiding is always allowed, but showing requires a visible tab, so a hidden tab cannot
		// reveal the shared top controls.
		if (pVisible == true && visible == false)
		{
			return;
		}

		if (mTopWidget != null)
		{
			foreach (UIWidget child in mTopWidget.children)
			{
				if (child.name != Layout.Exit)
				{
					child.visible = pVisible;
				}
			}
		}
	}

	protected virtual void RefreshPageWidgets(int pCurrentPage)
	{
		if (visible == false)
		{
			return;
		}

		// The displayed page is one-based and never below 1. For example, with page 2 and
		// mLastPage 4 the text is "3/5" and both buttons are enabled; on page 4, next is disabled.
		string no = Mathf.Max(pCurrentPage + 1, 1).ToString();
		string total = (mLastPage + 1).ToString();

		if (mPageIndicatorNo != null)
		{
			mPageIndicatorNo.text = no + "/" + total;
		}

		if (mPrevPage != null)
		{
			if (pCurrentPage <= 0)
			{
				mPrevPage.SetState(UIButton.State.Enabled, false);
			}
			else
			{
				mPrevPage.SetState(UIButton.State.Enabled, true);
			}
		}

		if (mNextPage != null)
		{
			// Next is also disabled when no page is open (-1), matching the previous button, which
			// is disabled for page 0 or below.
			if (pCurrentPage < 0 || pCurrentPage >= mLastPage)
			{
				mNextPage.SetState(UIButton.State.Enabled, false);
			}
			else
			{
				mNextPage.SetState(UIButton.State.Enabled, true);
			}
		}
	}

	public virtual void OnTabCreated()
	{
		
	}
}

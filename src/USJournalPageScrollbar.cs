/*
 * Keeps a scrollbar thumb and a page index in step for a paged journal view. Dragging the thumb or
 * clicking the track turns the scrollbar value into a page, centres the page indicator widgets
 * over the thumb, and reports the page through the two callbacks. Setting currentPage works the
 * other way: it moves the scrollbar to match a page unless a drag is under way. The script must
 * sit on a button whose parent is a UIScrollBar; OnInit checks this and adds a fixed-step
 * scrollbar script, and totalPages keeps that script's step count in sync.
 */
using UnityEngine;

public class USJournalPageScrollbar : USFrameAwareScript
{
    public PageSliderCallback goToPage;
    public PageSliderCallback refreshPageWidgets;

    public delegate void PageSliderCallback(int page);

    private UIButton mScrollbarButton;
    private UIScrollBar mScrollbar;

    /// <summary>
    /// Starts at -1 and keeps that value until the setter or UpdatePage assigns a page.
    /// </summary>
    private int mCurrentPage = -1;
    private int mTotalPages = 1;
    /// <summary>
    /// True while the thumb is being dragged, so ScrollToPage ignores page changes made in code and
    /// the drag is not overridden; releasing any mouse button clears it.
    /// </summary>
    private bool mScrolling = false;

    public UITextArea pageIndicatorNo = null;
    public UIButton pageIndicator = null;

    public int currentPage
    {
        get { return mCurrentPage; }
        set
        {
            // Clamped to the page range; e.g. with 5 pages, setting 7 stores 4 and setting -2
            // stores 0.
            mCurrentPage = Mathf.Clamp(value, 0, mTotalPages - 1);
            ScrollToPage(mCurrentPage);
        }
    }

    public int totalPages
    {
        get { return mTotalPages; }
        set
        {
            mTotalPages = value;

            if (mScrollbar != null)
            {
                // Set to one less than the page count, which matches ScrollToPage, where the last
                // page sits at value 1.
                mScrollbar.GetScript<USFixedScrollbar>().maxFixedPositions = value - 1;
            }
        }
    }

    public override void OnInit()
    {
        // The owner must be a UIButton whose parent is a UIScrollBar; if not, the script logs,
        // destroys itself and skips base initialisation.
        if (((owner as UIButton) == null) || ((owner.parent as UIScrollBar) == null))
        {
            Debugger.LogError("USJournalPageSlider should be attached to UIScrollBar.");
            DestroySelf();
            return;
        }

        base.OnInit();

        mScrollbarButton = owner as UIButton;
        mScrollbar = owner.parent as UIScrollBar;

        USFixedScrollbar fixedScrollbar = mScrollbar.AddScript<USFixedScrollbar>();
        // A click on the scrollbar background runs the same recompute-and-notify path as a drag.
        fixedScrollbar.onBackgroundClickCallback = UpdateAll;
    }

    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        // While journal events are disabled, base handling is skipped, so the thumb does not move.
        if (dragging && JournalManager.Instance.eventsEnabled)
        {
            base.OnMouseMove(pos, delta, dragging);

            mScrolling = true;
            UpdateAll();
        }
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        base.OnMouseButton(key, pos, isDown);

        if (isDown == false)
        {
            mScrolling = false;
        }
    }

    private void UpdatePositions()
    {
        // Thumb centre: the button's x plus the scrollbar's x plus half the button width; e.g. 40
        // + 100 + 20/2 = 150.
        float widthScrollbar = mScrollbarButton.position.x + mScrollbarButton.parent.position.x;
        widthScrollbar += mScrollbarButton.region.calculatedWidth / 2;

        float centerOffsetX = 0;
        float positionX = 0;
        float positionY = 0;

        if (pageIndicator != null)
        {
            centerOffsetX = pageIndicator.region.calculatedWidth / 2;
            // Left edge that centres the indicator on the thumb while keeping its y; e.g. centre
            // 150 and width 30 give x 135.
            positionX = widthScrollbar - centerOffsetX;
            positionY = pageIndicator.position.y;

            pageIndicator.position = new Vector2(positionX, positionY);
        }

        if (pageIndicatorNo != null)
        {
            centerOffsetX = pageIndicatorNo.region.calculatedWidth / 2;
            positionX = widthScrollbar - centerOffsetX;
            positionY = pageIndicatorNo.position.y;

            pageIndicatorNo.position = new Vector2(positionX, positionY);
        }

        if (refreshPageWidgets != null)
        {
            refreshPageWidgets(mCurrentPage);
        }
    }

    private void UpdatePage()
    {
        // Floors value times page count and then clamps, so value 1 gives the last page; e.g. with
        // 4 pages, 0.6 → 2.4 → 2, and 1 → 4 → clamped to 3.
        int page = (int)(mTotalPages * mScrollbar.value);
        page = Mathf.Clamp(page, 0, (mTotalPages - 1));

        mCurrentPage = page;
    }

    private void ScrollToPage(int pPage)
    {
        // Skipped during a drag and when there are one or no pages, which also keeps the divisor
        // below from being zero.
        if (mScrolling || (mTotalPages <= 1))
        {
            return;
        }

        // Page p sits at p/(N-1); with 4 pages, page 2 → 0.667, and UpdatePage reads it back as 4
        // × 0.667 = 2.67 → page 2.
        mScrollbar.value = pPage / (float)(mTotalPages - 1);
        UpdatePage();

        UpdatePositions();
    }

    /// <summary>
    /// Recomputes the page from the scrollbar, moves the indicators, then asks the owner through
    /// goToPage to show that page.
    /// </summary>
    public void UpdateAll()
    {
        UpdatePage();
        UpdatePositions();

        goToPage(mCurrentPage);
    }
}

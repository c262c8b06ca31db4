using UnityEngine;

/// <summary>
/// Grid whose rows may each have their own height (chat lines, expandable friend rows). The rows
/// are stacked from the top; dynamicSize is the size of all of them together, and
/// rowOffsetPosition scrolls through it when it is taller than the grid.
/// </summary>

public class UIGridDynamicLength : UIGrid
{
	// Row shown expanded (from the full template), -1 for none
	public int mDynamicExpandedRow = -1;

	// How far (per axis, 0 to 1) the grid scrolls to bring a newly expanded row into view
	public Vector2 mExpanding = Vector2.one;

	protected Vector2 mDynamicSize = Vector2.zero;
	protected float mRowOffsetPosition = 0f;
	protected bool mInverseUpdate = false;
	protected bool mForceVisible = false;
	protected bool mIsResizable = false;
	protected bool mIsUseScroll = false;
	int mLastExpandedRow = -1;

	/// <summary>
	/// Size of all the rows together, as they stand: rows just added are laid out first (the
	/// scripts read it right after populating, USPopulateDynamicGrid.cs:96).
	/// </summary>

	public Vector2 dynamicSize { get { if (mIsDirty) AdjustGrid(); return mDynamicSize; } }

	/// <summary>
	/// Scroll position as a fraction of dynamicSize (or, with inverseUpdate, of the part that
	/// does not fit).
	/// </summary>

	public float rowOffsetPosition
	{
		get { return mRowOffsetPosition; }
		set { if (mRowOffsetPosition != value) { mRowOffsetPosition = value; SetDirty(); } }
	}

	/// <summary>
	/// Whether rowOffsetPosition runs over the hidden part only, as for lists that grow at the
	/// bottom.
	/// </summary>

	public bool inverseUpdate
	{
		get { return mInverseUpdate; }
		set { mInverseUpdate = value; }
	}

	/// <summary>
	/// Whether the grid's scroll bar stays shown even when everything fits.
	/// </summary>

	public bool forceVisible
	{
		get { return mForceVisible; }
		set { mForceVisible = value; }
	}

	/// <summary>
	/// Whether the grid takes the height of its rows.
	/// </summary>

	public bool isResizable
	{
		get { return mIsResizable; }
		set { mIsResizable = value; }
	}

	/// <summary>
	/// Whether the rows are taller than the grid, so that it has to scroll.
	/// </summary>

	public bool isUseScroll { get { return mIsUseScroll; } }

	/// <summary>
	/// Add a grid item of the given type at the end of the grid.
	/// </summary>

	public T AttachGridItem<T>(string itemName) where T : UIGridItem
	{
		return AddWidget<T>(itemName, false);
	}

	public override void AdjustGrid()
	{
		mIsDirty = false;

		int count = (mChildren != null) ? mChildren.Count : 0;
		int wrap = Mathf.Max(1, (mColumnWrap > 0) ? mColumnWrap : mColumns);

		mExpectedColumns = Mathf.Min(count, wrap);
		mExpectedRows = (count + wrap - 1) / wrap;

		// Row heights: the tallest cell of each row
		float[] rowTop = new float[mExpectedRows + 1];
		float width = 0f;

		for (int row = 0; row < mExpectedRows; ++row)
		{
			float height = 0f;
			float rowWidth = mMargin.x;

			for (int i = row * wrap; i < count && i < (row + 1) * wrap; ++i)
			{
				Vector2 size = CellSize(mChildren[i]);
				height = Mathf.Max(height, size.y);
				rowWidth += size.x + mPadding.x;
			}
			width = Mathf.Max(width, rowWidth);
			rowTop[row + 1] = rowTop[row] + height + mPadding.y;
		}

		Vector2 oldSize = mDynamicSize;
		mDynamicSize = new Vector2(width + mMargin.x, rowTop[mExpectedRows] + mMargin.y * 2f);

		if (count > 0) mWidgetWidth = CellSize(mChildren[0]).x + mPadding.x;

		if (mIsResizable) region.SetBottom(region.top.mRelative, region.top.mAbsolute + mDynamicSize.y);

		float viewHeight = region.calculatedHeight;
		float hidden = Mathf.Max(0f, mDynamicSize.y - viewHeight);
		mIsUseScroll = hidden > 0f;

		float offset = mInverseUpdate ? mRowOffsetPosition * hidden : mRowOffsetPosition * mDynamicSize.y;

		// A newly expanded row is scrolled into view
		if (mDynamicExpandedRow != mLastExpandedRow)
		{
			mLastExpandedRow = mDynamicExpandedRow;

			if (mDynamicExpandedRow >= 0 && mDynamicExpandedRow < count)
			{
				int row = mDynamicExpandedRow / wrap;
				float below = mMargin.y + rowTop[row + 1] - (offset + viewHeight);
				if (below > 0f) offset += below * mExpanding.y;
			}
		}
		offset = Mathf.Clamp(offset, 0f, hidden);

		if (mDynamicSize.y > 0f) mRowOffsetPosition = mInverseUpdate ? (hidden > 0f ? offset / hidden : 0f) : offset / mDynamicSize.y;

		for (int i = 0; i < count; ++i)
		{
			UIWidget child = mChildren[i];
			int row = i / wrap;
			Vector2 size = CellSize(child);

			float x = mMargin.x;
			for (int j = row * wrap; j < i; ++j) x += CellSize(mChildren[j]).x + mPadding.x;
			float y = mMargin.y + rowTop[row] - offset;

			child.relativeRect = new Rect(x, y, size.x, size.y);

			bool shown = (y + size.y > 0f && y < viewHeight);
			if (child.visible != shown) child.visible = shown;
		}

		// The scripts hear about a change of the rows' size
		if (oldSize != mDynamicSize) OnValueChange();
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Inverse Update")) { mInverseUpdate = node.AsBool(); return true; }
		if (node.TagIs("Force Visible")) { mForceVisible = node.AsBool(); return true; }
		if (node.TagIs("Resizable")) { mIsResizable = node.AsBool(); return true; }
		return base.OnSerializeFrom(node);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children out in cells of rows and columns and shows the part of them that starts at
/// displayIndex. Children are usually made from gridItemTemplate by the grid's populating script.
/// With a column wrap, child i sits at column i % columnWrap of row i / columnWrap; without one,
/// the children fill the rows of each column in turn, for a strip that scrolls sideways.
/// </summary>

public class UIGrid : UIWidget
{
	protected int mRows = 1;
	protected int mColumns = 1;
	protected int mColumnWrap = 0;
	protected int mExpectedRows = 0;
	protected int mExpectedColumns = 0;
	protected Vector2 mDisplayIndex = Vector2.zero;
	protected Vector2 mPadding = Vector2.zero;
	protected Vector2 mMargin = Vector2.zero;
	protected float mWidgetWidth = 0f;
	protected bool mIsDirty = true;
	protected TreeNode mGridItemTemplate;
	protected TreeNode mEmptyGridItemTemplate;

	public int rows
	{
		get { return mRows; }
		set { if (mRows != value) { mRows = value; SetDirty(); } }
	}

	public int columns
	{
		get { return mColumns; }
		set { if (mColumns != value) { mColumns = value; SetDirty(); } }
	}

	public int columnWrap
	{
		get { return mColumnWrap; }
		set { if (mColumnWrap != value) { mColumnWrap = value; SetDirty(); } }
	}

	/// <summary>
	/// Rows and columns that all the children need.
	/// </summary>

	public int expectedRows { get { return mExpectedRows; } }

	public int expectedColumns { get { return mExpectedColumns; } }

	/// <summary>
	/// Number of cells shown at once.
	/// </summary>

	public int displayCapacity { get { return mRows * mColumns; } }

	/// <summary>
	/// First column (x) and row (y) shown, kept within what the children need.
	/// </summary>

	public Vector2 displayIndex
	{
		get { return mDisplayIndex; }
		set
		{
			Vector2 v = value;
			v.x = Mathf.Clamp(v.x, 0f, Mathf.Max(0, mExpectedColumns - mColumns));
			v.y = Mathf.Clamp(v.y, 0f, Mathf.Max(0, mExpectedRows - mRows));

			if (mDisplayIndex != v)
			{
				mDisplayIndex = v;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Space between two cells.
	/// </summary>

	public Vector2 padding
	{
		get { return mPadding; }
		set { mPadding = value; SetDirty(); }
	}

	/// <summary>
	/// Space between the grid's edges and its cells.
	/// </summary>

	public Vector2 margin
	{
		get { return mMargin; }
		set { mMargin = value; SetDirty(); }
	}

	/// <summary>
	/// Distance from one column to the next.
	/// </summary>

	public float widgetWidth { get { return mWidgetWidth; } }

	/// <summary>
	/// Size of the grid widget itself, as its rect gives it: its own size already while the layout
	/// is read, before the first update lays it out (MemoBoard.InitGrid, from its script's OnInit).
	/// </summary>

	protected Vector2 widgetSize { get { return new Vector2(relativeRect.width, relativeRect.height); } }

	/// <summary>
	/// Layout node that each grid item is read from.
	/// </summary>

	public TreeNode gridItemTemplate { get { return mGridItemTemplate; } }

	/// <summary>
	/// Layout node of a collapsed (empty) grid item.
	/// </summary>

	public TreeNode emptyGridItemTemplate { get { return mEmptyGridItemTemplate; } }

	public override void SetDirty()
	{
		mIsDirty = true;
	}

	/// <summary>
	/// Size of the cell the given child takes.
	/// </summary>

	protected static Vector2 CellSize(UIWidget child)
	{
		UIGridItem item = child as UIGridItem;
		if (item != null && item.gridItemSize != Vector2.zero) return item.gridItemSize;

		Rect r = child.relativeRect;
		return new Vector2(r.width, r.height);
	}

	/// <summary>
	/// Place every child in its cell and show only those within the displayed rows and columns.
	/// </summary>

	public virtual void AdjustGrid()
	{
		mIsDirty = false;

		int count = (mChildren != null) ? mChildren.Count : 0;
		int wrap = (mColumnWrap > 0) ? mColumnWrap : 0;
		int perColumn = Mathf.Max(1, mRows);

		if (wrap > 0)
		{
			mExpectedColumns = Mathf.Min(count, wrap);
			mExpectedRows = (count + wrap - 1) / wrap;
		}
		else
		{
			mExpectedRows = Mathf.Min(count, perColumn);
			mExpectedColumns = (count + perColumn - 1) / perColumn;
		}

		if (count == 0) return;

		Vector2 cell = CellSize(mChildren[0]);
		mWidgetWidth = cell.x + mPadding.x;
		int firstColumn = Mathf.RoundToInt(mDisplayIndex.x);
		int firstRow = Mathf.RoundToInt(mDisplayIndex.y);

		for (int i = 0; i < count; ++i)
		{
			UIWidget child = mChildren[i];
			int column = (wrap > 0) ? i % wrap : i / perColumn;
			int row = (wrap > 0) ? i / wrap : i % perColumn;

			column -= firstColumn;
			row -= firstRow;

			bool shown = (column >= 0 && column < mColumns && row >= 0 && row < mRows);

			if (shown)
			{
				Vector2 size = CellSize(child);
				child.relativeRect = new Rect(
					mMargin.x + column * (cell.x + mPadding.x),
					mMargin.y + row * (cell.y + mPadding.y),
					size.x, size.y);
			}
			if (child.visible != shown) child.visible = shown;
		}
	}

	public override bool OnUpdate(bool dimensionsChanged)
	{
		if (mIsDirty || dimensionsChanged) AdjustGrid();
		return dimensionsChanged;
	}

	public override void OnPostSerialize()
	{
		mIsDirty = true;
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Rows")) { mRows = node.AsInt(); return true; }
		if (node.TagIs("Columns")) { mColumns = node.AsInt(); return true; }
		if (node.TagIs("Column Wrap")) { mColumnWrap = node.AsInt(); return true; }
		if (node.TagIs("Padding")) { mPadding = node.AsVector2(); return true; }
		if (node.TagIs("Margin")) { mMargin = node.AsVector2(); return true; }
		if (node.TagIs("Grid Item") || node.TagIs("Grid Item Template")) { mGridItemTemplate = node; return true; }
		if (node.TagIs("Empty Grid Item") || node.TagIs("Empty Grid Item Template")) { mEmptyGridItemTemplate = node; return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		node.AddChild("Rows", mRows);
		node.AddChild("Columns", mColumns);
		node.AddChild("Column Wrap", mColumnWrap);
		node.AddChild("Padding", mPadding);
		node.AddChild("Margin", mMargin);
		if (mGridItemTemplate != null) node.AddChild(mGridItemTemplate.Clone());
		if (mEmptyGridItemTemplate != null) node.AddChild(mEmptyGridItemTemplate.Clone());
	}
}

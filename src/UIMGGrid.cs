using UnityEngine;

/// <summary>
/// Endless strip of grid items for the match minigames: the items are laid out in a row once,
/// then slide sideways by GridOffset on every update. When an item has left the strip, the
/// grid's scripts hear of it (OnValueChange) and move it round to the other end with
/// RearrangeChildren.
/// </summary>

public class UIMGGrid : UIGrid
{
	float mGridOffset = 0f;

	/// <summary>
	/// Distance the items slide on the next update; positive moves them left (MatchGame.Reset: a
	/// positive rate for MovingDirection.Left).
	/// </summary>

	public float GridOffset
	{
		get { return mGridOffset; }
		set { mGridOffset = value; }
	}

	/// <summary>
	/// Add a grid item at the end of the strip.
	/// </summary>

	public UIWidget AddGridItem(string itemName, bool unique)
	{
		UIWidget item = AddWidget<UIGridItem>(itemName, unique);
		SetDirty();
		return item;
	}

	/// <summary>
	/// The item whose centre is nearest the centre of the strip.
	/// </summary>

	public UIWidget GetMiddleItem()
	{
		if (mChildren == null) return null;

		float middle = region.rect.x + region.rect.width * 0.5f;
		UIWidget best = null;
		float bestDistance = float.MaxValue;

		foreach (UIWidget child in mChildren)
		{
			Rect r = child.region.rect;
			float distance = Mathf.Abs(r.x + r.width * 0.5f - middle);

			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = child;
			}
		}
		return best;
	}

	/// <summary>
	/// Move the last item in front of the first (toFront), or the first item behind the last.
	/// </summary>

	public void RearrangeChildren(bool toFront)
	{
		if (mChildren == null || mChildren.Count < 2) return;

		if (toFront)
		{
			UIWidget last = mChildren[mChildren.Count - 1];
			UIWidget first = mChildren[0];
			Rect r = last.relativeRect;
			last.relativeRect = new Rect(first.relativeRect.x - r.width - mPadding.x, r.y, r.width, r.height);
			mChildren.RemoveAt(mChildren.Count - 1);
			mChildren.Insert(0, last);
		}
		else
		{
			UIWidget first = mChildren[0];
			UIWidget last = mChildren[mChildren.Count - 1];
			Rect r = first.relativeRect;
			first.relativeRect = new Rect(last.relativeRect.xMax + mPadding.x, r.y, r.width, r.height);
			mChildren.RemoveAt(0);
			mChildren.Add(first);
		}
	}

	/// <summary>
	/// The items are laid out in one row, side by side.
	/// </summary>

	public override void AdjustGrid()
	{
		mIsDirty = false;

		int count = (mChildren != null) ? mChildren.Count : 0;
		mExpectedRows = (count > 0) ? 1 : 0;
		mExpectedColumns = count;

		float x = mMargin.x;

		for (int i = 0; i < count; ++i)
		{
			Vector2 size = CellSize(mChildren[i]);
			mChildren[i].relativeRect = new Rect(x, mMargin.y, size.x, size.y);
			x += size.x + mPadding.x;
		}
		if (count > 0) mWidgetWidth = CellSize(mChildren[0]).x + mPadding.x;
	}

	public override bool OnUpdate(bool dimensionsChanged)
	{
		bool changed = base.OnUpdate(dimensionsChanged);

		if (mGridOffset != 0f && mChildren != null && mChildren.Count > 0)
		{
			foreach (UIWidget child in mChildren)
			{
				Rect r = child.relativeRect;
				child.relativeRect = new Rect(r.x - mGridOffset, r.y, r.width, r.height);
			}

			// An item that has slid out of the strip goes round to the other end
			float width = region.calculatedWidth;
			if ((mGridOffset < 0f && mChildren[mChildren.Count - 1].relativeRect.x > width) ||
				(mGridOffset > 0f && mChildren[0].relativeRect.xMax < 0f))
			{
				OnValueChange();
			}
			// The items slid; the strip's own size is unchanged (its script rebuilds the items on
			// a size change: USMatchGameGridScript.OnUpdate).
		}
		return changed;
	}
}

/*
 * Computes a rectangle and an alpha for a UI element from those of its parent. Each edge is an
 * anchor that pairs a fraction of the parent's width or height with a pixel offset. The setters
 * only record anchors and raise a dirty flag. Update turns the anchors into the cached rectangle,
 * multiplies alpha by the parent's, decides visibility and reports whether anything changed. The
 * calculated* getters, rect and Contains read that cache, so they lag until Update runs after a
 * change.
 */
using UnityEngine;

public class UIRegion
{
	private enum AnchorType
	{
		Left,
		Right,
		Up,
		Down,
		Size
	}

	/// <summary>
	/// Edges are in parent coordinates where y grows downward, so bottom is the larger value and
	/// height is bottom minus top.
	/// </summary>
	private struct Rectangle
	{
		public float mLeft;

		public float mRight;

		public float mTop;

		public float mBottom;

		public float width
		{
			get
			{
				return this.mRight - this.mLeft;
			}
		}

		public float height
		{
			get
			{
				return this.mBottom - this.mTop;
			}
		}

		public void Set(float left, float right, float top, float bottom)
		{
			this.mLeft = left;
			this.mRight = right;
			this.mTop = top;
			this.mBottom = bottom;
		}

		public string ToString()
		{
			return this.mLeft + "  " + this.mRight + "   " + this.mTop + "  " + this.mBottom;
		}
	}

	private UIAnchor mRelativeLeft;

	private UIAnchor mRelativeTop;

	private UIAnchor mRelativeRight;

	private UIAnchor mRelativeBottom;

	private float mRelativeAlpha;

	private float mParentAlpha;

	private bool mDimsChanged;

	private UIRegion.Rectangle mRect;

	private float mAlpha;

	private bool mIsVisible;

	/// <summary>
	/// Set after an Update that was not scheduled, so the next Update counts as a change even if
	/// nothing moved.
	/// </summary>
	private bool mUnscheduled;

	private bool mFullScreenAdjust = true;

	public bool fullScreenAdjust
	{
		set
		{
			this.mFullScreenAdjust = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.mIsVisible;
		}
	}

	public bool isDirty
	{
		get
		{
			return this.mDimsChanged;
		}
	}

	public UIRegion()
	{
		// Fraction 0 for left and top and 1 for right and bottom, with no offsets, make a new
		// region cover its whole parent. Starting dirty makes the first Update compute the
		// rectangle.
		this.mRelativeLeft = new UIAnchor(0f, 0f);
		this.mRelativeTop = new UIAnchor(0f, 0f);
		this.mRelativeRight = new UIAnchor(1f, 0f);
		this.mRelativeBottom = new UIAnchor(1f, 0f);
		this.mRelativeAlpha = 1f;
		this.mParentAlpha = 1f;
		this.mDimsChanged = true;
		this.mAlpha = 1f;
		this.mIsVisible = false;
		this.mUnscheduled = false;
	}

	public void SetDirty()
	{
		this.mDimsChanged = true;
	}

	public void SetLeft(float relative, float absolute)
	{
		// The result of UIAnchor.Set is ORed in, so a setter that reports no change cannot clear a
		// flag that an earlier setter raised before the next Update.
		this.mDimsChanged |= this.mRelativeLeft.Set(relative, absolute);
	}

	public void SetTop(float relative, float absolute)
	{
		this.mDimsChanged |= this.mRelativeTop.Set(relative, absolute);
	}

	public void SetRight(float relative, float absolute)
	{
		this.mDimsChanged |= this.mRelativeRight.Set(relative, absolute);
	}

	public void SetBottom(float relative, float absolute)
	{
		this.mDimsChanged |= this.mRelativeBottom.Set(relative, absolute);
	}

	public void SetAlpha(float relative)
	{
		// Only the stored fraction is clamped to 0..1. Update recomputes the effective alpha and
		// compares it with the last value, so no dirty flag is needed here.
		this.mRelativeAlpha = Mathf.Clamp(relative, 0f, 1f);
	}

	public void SetRect(float x, float y, float w, float h)
	{
		// Places the region by pixel offsets alone, with all fractions 0, so it stops following
		// the parent's size. For example x 10 and w 50 give a left offset of 10 and a right offset
		// of 60.
		this.mDimsChanged |= this.mRelativeLeft.Set(0f, x);
		this.mDimsChanged |= this.mRelativeTop.Set(0f, y);
		this.mDimsChanged |= this.mRelativeRight.Set(0f, x + w);
		this.mDimsChanged |= this.mRelativeBottom.Set(0f, y + h);
	}

	public void SetRect(Rect r)
	{
		this.SetRect(r.xMin, r.yMin, r.width, r.height);
	}

	public float calculatedLeft
	{
		get
		{
			return this.mRect.mLeft;
		}
	}

	public float calculatedRight
	{
		get
		{
			return this.mRect.mRight;
		}
	}

	public float calculatedTop
	{
		get
		{
			return this.mRect.mTop;
		}
	}

	public float calculatedBottom
	{
		get
		{
			return this.mRect.mBottom;
		}
	}

	public float calculatedWidth
	{
		get
		{
			return this.mRect.width;
		}
	}

	public float calculatedHeight
	{
		get
		{
			return this.mRect.height;
		}
	}

	public float calculatedAlpha
	{
		get
		{
			return this.mAlpha;
		}
		set
		{
			this.mAlpha = value;
		}
	}

	public Rect rect
	{
		get
		{
			return new Rect(this.mRect.mLeft, this.mRect.mTop, this.mRect.width, this.mRect.height);
		}
	}

	public UIAnchor left
	{
		get
		{
			return this.mRelativeLeft;
		}
	}

	public UIAnchor right
	{
		get
		{
			return this.mRelativeRight;
		}
	}

	public UIAnchor top
	{
		get
		{
			return this.mRelativeTop;
		}
	}

	public UIAnchor bottom
	{
		get
		{
			return this.mRelativeBottom;
		}
	}

	public float alpha
	{
		get
		{
			return this.mRelativeAlpha;
		}
		set
		{
			this.SetAlpha(value);
		}
	}

	public bool Contains(Vector2 pos)
	{
		// Edges are inclusive: a point exactly on the right or bottom edge counts as inside.
		return !(pos.x < this.mRect.mLeft) && !(pos.y < this.mRect.mTop) && !(pos.x > this.mRect.mRight) && !(pos.y > this.mRect.mBottom);
	}

	/// <summary>
	/// Each edge is moved by its own argument: equal left and right (or top and bottom) move the
	/// region, different ones resize it.
	/// </summary>
	public void Adjust(float left, float top, float right, float bottom)
	{
		// Offsets shift cumulatively and fractions stay untouched, so calling this twice applies
		// the deltas twice.
		this.mRelativeLeft.mAbsolute += left;
		this.mRelativeTop.mAbsolute += top;
		this.mRelativeRight.mAbsolute += right;
		this.mRelativeBottom.mAbsolute += bottom;
		this.mDimsChanged = true;
	}

	public void AdjustForWindowLayout()
	{
		Vector4 padding = UIManager.Instance.padding;
		this.Adjust(padding.x, padding.y, padding.z, padding.w);
	}

	public void Update(UIRegion parent)
	{
		// This update is forced and marked unscheduled, so the next Update also reports a change.
		this.Update(parent, true, false);
	}

	public bool Update(Vector2 size, bool forceUpdate)
	{
		// A throwaway parent spans 0..size and keeps the default alpha 1, so only this region's
		// own alpha fraction applies.
		UIRegion parent = new UIRegion();
		parent.mRect.Set(0f, size.x, 0f, size.y);
		return this.Update(parent, forceUpdate, true);
	}

	public bool Update(UIRegion parent, bool forceUpdate, bool scheduledUpdate)
	{
		bool changed = forceUpdate || this.mUnscheduled;
		bool wasVisible = this.mIsVisible;
		this.mParentAlpha = parent.calculatedAlpha;
		// Effective alpha is the parent's effective alpha times this region's fraction, e.g. 0.5 ×
		// 0.8 = 0.4. Any difference from the last value counts as a change.
		float alpha = this.mParentAlpha * this.mRelativeAlpha;
		if (!object.Equals(this.mAlpha, alpha))
		{
			changed = true;
			this.mAlpha = alpha;
		}
		if (forceUpdate || this.mDimsChanged)
		{
			float width = parent.mRect.width;
			float height = parent.mRect.height;
			// Outside full screen, when the parent is exactly the screen size, fractions are taken
			// of the centre frame, whose size is a fraction of the screen. For example 0.8 of a
			// 1920-wide screen gives 1536. Offsets still start at the parent's left and top.
			if (!GameSettings.isFullScreen && this.mFullScreenAdjust && width == Screen.width && height == Screen.height)
			{
				width = UIManager.Instance.centerFrameRec.width * Screen.width;
				height = UIManager.Instance.centerFrameRec.height * Screen.height;
			}
			// Edge = parent edge + offset + fraction × parent size, with that product truncated to
			// an int. With parent left 100, width 400 and anchor (0.25, 10): 100 + 10 + 100 = 210.
			// Top and bottom work the same way from the parent's top.
			float left = parent.mRect.mLeft + this.mRelativeLeft.mAbsolute + (int)(this.mRelativeLeft.mRelative * width);
			float right = parent.mRect.mLeft + this.mRelativeRight.mAbsolute + (int)(this.mRelativeRight.mRelative * width);
			float top = parent.mRect.mTop + this.mRelativeTop.mAbsolute + (int)(this.mRelativeTop.mRelative * height);
			float bottom = parent.mRect.mTop + this.mRelativeBottom.mAbsolute + (int)(this.mRelativeBottom.mRelative * height);
			// An inverted pair collapses to zero width or height, which the visibility test below
			// treats as hidden.
			if (right < left)
			{
				right = left;
			}
			if (bottom < top)
			{
				bottom = top;
			}
			this.mDimsChanged = (!object.Equals(left, this.mRect.mLeft) || !object.Equals(right, this.mRect.mRight) || !object.Equals(top, this.mRect.mTop) || !object.Equals(bottom, this.mRect.mBottom));
			if (this.mDimsChanged)
			{
				this.mRect.Set(left, right, top, bottom);
			}
		}
		// The region is visible only if it overlaps the parent (touching edges count), has
		// positive width and height, and has an effective alpha above 0.001.
		bool nowVisible = !(this.mRect.mLeft > parent.mRect.mRight) && !(this.mRect.mRight < parent.mRect.mLeft) && !(this.mRect.mTop > parent.mRect.mBottom) && !(this.mRect.mBottom < parent.mRect.mTop) && this.mRect.mRight > this.mRect.mLeft && this.mRect.mBottom > this.mRect.mTop && this.mAlpha > 0.001f;
		// Counts as changed if the rectangle moved, visibility flipped, or the region is visible
		// and the update was forced, followed an unscheduled one, or changed alpha. Forcing or an
		// alpha change alone on a hidden region is not a change.
		changed = (this.mDimsChanged || wasVisible != nowVisible || (nowVisible && changed));
		this.mIsVisible = nowVisible;
		this.mDimsChanged = false;
		this.mUnscheduled = !scheduledUpdate;
		return changed;
	}

	private bool ToAnchor(Vector2 value, UIAnchor a)
	{
		a.mRelative = value.x;
		a.mAbsolute = value.y;
		return true;
	}

	public bool SerializeFrom(TreeNode node)
	{
		// Returns true when this region consumes the node's tag. Left, Right, Top and Bottom hold
		// (fraction, offset) and mark the region dirty.
		if (node.TagIs("Left") && this.ToAnchor(node.AsVector2(), this.mRelativeLeft))
		{
			return this.mDimsChanged = true;
		}
		if (node.TagIs("Right") && this.ToAnchor(node.AsVector2(), this.mRelativeRight))
		{
			return this.mDimsChanged = true;
		}
		if (node.TagIs("Top") && this.ToAnchor(node.AsVector2(), this.mRelativeTop))
		{
			return this.mDimsChanged = true;
		}
		if (node.TagIs("Bottom") && this.ToAnchor(node.AsVector2(), this.mRelativeBottom))
		{
			return this.mDimsChanged = true;
		}
		if (node.TagIs("Alpha"))
		{
			// Stored as read, without the 0..1 clamp that SetAlpha applies.
			this.mRelativeAlpha = node.AsFloat();
			return true;
		}
		return false;
	}

	public void SerializeTo(TreeNode root)
	{
		root.AddChild("Left", new Vector2(this.mRelativeLeft.mRelative, this.mRelativeLeft.mAbsolute));
		root.AddChild("Right", new Vector2(this.mRelativeRight.mRelative, this.mRelativeRight.mAbsolute));
		root.AddChild("Top", new Vector2(this.mRelativeTop.mRelative, this.mRelativeTop.mAbsolute));
		root.AddChild("Bottom", new Vector2(this.mRelativeBottom.mRelative, this.mRelativeBottom.mAbsolute));
		root.AddChild("Alpha", this.mRelativeAlpha);
	}

	public override string ToString()
	{
		return string.Concat(new object[]
		{
			"Left: ",
			this.calculatedLeft,
			" Right: ",
			this.calculatedRight,
			" Top: ",
			this.calculatedTop,
			" Bottom: ",
			this.calculatedBottom
		});
	}
}

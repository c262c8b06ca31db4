/*
 * Draws a window widget built from a skinned background, a titlebar strip carrying a label, and an
 * inner content region that child widgets lay out in. OnUpdate updates the background, titlebar
 * and title in that order, then insets the content region by the background face border and the
 * titlebar height. A left-button press chooses move or resize from where it lands, later mouse
 * moves apply the drag delta to the region, and release ends the movement. Skin, prefix, titlebar
 * height, resizability and back color round-trip through tree nodes, and other tags pass to the
 * title label.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generic window widget.
/// </summary>

public class UIWindow : UIFrame
{
	/// <summary>
	/// These are flag values: ResizeBoth is ResizeRight | ResizeBottom, so the bit tests in
	/// OnMouseMove match either edge alone or both together.
	/// </summary>
	protected enum Movement
	{
		None = 0,
		Move = 1,
		ResizeRight = 2,
		ResizeBottom = 4,
		ResizeBoth = 6,
	}
	
	protected Movement mMovement = Movement.None;
	protected UISubPicture mBackground = new UISubPicture();
	protected UISubPicture mTitlebar = new UISubPicture();
	protected UILabel mTitle = new UILabel();
	protected string mPrefix = "Window";
	protected UIRegion mContent = new UIRegion();
	protected float mTitleHeight = 20f;
	protected bool mResizable = true;
	
	public UIWindow ()
	{
		mBackground.parent = this;
		mTitlebar.parent = this;
		mTitle.parent = this;
		mTitle.shadow = true;
		alignment = TextAnchor.MiddleCenter;
		// Places the titlebar's bottom edge mTitleHeight units below the window's top, so the
		// titlebar forms a strip along the top edge.
		mTitlebar.region.SetBottom(0f, mTitleHeight);
	}
	
	public UISkin skin
	{
		get
		{
			return mBackground.skin;
		}
		set
		{
			// Face names come from the prefix, so the prefix "Window" selects "Window: Background"
			// and "Window: Titlebar".
			mBackground.Set(value, mPrefix + ": Background");
			mTitlebar.Set(value, mPrefix + ": Titlebar");
		}
	}
	
	public string prefix
	{
		get
		{
			return mPrefix;
		}
		set
		{
			mPrefix = value;
			// Reassigning the current skin reloads both faces under the new prefix.
			skin = mBackground.skin;
		}
	}
	
	public Color textColor { get { return mTitle.textColor; } set { mTitle.textColor = value; } }
	public Color backColor { get { return mBackground.backColor; } set { mBackground.backColor = value; mTitlebar.backColor = value; } }
	public UIFont font { get { return mTitle.font; } set { mTitle.font = value; } }
	public string text { get { return mTitle.text; } set { mTitle.text = value; } }
	public TextAnchor alignment { get { return mTitle.alignment; } set { mTitle.alignment = value; } }
	public bool shadow { get { return mTitle.shadow; } set { mTitle.shadow = value; } }
	public bool resizable { get { return mResizable; } set { mResizable = value; } }
	public override UIRegion subRegion { get { return mContent; } }
	
	public float titlebarHeight
	{
		get
		{
			return mTitleHeight;
		}
		set
		{
			if (mTitleHeight != value)
			{
				mTitleHeight = value;
				mTitlebar.region.SetBottom(0f, mTitleHeight);
				mTitlebar.SetDirty();
			}
		}
	}
	
	/// <summary>
	/// Keeps the left and top anchors and moves the right and bottom edges so the content area ends up
	/// exactly the given size.
	/// </summary>
	public void ResizeToFit (Vector2 size)
	{
		size = GetSizeForContent(size);
		UIAnchor left = region.left;
		UIAnchor top = region.top;
		region.right.Set(left.mRelative, left.mAbsolute + size.x);
		region.bottom.Set(top.mRelative, top.mAbsolute + size.y);
	}
	
	/// <summary>
	/// Adds the current frame overhead to a requested content size. A 300x200 window with 280x170
	/// content has an overhead of 20x30, so content of 400x300 needs a 420x330 window. The parent
	/// update runs first so the calculated sizes are current.
	/// </summary>
	public Vector2 GetSizeForContent (Vector2 size)
	{
		if (parent != null) Update(parent.region, false);
		float x = region.calculatedWidth - mContent.calculatedWidth;
		float y = region.calculatedHeight - mContent.calculatedHeight;
		return new Vector2(size.x + x, size.y + y);
	}

	public override void SetDirty ()
	{
		mBackground.SetDirty();
		mTitle.SetDirty();
		base.SetDirty();
	}

	public override void OnTextureChanged (Texture tex)
	{
		mBackground.OnTextureChanged(tex);
		mTitlebar.OnTextureChanged(tex);
		base.OnTextureChanged(tex);
	}

	public override bool OnUpdate (bool dimensionsChanged)
	{
		if (skin == null) skin = UIManager.Instance.defaultSkin;
		if (font == null) font = UIManager.Instance.defaultFont;
		
		// A background change counts as a dimension change for the titlebar and the content, while
		// the title follows only the titlebar's own result.
		dimensionsChanged |= mBackground.Update(mRegion, dimensionsChanged);
		bool titleBarChanged = mTitlebar.Update(mRegion, dimensionsChanged);
		mTitle.Update(mTitlebar.subRegion, titleBarChanged);
		
		if (dimensionsChanged)
		{
			UIFace face = mBackground.face;
			float bos = (face != null) ? face.border : 0f;
			// Negative borders count as zero, and the content top is at least the border. A
			// 20-unit titlebar with border 8 starts the content at 20, while a 4-unit titlebar
			// starts it at 8.
			if ( bos < 0f ) bos = 0f;
			float titleHeight = mTitlebar.region.calculatedHeight;
			if (titleHeight < bos) titleHeight = bos;
			mContent.SetTop(0f, titleHeight);
			mContent.SetBottom(1f, -bos);
			mContent.SetLeft(0f, bos);
			mContent.SetRight(1f, -bos);
		}
		// The content region updates on every call, not only when dimensions change.
		mContent.Update(mRegion, dimensionsChanged, true);
		return dimensionsChanged;
	}

	public override void OnFill (int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		if (mTitle.region.visible)
		{
			mTitle.OnFill(currentLayer, font, entries);
		}
	}

	public override void OnFill (int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		// Background vertices are added before the titlebar's.
		mBackground.OnFill(currentLayer, tex, verts);
		if (mTitlebar.region.visible) mTitlebar.OnFill(currentLayer, tex, verts);
	}

	public override bool OnMouseMove (Vector2 pos, Vector2 delta, bool dragging)
	{
		if (mMovement == Movement.Move)
		{
			Adjust(delta.x, delta.y, delta.x, delta.y);
		}
		else if (mMovement != Movement.None)
		{
			Vector2 change = Vector2.zero;
			// Resizing can't shrink the window below 100 wide or below the titlebar height (at
			// least 10) tall. At width 120, a -50 drag becomes -20, leaving a width of 100.
			Vector2 min = new Vector2(100f, mTitlebar.region.calculatedHeight);
			if (min.y < 10f) min.y = 10f;

			if ((mMovement & Movement.ResizeRight) != 0)
			{
				change.x = (mRegion.calculatedWidth + delta.x < min.x) ? min.x - mRegion.calculatedWidth : delta.x;
			}
			if ((mMovement & Movement.ResizeBottom) != 0)
			{
				change.y = (mRegion.calculatedHeight + delta.y < min.y) ? min.y - mRegion.calculatedHeight : delta.y;
			}
			// Adjust runs only when some change is left after clamping.
			float delt = change.x * change.x + change.y * change.y;
			if (delt > 0f) Adjust(0f, 0f, change.x, change.y);
		}
		// While moving or resizing, the base handler is skipped and the event is consumed.
		if (mMovement == Movement.None) base.OnMouseMove(pos, delta, dragging);
		return true;
	}

	public override bool OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if (key == KeyCode.Mouse0)
		{
			if (isDown)
			{
				UIFace face = mBackground.face;

				float bos = (face != null) ? face.border : 0f;
				// The resize grab zone along the right and bottom edges is the face border, at
				// least 8 units wide.
				if ( bos < 8f) bos = 8f;
				
				if (mResizable)
				{
					if (pos.x >= mRegion.calculatedRight - bos) mMovement |= Movement.ResizeRight;
					if (pos.y >= mRegion.calculatedBottom - bos) mMovement |= Movement.ResizeBottom;
				}
				// A press outside the resize edges starts a move only on the titlebar, or anywhere
				// when the titlebar height is zero.
				if (mMovement == Movement.None) if (mTitleHeight == 0f || mTitlebar.region.Contains(pos)) mMovement = Movement.Move;
			}
			else mMovement = Movement.None;
		}
		// Any active movement consumes the button event.
		if (mMovement != Movement.None) return true;
		return base.OnMouseButton(key, pos, isDown);
	}	

	public override bool OnSerializeFrom(TreeNode node)
	{
		if ( node.TagIs("Skin") )
		{
			skin = UIManager.Instance.GetSkin(node.AsString(), true);
			return true;
		}
		else if (node.TagIs("Prefix"))
		{
			prefix = node.AsString();
			return true;
		}
		else if (node.TagIs("Titlebar Height"))
		{
			titlebarHeight = node.AsFloat();
			return true;
		}
		else if (node.TagIs("Resizable"))
		{
			resizable = node.AsBool();
			return true;
		}
		else if (node.TagIs("Back Color"))
		{
			backColor = node.AsColor();
			return true;
		}
		// Unmatched tags go to the title label, which reports whether it used them.
		return mTitle.OnSerializeFrom(node);
	}

	public override void OnSerializeTo(TreeNode node)
	{
		if ( skin != null )
		{
			node.AddChild("Skin", skin.name);
		}
		// The prefix is written only when it differs from the default "Window", while the other
		// fields are always written.
		if (mPrefix != "Window") node.AddChild("Prefix", mPrefix);
		node.AddChild("Titlebar Height", mTitleHeight);
		node.AddChild("Resizable", mResizable);
		node.AddChild("Back Color", backColor);
		mTitle.OnSerializeTo(node);
	}
}

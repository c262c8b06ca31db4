using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple context menu with optional scroll area.
/// </summary>

public class UIContext : UIFrame
{
	protected UISkin		mSkin = UIManager.Instance.defaultSkin;
	protected UIFont		mFont = UIManager.Instance.defaultFont;
	protected UIFace		mFace;
	protected Color			mTextColor = new Color(1f, 1f, 1f, 1f);
	protected Color			mBackColor = new Color(1f, 1f, 1f, 1f);
	protected bool			mShadow = true;
	protected TextAnchor	mAlignment = TextAnchor.UpperLeft;
	protected bool			mIsDirty = false;
	protected float			mMinWidth = 0f;
	protected List<string>	mEntries = new List<string>();
	protected UISubPicture	mHighlight;
	protected Vector3		mAnchor = Vector3.zero;	// anchor point + 'up' offset
	protected Vector2		mSize = Vector2.zero;
	protected string		mText = string.Empty;

	public UIContext() { serializable = false; region.SetAlpha(0f); }

	/// <summary>
	/// Skin to use.
	/// </summary>

	public UISkin skin { get { return mSkin; } set { mSkin = value; SetDirty(); } }

	/// <summary>
	/// Face for the texture to be sliced up.
	/// </summary>

	public UIFace face { get { return mFace; } set { mFace = value; SetDirty(); } }

	/// <summary>
	/// Font to use for labels.
	/// </summary>

	public UIFont font { get { return mFont; } set { mFont = value; SetDirty(); } }

	/// <summary>
	/// Color to use for the label.
	/// </summary>

	public Color textColor { get { return mTextColor; } set { mTextColor = value; SetDirty(); } }

	/// <summary>
	/// Color to use for the background.
	/// </summary>

	public Color backColor { get { return mBackColor; } set { mBackColor = value; SetDirty(); } }

	/// <summary>
	/// Whether the label should have a drop-shadow applied to it.
	/// </summary>

	public bool shadow { get { return mShadow; } set { mShadow = value; SetDirty(); } }

	/// <summary>
	/// Text alignment.
	/// </summary>

	public TextAnchor alignment { get { return mAlignment; } set { mAlignment = value; SetDirty(); } }

	/// <summary>
	/// Minimum width.
	/// </summary>

	public float minWidth { get { return mMinWidth; } set { mMinWidth = value; SetDirty(); } }

	/// <summary>
	/// Anchor point (x,y) + vertical padding (z)
	/// </summary>

	public Vector3 anchor { get { return mAnchor; } set { mAnchor = value; SetDirty(); } }

	/// <summary>
	/// Last selection value.
	/// </summary>

	public string text { get { return mText; } }

	/// <summary>
	/// Reposition all entries.
	/// </summary>

	public void Reposition ()
	{
		// Rebuild first, because mSize is only recomputed by _Rebuild and the placement below
		// reads it.
		if (mIsDirty)
		{
			mIsDirty = false;
			_Rebuild();
		}

		Vector2 windowSize = UIManager.Instance.windowSize;

		// Open upwards when the menu would run past the bottom of the window and there is room
		// above the anchor minus the z padding. For example, window height 600, anchor y 550, z 20
		// and menu height 100: 650 > 600 and 550-20-100 = 430 > 0, so the menu starts at y 430.
		if (mAnchor.y + mSize.y > windowSize.y && mAnchor.y - mAnchor.z - mSize.y > 0f)
		{
			mRegion.SetRect(mAnchor.x, mAnchor.y - mAnchor.z - mSize.y, mSize.x, mSize.y);
		}
		else mRegion.SetRect(mAnchor.x, mAnchor.y, mSize.x, mSize.y);
		// Events are enabled only once the region has been placed.
		eventHandling = (uint)EventHandling.All;
	}

	/// <summary>
	/// Set the contents as dirty.
	/// </summary>

	override public void SetDirty ()
	{
		mIsDirty = true;
	}

	/// <summary>
	/// Clear the selection and all entries.
	/// </summary>

	public void ClearAllEntries ()
	{
		mText = string.Empty;
		mEntries.Clear();
		SetDirty();
	}

	public void AddEntry (string entry) { mEntries.Add(entry); SetDirty(); }

	/// <summary>
	/// Destroy existing widgets and create new ones.
	/// </summary>

	protected void _Rebuild ()
	{
		if (mFont == null || mSkin == null || mFace == null || mEntries == null || mEntries.Count == 0)
		{
			_RemoveAllWidgets();
			return;
		}

		// Since we're going to give our menu the focus, we should check this now before we remove all widgets.
		bool checkUpPurge = Mouse.Instance.IsButtonDown(Core.iMouse.Button0) || Mouse.Instance.IsButtonDown(Core.iMouse.Button1);
		
		if (checkUpPurge)
		{
			UIManager.Instance.GiveFocusTo(this);
		}
		_RemoveAllWidgets();

		// Determine the real highlight size
		UIFace highlight = mFace;
		UIFace newHighlight = mSkin.GetFace("Generic Highlight");
		// The content inset comes from the frame face border. The gap comes from the negated
		// highlight border. Both are clamped at zero. For example, border 4 and highlight border
		// -3 give ofs 4, grh 3 and extra 14.
		int ofs = highlight.border;
		int grh = -newHighlight.border;
		if (ofs < 0) ofs = 0;
		if (grh < 0) grh = 0;
		int extra	= ofs * 2 + grh * 2;

		float itemHeight = font.size;
		// One row of font.size + grh per entry, plus both insets and a trailing gap. With 3
		// entries, size 16, grh 3 and ofs 4: 3*19 + 8 + 3 = 68.
		float height = (mEntries.Count * (itemHeight + grh)) + (ofs * 2) + grh;
		float width = mMinWidth;
		int partWidth = Mathf.RoundToInt(width);

		for (int i = 0; i < mEntries.Count; ++i)
		{
			// The widest entry plus its horizontal padding wins, and minWidth is the floor.
			int entertWidth = font.GetSize(mEntries[i], 0, int.MaxValue) + extra;
			if (partWidth < entertWidth) partWidth = entertWidth;
		}
		width = partWidth;
		mSize.x = width;
		mSize.y = height;

		float cursorY = ofs;
		float itemWidth = width - (ofs * 2) - (grh * 2);
		// Labels are shifted up by half the gap so the text sits in the middle of the taller row.
		float pullrh = Mathf.Round((grh * 0.5f));

		// When the padding eats the whole width, mSize is still set but no widgets are created.
		if (itemWidth > 0f)
		{
			UISubPicture sub = this.AddWidget<UISubPicture>("_Background_");

			if (sub != null)
			{
				sub.skin = mSkin;
				sub.SetFace(mFace.name, false);
				sub.backColor = new Color(mBackColor.r, mBackColor.g, mBackColor.b, 1f);

				for (int i = 0; i < mEntries.Count; ++i)
				{
					UILabel lbl = sub.AddWidget<UILabel>(mEntries[i]);

					if (lbl != null)
					{
						lbl.region.SetRect(grh, cursorY - pullrh, itemWidth, grh + itemHeight);
						lbl.layer		= 1;
						lbl.shadow		= mShadow;
						lbl.alignment	= mAlignment;
						lbl.textColor	= mTextColor;
						lbl.font		= mFont;
						lbl.text		= mEntries[i];
						lbl.eventHandling = (uint)EventHandling.None;
					}
					cursorY += grh + itemHeight;
				}

				// Focus goes to the panel so that losing it later fires _OnFocus and fades the
				// menu out.
				UIManager.Instance.GiveFocusTo(sub);

				USEventListener listener = sub.AddScript<USEventListener>();
                
                listener.onMouseButton = new USEventListener.OnMouseButtonDelegate(_OnMouseButton);
				listener.onMouseMove = new USEventListener.OnMouseMoveDelegate(_OnMouseMove);
				listener.onFocus = new USEventListener.OnFocusDelegate(_OnFocus);
			}
		}
	}

	/// <summary>
	/// Listen for events that happen in our sub-panel.
	/// </summary>

	public void _OnFocus (UIWidget widget, bool hasFocus)
	{
		// Fade only on loss. OnFocus(false) then keeps focus if the mouse focus is on one of our
		// children.
		if (!hasFocus) this.AddScript<USFadeOut>();
		OnFocus(false);
	}

	protected void _OnMouseMove (UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		UISubPicture sub = widget as UISubPicture;

		if (sub != null && sub.skin != null)
		{
			foreach (UIWidget w in widget.children)
			{
				// If the mouse is hovering over the child, we might need to create a new highlight widget
				if (w != mHighlight && w.region.Contains(pos))
				{
					UIRegion childRegion	= w.subRegion;
					UIRegion subRegion		= sub.subRegion;
					// The child's top relative to the panel's top is where the highlight band
					// starts.
					float ofs = childRegion.calculatedTop - subRegion.calculatedTop;

					mHighlight = sub.AddWidget<UISubPicture>("_Highlight_");

					if (mHighlight != null)
					{
						mHighlight.eventHandling = (uint)EventHandling.None;
						mHighlight.skin = sub.skin;
						mHighlight.SetFace("Generic Highlight", true);
						mHighlight.region.SetTop(0f, ofs);
						mHighlight.region.SetBottom(0f, ofs + childRegion.calculatedHeight);
					}
					break;
				}
			}
		}
	}

	protected void _OnMouseButton (UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		// Click event is consumed by the highlighter, so we need to test it here
		if (key == Core.iMouse.Button0 && !isDown && widget.children != null)
		{
			foreach (UIWidget w in widget.children)
			{
				if (w != mHighlight && w.region.Contains(pos))
				{
					if (w is UILabel)
					{
						mText = (w as UILabel).text;
						OnValueChange();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// When the skin changes, the widgets need to be recreated.
	/// </summary>

	override public void OnTextureChanged (Texture tex)
	{
		// Only a change to our own skin texture forces a rebuild.
		if (skin != null && tex == skin.texture) SetDirty();
		base.OnTextureChanged(tex);
	}

	/// <summary>
	/// If nothing in the menu has the focus, clear all widgets.
	/// </summary>

	override public bool OnFocus (bool hasFocus)
	{
		if (!hasFocus)
		{
			UIWidget focused = UIManager.Instance.mouseFocusWidget;
			// Focus counts as kept while the mouse-focus widget is a direct child of this menu.
			hasFocus = (focused != null && focused.parent == this);
		}
		return base.OnFocus(hasFocus);
	}
}

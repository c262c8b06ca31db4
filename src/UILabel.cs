using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single block of text drawn with one of the UI fonts.
/// </summary>

public class UILabel : UIWidget
{
	protected string mText = string.Empty;
	// The default font from the start: editable areas fill and mark their text by this field
	// (UIEditableArea.cs:57,66).
	protected UIFont mFont = UIManager.Instance != null ? UIManager.Instance.defaultFont : null;
	protected Color mTextColor = Color.white;
	protected Color mShadowColor = Color.black;
	protected bool mShadow = false;
	protected bool mWordWrap = false;
	protected TextAnchor mAlignment = TextAnchor.MiddleLeft;
	protected float mHorizontalPadding = 0f;
	protected float mVerticalPadding = 0f;
	protected string mDefaultText = string.Empty;
	protected bool mAllowTrim = false;
	protected Vector2 mContentOffset = Vector2.zero;
	protected bool mHideOverflow = false;

	public virtual string text
	{
		get { return (mAllowTrim && mText != null) ? mText.Trim() : mText; }
		set
		{
			if (mText != value)
			{
				mText = value;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Text as the layout gave it, kept when the shown text changes.
	/// </summary>

	public string defaultText { get { return mDefaultText; } }

	/// <summary>
	/// Whether the text is read without its leading and trailing white space.
	/// </summary>

	public void AllowTrim(bool allow)
	{
		mAllowTrim = allow;
	}

	/// <summary>
	/// Font used by the label; the UI manager's default font until one is set.
	/// </summary>

	public UIFont font
	{
		get
		{
			if (mFont == null && UIManager.Instance != null) mFont = UIManager.Instance.defaultFont;
			return mFont;
		}
		set
		{
			if (mFont != value)
			{
				// Both the old font's queue and the new one's are rebuilt
				SetDirty();
				mFont = value;
				SetDirty();
			}
		}
	}

	public Color textColor
	{
		get { return mTextColor; }
		set { if (mTextColor != value) { mTextColor = value; SetDirty(); } }
	}

	public Color shadowColor
	{
		get { return mShadowColor; }
		set { if (mShadowColor != value) { mShadowColor = value; SetDirty(); } }
	}

	public bool shadow
	{
		get { return mShadow; }
		set { if (mShadow != value) { mShadow = value; SetDirty(); } }
	}

	public virtual bool wordWrap
	{
		get { return mWordWrap; }
		set { if (mWordWrap != value) { mWordWrap = value; SetDirty(); } }
	}

	public TextAnchor alignment
	{
		get { return mAlignment; }
		set { if (mAlignment != value) { mAlignment = value; SetDirty(); } }
	}

	/// <summary>
	/// Space kept between the region's edges and the text.
	/// </summary>

	public float horizontalPadding
	{
		get { return mHorizontalPadding; }
		set { if (mHorizontalPadding != value) { mHorizontalPadding = value; SetDirty(); } }
	}

	public float verticalPadding
	{
		get { return mVerticalPadding; }
		set { if (mVerticalPadding != value) { mVerticalPadding = value; SetDirty(); } }
	}

	/// <summary>
	/// Shift of the text inside the region (scrolling text moves it); with hideOverflow the text is
	/// clipped to the region.
	/// </summary>
	public Vector2 contentOffset
	{
		get { return mContentOffset; }
		set { if (mContentOffset != value) { mContentOffset = value; SetDirty(); } }
	}

	public bool hideOverflow
	{
		get { return mHideOverflow; }
		set { if (mHideOverflow != value) { mHideOverflow = value; SetDirty(); } }
	}

	public override void SetDirty()
	{
		UIFont f = font;
		if (f != null) OnDirty(f);
	}

	/// <summary>
	/// Queue the text for drawing with this label's font on this label's layer.
	/// </summary>

	public override void OnFill(int currentLayer, UIFont givenFont, List<UITextQueue.Entry> entries)
	{
		if (currentLayer != layer || givenFont == null || givenFont != font) return;
		if (string.IsNullOrEmpty(mText)) return;

		Rect rect = region.rect;

		UITextQueue.Entry entry = new UITextQueue.Entry();
		entry.text = mText;
		entry.textColor = mTextColor;
		entry.textColor.a *= region.calculatedAlpha;
		entry.shadowColor = mShadowColor;
		entry.shadowColor.a *= region.calculatedAlpha;
		entry.shadow = mShadow;
		entry.rect = new Rect(rect.xMin + mHorizontalPadding + mContentOffset.x, rect.yMin + mVerticalPadding + mContentOffset.y,
			rect.width - mHorizontalPadding * 2f, rect.height - mVerticalPadding * 2f);
		entry.clipRect = mHideOverflow ? rect : entry.rect;
		entry.alignment = mAlignment;
		entry.wordWrap = mWordWrap;
		entry.type = UITextQueue.TextType.Label;
		entry.widget = this;
		entries.Add(entry);
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Text")) { text = mDefaultText = node.AsString().Replace("\\n", "\n"); return true; }
		if (node.TagIs("Font")) { font = UIManager.Instance.GetFont(node.AsString()); return true; }
		if (node.TagIs("Text Color")) { textColor = node.AsColor(); return true; }
		if (node.TagIs("Shadow")) { shadow = node.AsBool(); return true; }
		if (node.TagIs("Shadow Color")) { shadowColor = node.AsColor(); return true; }
		if (node.TagIs("Word Wrap")) { wordWrap = node.AsBool(); return true; }
		if (node.TagIs("Horizontal Padding")) { horizontalPadding = node.AsFloat(); return true; }
		if (node.TagIs("Vertical Padding")) { verticalPadding = node.AsFloat(); return true; }

		if (node.TagIs("Alignment"))
		{
			// A label is a single line: only the horizontal part of the alignment counts
			string s = node.AsString();
			if (StringUtility.EndsWith(s, "Right")) alignment = TextAnchor.MiddleRight;
			else if (StringUtility.EndsWith(s, "Center")) alignment = TextAnchor.MiddleCenter;
			else alignment = TextAnchor.MiddleLeft;
			return true;
		}
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		if (mFont != null && mFont != UIManager.Instance.defaultFont) node.AddChild("Font", mFont.name);
		if (!string.IsNullOrEmpty(mText)) node.AddChild("Text", mText);
		node.AddChild("Text Color", mTextColor);
		node.AddChild("Shadow", mShadow);
		node.AddChild("Shadow Color", mShadowColor);
		node.AddChild("Word Wrap", mWordWrap);
		if (mHorizontalPadding != 0f) node.AddChild("Horizontal Padding", mHorizontalPadding);
		if (mVerticalPadding != 0f) node.AddChild("Vertical Padding", mVerticalPadding);

		if (mAlignment == TextAnchor.MiddleRight) node.AddChild("Alignment", "Right");
		else if (mAlignment == TextAnchor.MiddleCenter) node.AddChild("Alignment", "Center");
		else node.AddChild("Alignment", "Left");
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editable in-game text field, a wrapper around UILabel to provide editing. Input handling is actually inside the label itself.
/// </summary>

public class UIEditableArea : UILabel
{
	protected bool mHasFocus = false;
	protected float mCursorFlashSpeed = 1f; // How fast the cursor flashes. 1 = 1 second up, 1 second down
	protected Color mSelectionColor = new Color(1f, 0.667f, 0.161f, 0.5f);
	protected Color mCursorColor = new Color(1f, 1f, 1f, 1f);
	protected int mMaxChar = 128;

	public UIEditableArea() { wordWrap = false; alignment = TextAnchor.UpperLeft; }

	/// <summary>
	/// How many characters are allowed in the text area.
	/// </summary>

	public int maxChar { get { return mMaxChar; } set { mMaxChar = value; } }

	/// <summary>
	/// Text selection color.
	/// </summary>

	public Color selectionColor { get { return mSelectionColor; } set { if (mSelectionColor != value) { mSelectionColor = value; } } }

	/// <summary>
	/// Text cursor color.
	/// </summary>

	public Color cursorColor { get { return mCursorColor; } set { if (mCursorColor != value) { mCursorColor = value; } } }

	/// <summary>
	/// How fast is the cursor's flash speed.
	/// </summary>

	public float cursorFlashSpeed { get { return mCursorFlashSpeed; } set { if (mCursorFlashSpeed != value) { mCursorFlashSpeed = value; } } }

	/// <summary>
	/// The control id the UI manager gives the keyboard to while the field has the focus.
	/// </summary>

	protected override void OnInit()
	{
		controlID = UIManager.Instance.nextControlId;
	}

	/// <summary>
	/// Mark the cached draw buffers as dirty.
	/// </summary>

	override public void SetDirty()
	{
		OnDirty(mFont);
	}

	/// <summary>
	/// Fill the draw queues.
	/// </summary>

	override public void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		if (currentLayer == layer && font == mFont)
		{
			UITextQueue.Entry entry = new UITextQueue.Entry();
			entry.textColor		= mTextColor;
			// Fade the text with the region's computed alpha.
			entry.textColor.a	*= mRegion.calculatedAlpha;
		
			// Raised by a quarter of the font size to line up with the editor's text baseline.
			Rect rect = new Rect(region.rect.xMin + horizontalPadding, region.rect.yMin + verticalPadding - mFont.size * 0.25f, region.rect.width, region.rect.height);

			entry.rect			= rect;
			entry.shadow		= mShadow;
			entry.text			= mText;
			entry.alignment		= mAlignment;

			// The active text editor decides the alignment while editing
			TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), controlID);
			if (editor != null) entry.alignment = editor.style.alignment;

			entry.widget		= this;
			entry.wordWrap		= wordWrap;
			entry.clipOutflow	= true;
			entry.hideOverflow	= false;
			entry.clipRect		= region.rect;
			entry.type			= UITextQueue.TextType.Input;
			entry.characterLimit = mMaxChar;
			entries.Add(entry);
		}
	}

	/// <summary>
	/// Serialization.
	/// </summary>

	override public bool OnSerializeFrom(TreeNode node)
	{
		if (base.OnSerializeFrom(node))
		{
			// The field always stays UpperLeft, whatever alignment was serialized.
			if (node.TagIs("Alignment"))	alignment = TextAnchor.UpperLeft;
			return true;
		}
		else if (node.TagIs("Character Limit"))	 mMaxChar		= node.AsInt();
		else if (node.TagIs("Selection Color"))	 selectionColor		= node.AsColor();
		else if (node.TagIs("Cursor Color"))	 mCursorColor		= node.AsColor();
		else if (node.TagIs("Cursor Flash Speed"))mCursorFlashSpeed = node.AsFloat();
		return false;
	}

	override public void OnSerializeTo(TreeNode node)
	{
		base.OnSerializeTo(node);
		node.AddChild("Selection Color",	mSelectionColor);
		node.AddChild("Cursor Color",		mCursorColor);
		node.AddChild("Character Limit",	mMaxChar);
		node.AddChild("Cursor Flash Speed", mCursorFlashSpeed);
	}

	/// <summary>
	/// Whether the label should response to keyboard input.
	/// </summary>

	override public bool OnFocus(bool hasFocus)
	{
		bool retVal = base.OnFocus(hasFocus);

		if (hasFocus)
		{
			// On focus the on-screen keyboard opens with the current text. SetText receives the
			// result.
			Keyboard.Instance.SetTouchKeyboard(TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.ASCIICapable), new Keyboard.OnText(SetText));
		}

		return retVal;
	}

	protected void SetText(string text)
	{
		this.text = text;
		// A simulated Return commits the text typed on the on-screen keyboard.
		OnKey(Core.iKeyboard.Return, true);
	}
}

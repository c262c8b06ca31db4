using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draw queue of the text drawn with one font on one layer.
/// </summary>

public class UITextQueue
{
	public enum TextType
	{
		Label,
		Input,
	}

	public struct Entry
	{
		public string text;
		public Rect rect;
		public Rect clipRect;
		public Color textColor;
		public Color shadowColor;
		public bool shadow;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool clipOutflow;
		public bool hideOverflow;
		public int characterLimit;
		public TextType type;
		public UIWidget widget;
	}

	UIFont mFont;
	List<Entry> mEntries = new List<Entry>();
	GUIStyle mStyle = new GUIStyle();
	bool mDirty = true;

	public UITextQueue(UIFont font)
	{
		mFont = font;
	}

	public UIFont font { get { return mFont; } }

	public List<Entry> entries { get { return mEntries; } }

	public void SetDirty()
	{
		mDirty = true;
	}

	/// <summary>
	/// Refill the entries if the queue is dirty.
	/// </summary>

	public void Fill(int currentLayer, UILayer.FillLabels fill)
	{
		if (mDirty)
		{
			mDirty = false;
			mEntries.Clear();
			fill(currentLayer, mFont, mEntries);
		}
	}

	/// <summary>
	/// Draw every entry. Input entries are drawn as text areas under the widget's control ID,
	/// and what the user types there goes back into the widget's text.
	/// </summary>

	public void Draw()
	{
		if (mEntries.Count == 0) return;

		if (mFont != null) mStyle.font = mFont.font;

		foreach (Entry e in mEntries)
		{
			if (string.IsNullOrEmpty(e.text) && e.type == TextType.Label) continue;

			mStyle.alignment = e.alignment;
			mStyle.wordWrap = e.wordWrap;
			mStyle.clipping = (e.clipOutflow || e.hideOverflow) ? TextClipping.Clip : TextClipping.Overflow;

			if (e.type == TextType.Input && e.widget is UILabel)
			{
				UILabel label = (UILabel)e.widget;
				mStyle.normal.textColor = e.textColor;
				string text = GUI.TextArea(e.rect, e.text ?? string.Empty, e.characterLimit, mStyle);
				// The field whose control id has the keyboard (UIManager.cs:1812-1842) takes the keys typed
				// where the text area has not taken them itself.
				if (label.controlID != 0 && label.controlID == GUIUtility.keyboardControl && text == (e.text ?? string.Empty))
				{
					if (Input.GetKeyDown(KeyCode.Backspace) && Input.inputString.IndexOf('\b') < 0 && text.Length > 0) text = text.Substring(0, text.Length - 1);
					foreach (char c in Input.inputString)
					{
						if (c == '\b') text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
						else if (c != '\n' && c != '\r' && (e.characterLimit <= 0 || text.Length < e.characterLimit)) text += c;
					}
				}
				if (text != e.text) label.text = text;
				continue;
			}

			if (e.shadow)
			{
				mStyle.normal.textColor = e.shadowColor;
				GUI.Label(new Rect(e.rect.x + 1f, e.rect.y + 1f, e.rect.width, e.rect.height), e.text, mStyle);
			}
			mStyle.normal.textColor = e.textColor;
			GUI.Label(e.rect, e.text, mStyle);
		}
	}
}

/*
 * Single-line editable text field built on the label. It keeps the text, a horizontal scroll
 * window [mStart, mEnd) of the characters that fit the region, and a selection given by an anchor
 * (mSelectionStart) and a caret (mSelectionEnd). OnUpdate gathers typed characters from
 * Input.inputString, while navigation, deletion and focus come through OnKey, the mouse handlers
 * and OnFocus. Edits end in OnFinishInput, which places the caret and scrolls the window. The
 * text-layer OnFill draws the visible slice and recomputes mEnd, and the texture OnFill on layer +
 * 1 draws the highlight or caret, so scrolling decisions rely on mEnd from the most recent fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEditableLabel : UILabel
{
  /// <summary>
  /// Time.time after which OnUpdate next toggles the caret; each toggle pushes it forward by
  /// mCursorFlashSpeed seconds.
  /// </summary>
  protected float mNextCursorFlashTime;
  protected bool mHasFocus;
  /// <summary>
  /// Anchor and caret of the selection; either may be the larger, so code that edits or draws
  /// orders them first, and equal values mean a bare caret.
  /// </summary>
  protected int mSelectionStart;
  protected int mSelectionEnd;
  /// <summary>
  /// Index of the first visible character and one past the last; mEnd is recomputed on each text
  /// fill of this label's layer from mStart and the region width.
  /// </summary>
  public int mStart;
  public int mEnd;
  protected bool mSelectOnFocus;
  protected bool mSelectAll;
  protected bool mMoveCursorToEnd;
  /// <summary>
  /// Set after a frame that consumed typed input; the next update only buffers input into
  /// mSavedInput and clears the flag, so insertions happen at most every other frame without
  /// dropping characters.
  /// </summary>
  private bool mInputRead;
  protected bool mIsSecure;
  protected float mCursorFlashSpeed = 0.6f;
  protected Color mSelectionColor = new Color(1f, 0.667f, 0.161f, 0.5f);
  protected Color mCursorColor = new Color(1f, 1f, 1f, 1f);
  protected int mMaxChar = 500;
  protected bool mCursorVisible = true;
  /// <summary>
  /// Cleared when a multi-character string is inserted and set again at the end of every OnUpdate.
  /// </summary>
  protected bool mAddInputString = true;
  /// <summary>
  /// Filtered characters waiting to be inserted at the selection.
  /// </summary>
  private string mStrInput = string.Empty;
  /// <summary>
  /// Raw input buffered during a skipped frame and prepended to the next frame's input.
  /// </summary>
  private string mSavedInput = string.Empty;
  

  public UIEditableLabel()
  {
    this.mWordWrap = false;
  }

  public bool selectOnFocus
  {
    get
    {
      return this.mSelectOnFocus;
    }
    set
    {
      this.mSelectOnFocus = value;
    }
  }

  public override bool wordWrap
  {
    get
    {
      return base.wordWrap;
    }
    // The setter writes false whatever value it is given, keeping the label on one line like the
    // constructor does.
    set
    {
      base.wordWrap = false;
    }
  }

  public int maxChar
  {
    get
    {
      return this.mMaxChar;
    }
    set
    {
      this.mMaxChar = value;
    }
  }

  public override string text
  {
    get
    {
      // With right-to-left UI the getter returns a reformatted string, while edits and indices in
      // this class work on mText directly.
      if (UIManager.Instance.isRTL)
        return UnicodeText.FormatString(base.text);
      return base.text;
    }
    set
    {
      // Assigning the same string does nothing, so the selection survives; any real change
      // collapses the selection to 0 below, and callers such as OnFinishInput put the caret back
      // afterwards.
      if (!(this.mText != value))
        return;
      this.mText = value;
      // Resets scrolling when the window start lies past the new end, e.g. mStart 5 with new text
      // "abc" becomes 0; null counts as empty.
      if (this.mStart > (value ?? string.Empty).Length)
        this.mStart = 0;
      // Only marks the label for redraw while the region is visible (alpha above zero).
      if ((double) this.region.calculatedAlpha > 0.0)
        this.SetDirty();
      this.mSelectionEnd = 0;
      this.mSelectionStart = 0;
    }
  }

  public string selection
  {
    get
    {
      // Returns the selected text whichever way it was made: anchor 7 and caret 3 give
      // Substring(3, 4).
      if (this.mSelectionStart > this.mSelectionEnd)
        return this.mText.Substring(this.mSelectionEnd, this.mSelectionStart - this.mSelectionEnd);
      return this.mText.Substring(this.mSelectionStart, this.mSelectionEnd - this.mSelectionStart);
    }
  }

  public Color selectionColor
  {
    get
    {
      return this.mSelectionColor;
    }
    set
    {
      if (!(this.mSelectionColor != value))
        return;
      this.mSelectionColor = value;
      // The highlight is only drawn while focused, so an unfocused label needs no redraw.
      if (!this.mHasFocus)
        return;
      this.SetDirty();
    }
  }

  public Color cursorColor
  {
    get
    {
      return this.mCursorColor;
    }
    set
    {
      if (!(this.mCursorColor != value))
        return;
      this.mCursorColor = value;
    }
  }

  public float cursorFlashSpeed
  {
    get
    {
      return this.mCursorFlashSpeed;
    }
    set
    {
      if (this.mCursorFlashSpeed == (double) value)
        return;
      this.mCursorFlashSpeed = value;
    }
  }

  public void SetParent(UIWidget parent)
  {
    this.mParent = parent;
  }

  public void SelectAll()
  {
    this.mSelectionStart = 0;
    this.mSelectionEnd = string.IsNullOrEmpty(this.mText) ? 0 : this.mText.Length;
	// Only the overlay layer one above the text layer holds the highlight, so the text batch is
	// not rebuilt.
	this.OnDirty(this.layer + 1, (Texture) null);
  }

  public override void SetDirty()
  {
    // Marks both the text batch for this font and the overlay layer holding caret and highlight.
    this.OnDirty(this.mFont);
	this.OnDirty(this.layer + 1, (Texture) null);
  }

  /// <summary>
  /// Converts a point to a character index using font widths. Left-aligned text counts how many
  /// characters from mStart fit between the left edge and the point; otherwise it counts backwards
  /// from mEnd across the distance to the right edge. Example: left edge 100, pos.x 130, mStart 2
  /// and 10-pixel characters give width 30, three characters, index 5.
  /// </summary>
  protected virtual int _GetIndexAt(Vector2 pos)
  {
    if (this.alignment == TextAnchor.MiddleLeft)
    {
      if (pos.x <= (double) this.region.calculatedLeft)
        return 0;
      int widthFromLeft = Mathf.RoundToInt(pos.x - this.region.calculatedLeft);
      return this.mStart + this.font.CountChar(this.mText, widthFromLeft, this.mStart, int.MaxValue, false);
    }
    // A point at or past the right edge maps to the end of the visible window.
    if (pos.x >= (double) this.region.calculatedRight)
      return this.mEnd;
    int widthFromRight = Mathf.RoundToInt(this.region.calculatedRight - pos.x);
    return this.mEnd - this.font.CountChar(this.mText, widthFromRight, this.mStart, this.mEnd, true);
  }

  /// <summary>
  /// Places the caret at the point, then widens the selection to the space-delimited word around
  /// the anchor. Example: "foo bar baz" at index 5 gives textBefore "foo b" (last space 3, start 4)
  /// and textAfter "ar baz" (space at 2, end 7), selecting "bar". With no later space the word runs
  /// to the end of the text.
  /// </summary>
  private void _HighlightWord(Vector2 position)
  {
    this._MoveCursorTo(this._GetIndexAt(position));
    string textBefore = this.mText.Substring(0, this.mSelectionStart);
    string textAfter = this.mText.Substring(this.mSelectionStart);
    int wordStart = textBefore.LastIndexOf(' ') + 1;
    int wordEnd = textAfter.IndexOf(' ');
    if (wordEnd < 0)
    {
      wordEnd = this.mText.Length;
    }
    else
    {
      wordEnd += this.mSelectionStart;
    }
    this.mSelectionStart = wordStart;
    this.mSelectionEnd = wordEnd;
  }

  /// <summary>
  /// Moves the caret to index, clamped to the text length. Without Shift the anchor moves too; with
  /// Shift only the caret moves, extending the selection. It also scrolls: an index left of the
  /// window becomes the new mStart, and one right of mEnd sets mStart so the characters that end at
  /// the index and fit the region width stay visible.
  /// </summary>
  protected virtual void _MoveCursorTo(int index)
  {
    // With no font or no text the call leaves all state unchanged.
    if (this.mFont == null || string.IsNullOrEmpty(this.mText))
      return;
    if (index > this.mText.Length)
      index = this.mText.Length;
    bool shiftHeld = Keyboard.Instance.IsKeyDown(KeyCode.LeftShift) || Keyboard.Instance.IsKeyDown(KeyCode.RightShift);
    bool anchorMoved = false;
    if (!shiftHeld)
    {
      anchorMoved = index != this.mSelectionStart;
      this.mSelectionStart = index;
    }
    if (index < this.mStart)
    {
      this.mSelectionEnd = index;
      this.mStart = index;
      this.SetDirty();
    }
    else if (index > this.mEnd)
    {
      // Example: a region 100 pixels wide, 10-pixel characters and index 25 give 10 fitting
      // characters and mStart 15.
      int fittingChars = this.font.CountChar(this.mText, Mathf.RoundToInt(this.mRegion.calculatedWidth), 0, index, true);
      this.mSelectionEnd = index;
      this.mStart = index - fittingChars;
      this.SetDirty();
    }
    else if (index != this.mSelectionEnd || anchorMoved)
      this.mSelectionEnd = index;
    this.SetDirty();
  }

  /// <summary>
  /// Only records the request; OnUpdate applies it once the text is non-empty, so a request made on
  /// empty text waits for text to arrive.
  /// </summary>
  public void MoveCursorToEnd()
  {
    this.mMoveCursorToEnd = true;
  }

  /// <summary>
  /// Per-frame work while focused: toggles the caret on its timer, collects typed characters and
  /// replaces the selection with them, then applies any pending move to the end. Always returns
  /// false.
  /// </summary>
  public override bool OnUpdate(bool dimensionsChanged)
  {
    bool hasNewInput = false;
    if (this.mHasFocus)
    {
      if ((double) Time.time > this.mNextCursorFlashTime)
      {
        this.mNextCursorFlashTime = Time.time + this.mCursorFlashSpeed;
        this.CursorFlash();
      }
      if (this.mInputRead)
      {
        // Alternate frame: input is saved rather than inserted, and gets prepended next time.
        this.mSavedInput += Input.inputString;
        this.mInputRead = false;
      }
      else
      {
        string s = this.mSavedInput + Input.inputString;
        this.mSavedInput = string.Empty;
        if (!string.IsNullOrEmpty(s))
        {
          foreach (char ch in s)
          {
            // Backspace, newline, carriage return, tab and vertical tab are dropped here;
            // Backspace editing goes through OnKey and OnChar instead.
            if (ch != "\b"[0] && ch != "\n"[0] && (ch != "\r"[0] && ch != "\t"[0]) && ch != "\v"[0])
            {
              this.mStrInput += ch;
              hasNewInput = true;
            }
          }
        }
        if (hasNewInput)
        {
          hasNewInput = false;
          int start;
          int end;
          // Orders anchor and caret so the typed text replaces the selected range whichever
          // direction it was dragged.
          if (this.mSelectionEnd < this.mSelectionStart)
          {
            start = this.mSelectionEnd;
            end = this.mSelectionStart;
          }
          else
          {
            start = this.mSelectionStart;
            end = this.mSelectionEnd;
          }
          s = this.mStrInput;
          this.mStrInput = string.Empty;
          // Marks the frame as consumed even when insertion is blocked below, so the following
          // frame only buffers.
          this.mInputRead = true;
          if (!string.IsNullOrEmpty(s) && this.mAddInputString)
          {
            // Multi-character input blocks further insertion until the flag is reset at the end of
            // this update.
            if (s.Length > 1)
              this.mAddInputString = false;
            if (string.IsNullOrEmpty(this.mText))
            {
              this.text = s;
              this.OnFinishInput(start + s.Length);
            }
            else
            {
              // Example: "hello" with range 1..3 and input "X" becomes "h" + "X" + "lo" = "hXlo",
              // and the caret goes to 2, right after the insert.
              string textBefore = this.mText.Substring(0, start);
              string textAfter = this.mText.Substring(end);
              this.text = textBefore + s + textAfter;
              this.OnFinishInput(start + s.Length);
            }
          }
        }
      }
    }
    // Runs after insertion so a queued move to the end lands after any newly typed text.
    if (this.mMoveCursorToEnd && !string.IsNullOrEmpty(this.mText))
    {
      this._MoveCursorTo(this.mText.Length);
      this.mMoveCursorToEnd = false;
    }
    // Re-enabled on every update, so the block set above lasts one frame at most.
    this.mAddInputString = true;
    return false;
  }

  /// <summary>
  /// Draws one quad on the overlay layer (layer + 1, no texture) while focused and the caret is
  /// shown. With a selection it is a highlight in the selection colour across the visible part.
  /// With an empty selection it is a caret bar cursorSize pixels wide in the cursor colour.
  /// </summary>
  public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
  {
    if (currentLayer != this.layer + 1 || !(tex == null) || !this.mHasFocus || !this.mCursorVisible)
      return;
    Color color = this.mSelectionColor;
    color.a *= this.mRegion.calculatedAlpha;
    UIQueue.Vertex vertex = new UIQueue.Vertex();
    int selStart = 0;
    int selEnd = 0;
    float xLeft;
    float xRight = 0.0f;
    if (this.mSelectionEnd < this.mSelectionStart)
    {
      selStart = this.mSelectionEnd;
      selEnd = this.mSelectionStart;
    }
    else
    {
      selStart = this.mSelectionStart;
      selEnd = this.mSelectionEnd;
    }
    if (this.alignment == TextAnchor.MiddleLeft)
    {
      // For left-aligned text the start x comes from GUIStyle.GetCursorPixelPosition on the
      // visible prefix from mStart; a start before the window is clamped to mStart at the left
      // edge, and the end is clamped to mEnd.
      if (selStart > this.mStart)
      {
        GUIStyle guiStyle = new GUIStyle();
        guiStyle.font = this.font.font;
        GUIContent content = new GUIContent();
        content.text = this.mText.Substring(this.mStart, selStart - this.mStart);
        Vector2 pixelPosition = guiStyle.GetCursorPixelPosition(this.region.rect, content, selStart - this.mStart);
        xLeft = pixelPosition.x;
      }
      else
      {
        selStart = this.mStart;
        xLeft = this.region.calculatedLeft;
      }
      if (selEnd > this.mEnd)
        selEnd = this.mEnd;
      if (selStart == selEnd)
      {
        xRight = xLeft + this.font.cursorSize;
        color = this.mCursorColor;
        color.a *= this.mRegion.calculatedAlpha;
      }
      else
        xRight = xLeft + this.font.GetSize(this.mText, selStart, selEnd);
    }
    else
    {
      // For right-aligned text x is the right edge minus the width of the text from the selection
      // start to mEnd; a start at or past mEnd sits on the right edge.
      if (selStart < this.mEnd)
        xLeft = this.region.calculatedRight - this.font.GetSize(this.mText, selStart, this.mEnd);
      else
      {
        selEnd = this.mEnd;
        xLeft = this.region.calculatedRight;
      }
      if (selStart < this.mStart)
        selStart = this.mStart;
      if (selStart == selEnd)
      {
        xRight = xLeft + this.font.cursorSize;
        color = this.mCursorColor;
        color.a *= this.mRegion.calculatedAlpha;
      }
      else
        xRight = xLeft + this.font.GetSize(this.mText, selStart, selEnd);
    }
    // The quad is vertically centred on the region and one font line high; e.g. top 0, height 40
    // and size 20 give y from 10 to 30.
    float y1 = this.mRegion.calculatedTop + this.mRegion.calculatedHeight / 2f;
    float y2 = y1 - (float) this.mFont.size / 2f;
    float y3 = y1 + (float) this.mFont.size / 2f;
    // Clips the quad at the region's right edge; a left edge at or beyond it is pulled back 1
    // pixel so the caret stays visible.
    if ((double) xRight > (double) this.mRegion.calculatedRight)
      xRight = this.mRegion.calculatedRight;
    if ((double) xLeft >= (double) this.mRegion.calculatedRight)
      xLeft = this.mRegion.calculatedRight - 1f;
    vertex.color = color;
    // Corners are added in the order (left, y2), (left, y3), (right, y3), (right, y2).
    vertex.pos = new Vector3(xLeft, y2, 0.0f);
    verts.Add(vertex);
    vertex.pos = new Vector3(xLeft, y3, 0.0f);
    verts.Add(vertex);
    vertex.pos = new Vector3(xRight, y3, 0.0f);
    verts.Add(vertex);
    vertex.pos = new Vector3(xRight, y2, 0.0f);
    verts.Add(vertex);
  }

  /// <summary>
  /// Text pass for this label's layer and font: falls back to the manager's default font,
  /// recomputes mEnd as mStart plus the characters fitting the region width, and queues only that
  /// visible slice. Example: mStart 3 with ten fitting characters gives mEnd 13 and draws
  /// mText[3..13).
  /// </summary>
  public override void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
  {
    if (this.mFont == null)
      this.mFont = UIManager.Instance.defaultFont;
    if (currentLayer != this.layer || font != this.mFont)
      return;
    this.mEnd = this.mStart + font.CountChar(this.mText, Mathf.RoundToInt(this.region.calculatedWidth), this.mStart, int.MaxValue, false);
    UITextQueue.Entry entry = new UITextQueue.Entry();
    entry.textColor = this.mTextColor;
    entry.textColor.a *= this.mRegion.calculatedAlpha;
    entry.shadowColor = this.mTextColor;
    entry.shadowColor.a *= this.mRegion.calculatedAlpha;
    entry.rect = this.region.rect;
    entry.shadow = this.mShadow;
    entry.text = string.IsNullOrEmpty(this.mText) ? string.Empty : this.mText.Substring(this.mStart, this.mEnd - this.mStart);
    entry.type = UITextQueue.TextType.Label;
    entry.characterLimit = this.mMaxChar;
    entry.alignment = this.mAlignment;
    entries.Add(entry);
  }

  /// <summary>
  /// When the base class handles a node, an Alignment tag is reread: any value ending in "Right"
  /// becomes MiddleRight and every other becomes MiddleLeft, the two cases the index and drawing
  /// code distinguish. Selection and cursor colours are read only when the base did not handle the
  /// node, and the method returns false for them.
  /// </summary>
  public override bool OnSerializeFrom(TreeNode node)
  {
    if (base.OnSerializeFrom(node))
    {
      if (node.TagIs("Alignment"))
      {
        if (StringUtility.EndsWith(node.AsString(), "Right"))
          this.alignment = TextAnchor.MiddleRight;
        else
          this.alignment = TextAnchor.MiddleLeft;
      }
      return true;
    }
    if (node.TagIs("Selection Color"))
      this.selectionColor = node.AsColor();
    else if (node.TagIs("Cursor Color"))
      this.mCursorColor = node.AsColor();
    return false;
  }

  public override void OnSerializeTo(TreeNode node)
  {
    base.OnSerializeTo(node);
    node.AddChild("Selection Color", this.mSelectionColor);
    node.AddChild("Cursor Color", this.mCursorColor);
  }

  /// <summary>
  /// Dragging with the left button moves only the caret, so the anchor set by the press stays put
  /// and the selection follows the mouse; the event is reported as handled.
  /// </summary>
  public override bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
  {
    if (dragging && Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
    {
      int indexAt = this._GetIndexAt(pos);
      if (this.mSelectionEnd != indexAt)
      {
        this.mSelectionEnd = indexAt;
        this.mCursorVisible = true;
        this.SetDirty();
      }
    }
    base.OnMouseMove(pos, delta, dragging);
    return true;
  }

  /// <summary>
  /// A press on non-empty text either performs the one-shot select-all armed by OnFocus or, with
  /// the left button, places the caret; on empty text the select-all stays armed.
  /// </summary>
  public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
  {
    if (isDown && !string.IsNullOrEmpty(this.mText))
    {
      if (this.mSelectAll)
      {
        this.SelectAll();
        this.mSelectAll = false;
      }
      else if (key == KeyCode.Mouse0)
        this._MoveCursorTo(this._GetIndexAt(pos));
    }
    base.OnMouseButton(key, pos, isDown);
    return true;
  }

  /// <summary>
  /// Double-clicking with the left button selects the word under the pointer and shows the caret.
  /// </summary>
  public override bool OnDoubleClick(KeyCode key, Vector2 pos)
  {
    if (key == KeyCode.Mouse0)
    {
      this._HighlightWord(pos);
      this.mCursorVisible = true;
    }
    base.OnDoubleClick(key, pos);
    return true;
  }

  /// <summary>
  /// Text longer than maxChar is cut back first, on presses and releases alike, and the caret is
  /// queued for the end. Example: maxChar 5 and "abcdefg" become "abcde"; a negative maxChar turns
  /// the cut off.
  /// </summary>
  public override bool OnKey(KeyCode key, bool isDown)
  {
    if (this.maxChar >= 0 && this.mText.Length > this.maxChar)
    {
      this.text = this.mText.Substring(0, this.maxChar);
      this.MoveCursorToEnd();
    }
    if (isDown)
    {
      bool windowsKeyHeld = Keyboard.Instance.IsKeyDown(KeyCode.LeftWindows) || Keyboard.Instance.IsKeyDown(KeyCode.RightWindows);
      // Home and End go to 0 and int.MaxValue, which _MoveCursorTo clamps to the length. Left/Up
      // and Right/Down step the caret by one, or jump to an end while a Windows key is held, and
      // extend the selection with Shift. Return and Enter presses are ignored, and other keys go
      // to OnChar, which acts only on Delete and Backspace.
      if (key == KeyCode.Home)
        this._MoveCursorTo(0);
      else if (key == KeyCode.End)
        this._MoveCursorTo(int.MaxValue);
      else if (key == KeyCode.LeftArrow || key == KeyCode.UpArrow)
        this._MoveCursorTo((this.mSelectionEnd <= 0 ? 0 : (!windowsKeyHeld ? this.mSelectionEnd - 1 : 0)));
      else if (key == KeyCode.RightArrow || key == KeyCode.DownArrow)
        this._MoveCursorTo(windowsKeyHeld ? int.MaxValue : this.mSelectionEnd + 1);
      else if (key != KeyCode.Return && key != KeyCode.KeypadEnter)
        this.OnChar(key);
    }
    else if (key == KeyCode.Escape)
      UIManager.Instance.RemoveFocusFrom(this);
    // Any key event shows the caret again.
    this.mCursorVisible = true;
    base.OnKey(key, isDown);
    return true;
  }

  /// <summary>
  /// Gaining focus opens the touch keyboard with the current text and routes its result to SetText,
  /// arms select-all for the next click when selectOnFocus is on, and hides the caret with the
  /// flash time set to now, so the next update toggles it visible at once.
  /// </summary>
  public override bool OnFocus(bool hasFocus)
  {
    if (hasFocus)
    {
      Keyboard.Instance.SetTouchKeyboard(TouchScreenKeyboard.Open(this.text, TouchScreenKeyboardType.Default, false, false, this.mIsSecure), new Keyboard.OnText(this.SetText));
      if (this.mSelectOnFocus)
        this.mSelectAll = true;
      this.mCursorVisible = false;
      this.mNextCursorFlashTime = Time.time;
    }
    this.mHasFocus = hasFocus;
    this.SetDirty();
    base.OnFocus(hasFocus);
    return true;
  }

  /// <summary>
  /// Receives the touch keyboard's text, replaces the label's text, and sends a Return release to
  /// this label and to its parent.
  /// </summary>
  protected virtual void SetText(string inputText)
  {
    this.text = inputText;
    this.OnKey(KeyCode.Return, false);
    this.parent.OnKey(KeyCode.Return, false);
  }

  /// <summary>
  /// Blinking only happens with an empty selection, so a highlight does not flicker; only the
  /// overlay layer is redrawn.
  /// </summary>
  protected void CursorFlash()
  {
    if (this.mSelectionEnd != this.mSelectionStart)
      return;
    this.mCursorVisible = !this.mCursorVisible;
    this.OnDirty(this.layer + 1, (Texture) null);
  }

  /// <summary>
  /// Removes each '\n' one at a time, e.g. "a\nb\n" becomes "ab".
  /// </summary>
  protected void _RemoveNewlineChar(ref string input)
  {
    while (input.Contains("\n"))
      input = input.Remove(input.IndexOf('\n'), 1);
  }

  /// <summary>
  /// Collapses the selection to index left and, when that lies outside the last drawn window,
  /// scrolls so the window ends there: left 30 with 12 characters fitting the width counted
  /// backwards gives mStart 18.
  /// </summary>
  protected void OnFinishInput(int left)
  {
    if (left < this.mStart || left > this.mEnd)
    {
      this.mStart = left - this.font.CountChar(this.mText, Mathf.RoundToInt(this.mRegion.calculatedWidth), 0, left, true);
    }
    this.mSelectionEnd = this.mSelectionStart = left;
  }

  /// <summary>
  /// A selection is removed whole. With a bare caret, Backspace removes the character before it and
  /// Delete the one after, and neither changes anything at the start or end respectively. Example:
  /// "abc" with the caret at 1 and Backspace gives "bc" with the caret at 0.
  /// </summary>
  protected void OnChar(KeyCode key)
  {
    int start;
    int end;
    if (this.mSelectionEnd < this.mSelectionStart)
    {
      start = this.mSelectionEnd;
      end = this.mSelectionStart;
    }
    else
    {
      start = this.mSelectionStart;
      end = this.mSelectionEnd;
    }
    if (key == KeyCode.Delete || key == KeyCode.Backspace)
    {
      if (start == end)
      {
        if (key == KeyCode.Backspace)
        {
          if (start > 0)
            --start;
        }
        else if (end < this.mText.Length)
          ++end;
      }
      string textBefore = this.mText.Substring(0, start);
      string textAfter = this.mText.Substring(end);
      this.text = textBefore + textAfter;
      this.OnFinishInput(start);
    }
  }
  
  /// <summary>
  /// Right-to-left aware editing on the range left..right, with both ends adjusted by reference.
  /// For Backspace or Delete at a bare caret, when the next character is right-to-left or a symbol
  /// and the previous one is right-to-left or absent, the keys swap direction: Backspace removes
  /// the character after the caret and Delete the one before. Otherwise the caret first moves past
  /// a following run of non-RTL, non-space characters when it follows RTL text or starts the text.
  /// With a non-empty range only the caret is set to left.
  /// </summary>
  private void ProssessRTL(KeyCode key, ref int left, ref int right)
  {
    if (key == KeyCode.Backspace || key == KeyCode.Delete)
    {
      string textBefore = this.mText.Substring(0, left);
      string textAfter = this.mText.Substring(right);
      
      if (left == right)
      {
        if (textAfter.Length > 0 && (UnicodeText.IsRightToLeft(textAfter[0]) || UnicodeText.IsSymbol(textAfter[0])) && (textBefore.Length == 0 || textBefore.Length > 0 && UnicodeText.IsRightToLeft(textBefore[textBefore.Length - 1])))
        {
          if (key == KeyCode.Backspace)
          {
            if (right < this.mText.Length)
              ++right;
          }
          else if (left > 0)
            --left;
        }
        else
        {
          if ((textBefore.Length == 0 || textBefore.Length > 0 && UnicodeText.IsRightToLeft(textBefore[textBefore.Length - 1])) && textAfter.Length > 0)
          {
            for (int index = 0; index < textAfter.Length; ++index)
            {
              if (UnicodeText.IsRightToLeft(textAfter[index]) || textAfter[index] == ' ')
                break;
              
              ++left;
              ++right;
            }
          }
          
          if (key == KeyCode.Backspace)
          {
            if (left > 0)
              --left;
          }
          else if (right < this.mText.Length)
            ++right;
        }
        
        textBefore = this.mText.Substring(0, left);
        textAfter = this.mText.Substring(right);
        this.text = textBefore + textAfter;
      }
      
      this.OnFinishInput(left);
    }
    else
    {
      // Insertion reads pending and current input, marks the frame consumed, and blocks
      // multi-character input the same way OnUpdate does.
      string textBefore = this.mText.Substring(0, left);
      string textAfter = this.mText.Substring(right);
      string s = this.mStrInput + Input.inputString;
      this.mStrInput = string.Empty;
      this.mInputRead = true;
      if (!string.IsNullOrEmpty(s) && this.mAddInputString)
      {
        if (s.Length > 1)
          this.mAddInputString = false;
        foreach (char current in s)
        {
          // Right-to-left characters and symbols are prepended to the text before the caret; if
          // that text ends in a non-RTL run, left and right first step back over the run so the
          // insertion goes before it.
          if (UnicodeText.IsRightToLeft(current) || UnicodeText.IsSymbol(current))
          {
            if (textBefore.Length > 0 && !UnicodeText.IsRightToLeft(textBefore[textBefore.Length - 1]))
            {
              int length = textBefore.Length;
              while (length > 0)
              {
                if (UnicodeText.IsRightToLeft(textBefore[--length]))
                  break;

                --left;
                --right;
              }
              
              textBefore = this.mText.Substring(0, left);
              textAfter = this.mText.Substring(right);
            }
            
            textBefore = s + textBefore;
          }
          else
          {
            // For other characters, a run of special symbols or spaces right after the caret is
            // lifted into temp in reversed order and later put back before the new text. The run
            // is kept in place when it ends at a right-to-left character or ordinary symbol. mText
            // is then written directly, bypassing the setter, and left advances to the next
            // right-to-left character, stepping back over symbols (and numbers when the input is a
            // letter) just before it.
            string temp = string.Empty;
            
            if (textAfter.Length > 0)
            {
              if (UnicodeText.IsSpecialSymbol(textAfter[0]) || textAfter[0] == ' ')
              {
                for (int index = 0; index < textAfter.Length; ++index)
                {
                  if (UnicodeText.IsSpecialSymbol(textAfter[index]) || textAfter[index] == ' ')
                    temp = textAfter[index] + temp;
                  else
                  {
                    if (UnicodeText.IsRightToLeft(textAfter[index]) || (UnicodeText.IsSymbol(textAfter[index]) && !UnicodeText.IsSpecialSymbol(textAfter[index])))
                      temp = string.Empty;
                    break;
                  }
                }

                textAfter = textAfter.Substring(temp.Length);
                mText = textBefore + textAfter;
                
                for (int index = 0; index < textAfter.Length; ++index)
                {
                  if (UnicodeText.IsRightToLeft(textAfter[index]))
                  {
                    while (index > 0)
                    {
                      --index;
                      
                      if (UnicodeText.IsSymbol(textAfter[index]) || (UnicodeText.IsNumber(textAfter[index]) && UnicodeText.IsLetter(current)))
                        --left;
                      else
                        break;
                    }
                    
                    break;
                  }

                  ++left;
                }
                
                // Clamps the new caret at 0 and collapses the range onto it.
                left = right = Mathf.Max(left, 0);
                
                textBefore = this.mText.Substring(0, left);
                textAfter = this.mText.Substring(right);
              }
            }
            
            textBefore = textBefore + temp + s;
            
            // The caret moves past the inserted character and the moved run.
            ++left;
            left += temp.Length;
          }
          
          this.text = textBefore + textAfter;
        }
        this.OnFinishInput(left);
      }
    }
  }
}

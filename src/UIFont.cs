/*
 * Wraps a Unity Font in a GUIStyle to measure text in whole pixels: the width of a substring, how
 * many characters fit a pixel width, and wrapped height. The editable label uses these to scroll
 * and to map points to indices.
 */
using UnityEngine;

public class UIFont
{
  private GUIStyle mStyle = new GUIStyle();
  private GUIContent mContent = new GUIContent();
  private int mCursorSize = 2;
  private Font mFont;
  private string mName;

  public UIFont()
  {
    this.mName = string.Empty;
  }

  public string name
  {
    get
    {
      return this.mName;
    }
    set
    {
      this.mName = value;
    }
  }

  public Font font
  {
    get
    {
      return this.mFont;
    }
    set
    {
      if (!(this.mFont != value))
        return;
      this.mFont = value;
      // Keeps the style and name in step with the font; a null font clears the name.
      this.mStyle.font = value;
      if (this.mFont != null)
        this.mName = this.mFont.name;
      else
        this.mName = string.Empty;
    }
  }

  /// <summary>
  /// Line height of the style, which callers use as the font's pixel size.
  /// </summary>
  public float size
  {
    get
    {
      return this.mStyle.lineHeight;
    }
  }

  public int cursorSize
  {
    get
    {
      return this.mCursorSize;
    }
    set
    {
      this.mCursorSize = value;
    }
  }

  /// <summary>
  /// Width of text[start..end): end is clamped to the length and a reversed range gives 0. Each '1'
  /// is measured as 'k'. The slice is measured with "a" appended, and the width of "a" alone is
  /// subtracted.
  /// </summary>
  public int GetSize(string text, int start = 0, int end = int.MaxValue)
  {
    if (string.IsNullOrEmpty(text))
      return 0;
    if (end > text.Length)
      end = text.Length;
    if (end - start < 0)
      return 0;
    string slice = text.Substring(start, end - start);
    char[] chArray = slice.ToCharArray();
    for (int index = 0; index < end - start; ++index)
    {
      if (chArray[index] == '1')
        chArray[index] = 'k';
    }
    slice = new string(chArray);
    this.mContent.text = slice + "a";
    int paddedWidth = (int) this.mStyle.CalcSize(this.mContent).x;
    this.mContent.text = "a";
    int aWidth = (int) this.mStyle.CalcSize(this.mContent).x;
    return paddedWidth - aWidth;
  }

  /// <summary>
  /// Counts characters whose running width stays within width, walking forward from start or, when
  /// inReverse, backward from end (clamped to the length). It stops at the first character that
  /// overflows. Example: width 25 and 10-pixel characters give 2.
  /// </summary>
  public int CountChar(string text, int width, int start, int end, bool inReverse)
  {
    if (string.IsNullOrEmpty(text))
      return 0;
    int count = 0;
    int totalWidth = 0;
    int charWidth = 0;
    if (end > text.Length)
      end = text.Length;
    if (inReverse)
    {
      while (end > start)
      {
        char ch = text[--end];
        this.mContent.text = ch.ToString();
        // A lone space is measured as the width of "a a" minus two widths of "a".
        if (this.mContent.text == " ")
        {
          this.mContent.text = "a";
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x;
          this.mContent.text = "a a";
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x - charWidth * 2;
        }
        else
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x;
        totalWidth += charWidth;
        if (totalWidth <= width)
          ++count;
        else
          break;
      }
    }
    else
    {
      while (start < end)
      {
        char ch = text[start++];
        this.mContent.text = ch.ToString();
        if (this.mContent.text == " ")
        {
          this.mContent.text = "a";
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x;
          this.mContent.text = "a a";
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x - charWidth * 2;
        }
        else
          charWidth = (int) this.mStyle.CalcSize(this.mContent).x;
        totalWidth += charWidth;
        if (totalWidth <= width)
          ++count;
        else
          break;
      }
    }
    return count;
  }

  /// <summary>
  /// Measures height with wrapping forced on, then restores the style's previous setting so later
  /// measurements are unaffected.
  /// </summary>
  public float GetHeight(string text, float width)
  {
    this.mContent.text = text;
    bool wordWrap = this.mStyle.wordWrap;
    this.mStyle.wordWrap = true;
    float height = this.mStyle.CalcHeight(this.mContent, width);
    this.mStyle.wordWrap = wordWrap;
    return height;
  }
}

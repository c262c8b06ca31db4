using System.Collections.Generic;
using System.Text;

/// <summary>
/// Character tests and helpers for text that mixes right-to-left scripts (Hebrew, Arabic) with
/// left-to-right text.
/// </summary>

public static class UnicodeText
{
	/// <summary>
	/// Whether the character belongs to a right-to-left script.
	/// </summary>

	public static bool IsRightToLeft(char c)
	{
		return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
	}

	/// <summary>
	/// Punctuation or symbol, which takes the direction of the text around it.
	/// </summary>

	public static bool IsSymbol(char c)
	{
		return char.IsPunctuation(c) || char.IsSymbol(c);
	}

	/// <summary>
	/// Sentence punctuation, which stays with the word before it.
	/// </summary>

	public static bool IsSpecialSymbol(char c)
	{
		return c == '.' || c == ',' || c == '!' || c == '?' || c == ':' || c == ';';
	}

	public static bool IsNumber(char c)
	{
		return char.IsDigit(c);
	}

	public static bool IsLetter(char c)
	{
		return char.IsLetter(c);
	}

	/// <summary>
	/// Turn text from the order it is typed in into the order it is shown in: right-to-left
	/// text reads from the right, while runs of left-to-right letters and digits inside it keep
	/// their own order. Text without right-to-left characters is returned as it is.
	/// </summary>

	public static string FormatString(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;

		bool hasRTL = false;
		foreach (char c in text)
		{
			if (IsRightToLeft(c)) { hasRTL = true; break; }
		}
		if (!hasRTL) return text;

		// Split into runs: left-to-right letters and digits, or anything else
		List<string> runs = new List<string>();
		List<bool> ltr = new List<bool>();
		int start = 0;

		for (int i = 1; i <= text.Length; ++i)
		{
			if (i == text.Length || IsLeftToRight(text[i]) != IsLeftToRight(text[start]))
			{
				runs.Add(text.Substring(start, i - start));
				ltr.Add(IsLeftToRight(text[start]));
				start = i;
			}
		}

		StringBuilder sb = new StringBuilder(text.Length);

		for (int i = runs.Count - 1; i >= 0; --i)
		{
			if (ltr[i]) sb.Append(runs[i]);
			else
			{
				char[] chars = runs[i].ToCharArray();
				System.Array.Reverse(chars);
				sb.Append(chars);
			}
		}
		return sb.ToString();
	}

	static bool IsLeftToRight(char c)
	{
		return !IsRightToLeft(c) && (char.IsLetter(c) || char.IsDigit(c));
	}

	/// <summary>
	/// Cut a title to maxLength characters and mark the cut with "...".
	/// </summary>

	public static string TitleShortener(string title, int maxLength)
	{
		if (title == null || title.Length <= maxLength) return title;
		return title.Substring(0, maxLength) + "...";
	}
}

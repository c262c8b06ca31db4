using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One glyph of a bitmap font: where it sits in the font's texture (UVs), how it is placed
/// against the cursor, and its kerning against the characters that can come before it. The
/// bitmap font widgets copy a glyph for each character they lay out and set its vertex rect.
/// </summary>

public class AsciBitMapFont
{
	public char id;

	// Texture coordinates of the glyph (v runs upwards)
	public Rect UVs;

	// Where the glyph is drawn, set by the widget laying out the text
	public Rect vertex;

	public float width;
	public float height;
	public float xOffset;
	public float yOffset;
	public float xAdvance;

	// Kerning amount by the character before this one
	Dictionary<char, float> mKerning;

	public AsciBitMapFont()
	{
	}

	public AsciBitMapFont(AsciBitMapFont other)
	{
		id = other.id;
		UVs = other.UVs;
		vertex = other.vertex;
		width = other.width;
		height = other.height;
		xOffset = other.xOffset;
		yOffset = other.yOffset;
		xAdvance = other.xAdvance;
		mKerning = other.mKerning;
	}

	/// <summary>
	/// Extra horizontal offset of this glyph when it follows the given character.
	/// </summary>

	public float GetKerning(char previous)
	{
		float amount;
		if (mKerning != null && mKerning.TryGetValue(previous, out amount)) return amount;
		return 0f;
	}

	public void AddKerning(char previous, float amount)
	{
		if (mKerning == null) mKerning = new Dictionary<char, float>();
		mKerning[previous] = amount;
	}
}

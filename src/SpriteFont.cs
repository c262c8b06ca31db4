using System.Collections.Generic;

/// <summary>
/// Bitmap font read from a font description file: its line height and a glyph per character.
/// </summary>

public class SpriteFont
{
	Dictionary<char, AsciBitMapFont> mGlyphs = new Dictionary<char, AsciBitMapFont>();

	// Distance from one line of text to the next
	public float LineHeight;

	// Size of the font's texture in pixels
	public float textureWidth = 1f;
	public float textureHeight = 1f;

	/// <summary>
	/// Glyph of the given character, or null if the font has none.
	/// </summary>

	public AsciBitMapFont GetAsciBitMapFont(char c)
	{
		AsciBitMapFont glyph;
		return mGlyphs.TryGetValue(c, out glyph) ? glyph : null;
	}

	public void AddGlyph(AsciBitMapFont glyph)
	{
		mGlyphs[glyph.id] = glyph;
	}
}

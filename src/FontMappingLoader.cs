using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads bitmap font descriptions and keeps them by file name. A description is text in the
/// common bitmap-font layout, one record a line:
///   common lineHeight=20 scaleW=256 scaleH=256
///   char id=65 x=2 y=4 width=10 height=14 xoffset=0 yoffset=3 xadvance=11
///   kerning first=65 second=86 amount=-1
/// </summary>

public class FontMappingLoader
{
	static FontMappingLoader mInstance;

	Dictionary<string, SpriteFont> mFonts = new Dictionary<string, SpriteFont>();

	public static FontMappingLoader GetInstance()
	{
		if (mInstance == null) mInstance = new FontMappingLoader();
		return mInstance;
	}

	/// <summary>
	/// Font read from the given file, or null if it has not been loaded.
	/// </summary>

	public SpriteFont GetSpriteFont(string fontFile)
	{
		SpriteFont font;
		if (fontFile != null && mFonts.TryGetValue(fontFile, out font)) return font;
		return null;
	}

	/// <summary>
	/// Read the font description in the asset and keep it under the file's name. A file already
	/// loaded is not read again.
	/// </summary>

	public void Load(TextAsset asset, string fontFile)
	{
		if (asset == null || fontFile == null || mFonts.ContainsKey(fontFile)) return;
		mFonts.Add(fontFile, Parse(asset.text));
	}

	static SpriteFont Parse(string text)
	{
		SpriteFont font = new SpriteFont();
		List<float[]> kernings = new List<float[]>();

		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();
			int space = line.IndexOf(' ');
			if (space < 0) continue;

			string kind = line.Substring(0, space);
			Dictionary<string, string> values = ReadValues(line.Substring(space + 1));

			if (kind == "common")
			{
				font.LineHeight = Number(values, "lineHeight");
				font.textureWidth = Mathf.Max(1f, Number(values, "scaleW"));
				font.textureHeight = Mathf.Max(1f, Number(values, "scaleH"));
			}
			else if (kind == "char")
			{
				AsciBitMapFont glyph = new AsciBitMapFont();
				glyph.id = (char)(int)Number(values, "id");

				float x = Number(values, "x");
				float y = Number(values, "y");
				glyph.width = Number(values, "width");
				glyph.height = Number(values, "height");
				glyph.xOffset = Number(values, "xoffset");
				glyph.yOffset = Number(values, "yoffset");
				glyph.xAdvance = Number(values, "xadvance");

				// Texture rows count from the top, texture coordinates from the bottom
				glyph.UVs = new Rect(x / font.textureWidth, 1f - (y + glyph.height) / font.textureHeight,
					glyph.width / font.textureWidth, glyph.height / font.textureHeight);
				font.AddGlyph(glyph);
			}
			else if (kind == "kerning")
			{
				kernings.Add(new float[] { Number(values, "first"), Number(values, "second"), Number(values, "amount") });
			}
		}

		// Kerning pairs are kept by the second character of the pair
		foreach (float[] k in kernings)
		{
			AsciBitMapFont second = font.GetAsciBitMapFont((char)(int)k[1]);
			if (second != null) second.AddKerning((char)(int)k[0], k[2]);
		}
		return font;
	}

	static Dictionary<string, string> ReadValues(string text)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();

		foreach (string pair in text.Split(' '))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0) values[pair.Substring(0, eq)] = pair.Substring(eq + 1).Trim('"');
		}
		return values;
	}

	static float Number(Dictionary<string, string> values, string key)
	{
		string s;
		float f;
		if (values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return 0f;
	}
}

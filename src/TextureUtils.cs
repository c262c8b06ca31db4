using UnityEngine;

public static class TextureUtils
{
	/// <summary>
	/// Moves each pixel towards its grey (by weighted brightness) by amount, 0 (unchanged) to 1
	/// (all grey), in place.
	/// </summary>
	public static void MakeGreyScale(Texture2D texture, float amount)
	{
		if (texture == null) return;

		Color[] pixels = texture.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			Color p = pixels[i];
			float grey = 0.299f * p.r + 0.587f * p.g + 0.114f * p.b;
			pixels[i] = new Color(p.r + (grey - p.r) * amount, p.g + (grey - p.g) * amount, p.b + (grey - p.b) * amount, p.a);
		}
		texture.SetPixels(pixels);
		texture.Apply();
	}
}

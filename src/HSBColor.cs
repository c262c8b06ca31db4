using UnityEngine;

/// <summary>
/// A colour as hue, saturation and brightness (each 0 to 1) with alpha.
/// </summary>
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float range = max - min;

		h = 0f;
		if (range > 0f)
		{
			if (max == color.r)
				h = (color.g - color.b) / range;
			else if (max == color.g)
				h = 2f + (color.b - color.r) / range;
			else
				h = 4f + (color.r - color.g) / range;
			h /= 6f;
			if (h < 0f) h += 1f;
		}
		s = max > 0f ? range / max : 0f;
		b = max;
		a = color.a;
	}
}

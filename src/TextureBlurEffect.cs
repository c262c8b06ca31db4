using UnityEngine;

/// <summary>
/// Blurs the main texture of this object's renderer while enabled (a box blur of the given
/// radius on a copy) and puts the original back when disabled.
/// </summary>
public class TextureBlurEffect : MonoBehaviour
{
	public int radius = 2;

	private Texture2D mOriginal;

	void OnEnable()
	{
		Renderer target = GetComponent<Renderer>();
		if (target == null || target.material == null)
		{
			return;
		}
		mOriginal = target.material.mainTexture as Texture2D;
		if (mOriginal == null)
		{
			return;
		}
		target.material.mainTexture = Blur(mOriginal);
	}

	void OnDisable()
	{
		Renderer target = GetComponent<Renderer>();
		if (target != null && target.material != null && mOriginal != null)
		{
			target.material.mainTexture = mOriginal;
		}
		mOriginal = null;
	}

	private Texture2D Blur(Texture2D source)
	{
		int width = source.width;
		int height = source.height;
		Texture2D blurred = new Texture2D(width, height);
		for (int y = 0; y < height; ++y)
		{
			for (int x = 0; x < width; ++x)
			{
				float r = 0f, g = 0f, b = 0f, a = 0f;
				int count = 0;
				for (int dy = -radius; dy <= radius; ++dy)
				{
					for (int dx = -radius; dx <= radius; ++dx)
					{
						int sx = Mathf.Clamp(x + dx, 0, width - 1);
						int sy = Mathf.Clamp(y + dy, 0, height - 1);
						Color c = source.GetPixel(sx, sy);
						r += c.r;
						g += c.g;
						b += c.b;
						a += c.a;
						++count;
					}
				}
				blurred.SetPixel(x, y, new Color(r / count, g / count, b / count, a / count));
			}
		}
		blurred.Apply();
		return blurred;
	}
}

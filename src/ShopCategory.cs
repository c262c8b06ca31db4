using UnityEngine;

/// <summary>
/// A top-level store theme of the world shop; its name and image arrive from the CMS after it is
/// listed.
/// </summary>
public class ShopCategory
{
	public GSFOID CategoryId;
	public string Name = string.Empty;
	public Texture2D Image;
}

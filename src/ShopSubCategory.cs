using UnityEngine;

/// <summary>
/// A store theme under a category (FkCategoryId); products point to it by FkSubCategoryId.
/// </summary>
public class ShopSubCategory
{
	public GSFOID SubCategoryId;
	public GSFOID FkCategoryId;
	public string Name = string.Empty;
	public Texture2D Image;
}

using UnityEngine;

/// <summary>
/// Sits on a subcategory button of the world shop and remembers which subcategory (by its index in
/// the loaded list, -1 for none) it shows.
/// </summary>
public class SubcategoryDataInfo : MonoBehaviour
{
	private int mSubCategoryId = -1;

	public void SetSubCategoryInfo(ShopSubCategory subCategory, int subCategoryId)
	{
		mSubCategoryId = subCategoryId;
	}

	public int GetSubCategoryId()
	{
		return mSubCategoryId;
	}
}

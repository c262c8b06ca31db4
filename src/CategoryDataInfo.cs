using UnityEngine;

/// <summary>
/// Sits on a category button of the world shop and remembers which category (by its index in the
/// loaded list, -1 for none) it shows.
/// </summary>
public class CategoryDataInfo : MonoBehaviour
{
	private int mCategoryId = -1;

	public void SetCategoryInfo(ShopCategory category, int categoryId)
	{
		mCategoryId = categoryId;
	}

	public int GetCategoryId()
	{
		return mCategoryId;
	}
}

/*
 * Binds one shop subcategory record to a UI widget. SetShopCategory stores the record, shows its
 * image when the owner is a UIPicture, and shows or hides the parent tween button with the name as
 * tooltip. A click hands the record to the nearest USShopRoot.
 */
using UnityEngine;

public class USShopSubcategory : USShopUIScript
{
    private ShopSubCategory mCategory;

    /// <summary>
    /// Each accessor returns null while no subcategory is bound, so these can be read before
    /// SetShopCategory or after it was given null.
    /// </summary>
    public GSFOID categoryId      {get { if (mCategory == null) return null; return mCategory.SubCategoryId;}}
    public GSFOID parentCategoryId{get { if (mCategory == null) return null; return mCategory.FkCategoryId;}}
    public Texture2D image{get {if (mCategory == null) return null; return mCategory.Image;}}
    public string categoryName{get {if (mCategory == null) return null; return mCategory.Name;}}
    
    public void SetShopCategory(ShopSubCategory shopSubcategory)
    {
        mCategory = shopSubcategory;
        
        UIPicture picture = owner as UIPicture;
        
        if (picture != null)
            picture.texture = image;
        
        if (owner.parent != null && owner.parent is UiTweenButton)
        {
            // Passing null hides the parent button and its foreground highlight, so an empty slot
            // shows nothing clickable or lit.
            if (mCategory == null)
            {
                owner.parent.visible = false;
                UISubPicture pic = (owner.parent as UiTweenButton).foreGroundHighlight;
                if (pic != null)
                    pic.visible = false;
            }
            else
            {
                owner.parent.visible = true;
                owner.parent.tooltip = mCategory.Name;
            }   
        }
    }
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        if (mCategory != null)
        {
            USShopRoot root = rootScript;
            if (root != null)
            {
                // The parent is cast with as, so a parent that is not a UISelectiveTweenButton is
                // passed on as null.
                root.SetChosenSubcategory(mCategory, (owner.parent as UISelectiveTweenButton));
            }
        }
    }
}

/*
 * Category icon for the shop. After serialisation it registers its owner with the shop root under
 * the name from its Name tag. SetShopCategory stores the category, shows its image when the owner
 * is a picture and puts the category name as tooltip on a UiTweenButton parent. A click passes the
 * category to the root only once one is set; the accessors return null until then.
 */
using UnityEngine;

public class USShopCategory : USShopUIScript
{
    ShopCategory mCategory = null;
    string mSerializedName;

    public ShopCategory category { get { return mCategory; } }

    public GSFOID categoryId { get { return mCategory == null ? null : mCategory.CategoryId; } }

    public Texture2D image { get { return mCategory == null ? null : mCategory.Image; } }

    public string categoryName { get { return mCategory == null ? null : mCategory.Name; } }

    public override void OnPostSerialize()
    {
        base.OnPostSerialize();
        
        USShopRoot rScript = rootScript;
        if (rScript != null)
            rScript.RegisterCategoryWidget(mSerializedName, this.owner);
    }
    
    public void SetShopCategory(ShopCategory shopCategory)
    {
        mCategory = shopCategory;

        if (owner is UIPicture)
            (owner as UIPicture).texture = image;
		
		// obtain parent of this compenent's game object: Pass/BulkPass Icon
		if(owner.parent != null && owner.parent is UiTweenButton)
			owner.parent.tooltip = shopCategory.Name;
    }
    
    public override void OnMouseClick( KeyCode key, Vector2 pos )
    {
        base.OnMouseClick(key, pos);
        
        if (mCategory != null)
        {
            USShopRoot rScript = rootScript;
            if (rScript != null)
                rScript.SetChosenCategory(mCategory, owner as UISelectiveTweenButton);
        }
    }
    
    public override void OnSerializeFrom( TreeNode node )
    {
        base.OnSerializeFrom(node);
        
        if (node.TagIs("Name"))
        {
            mSerializedName = node.AsString();
        }
    }
}
//EOF

/*
 * Fills a shop grid with one widget per product and sizes the grid to its region.
 * PopulateGrid(list) stores the products and rebuilds the grid. Old widgets are destroyed, and
 * each product gets a widget from the item template, a tooltip and a lock level. Its thumbnail
 * script receives the product, lock flag, level and a 1-based grid index. The "Is NPC Store" tag
 * chooses player-level or NPC-relationship locking, and "Grid Item Size" lets Refresh recompute
 * columns and rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class USPopulateMerchandiseGrid : USPopulateGrid
{
    private List<ShopProductItem> mMerchandises;

    private bool mIsNPCStore = false;

	private Vector2 mGridItemSize = Vector2.zero;
	
    protected override void OnFinishedLoading(object param)
    {
    }
    
    protected override void PopulateGrid()
    {
        mGrid.DestroyAllWidgets();
        mGrid.displayIndex = Vector2.zero;
        
        if (mMerchandises == null)
            return;
        
        // The counter starts at 0 and is incremented before use, so widget names and gridIndex run
        // from 1.
        int i = 0;
        foreach (ShopProductItem merchandise in mMerchandises)
        {
            i++;
            // create the grid item widget
            UIWidget gridItemWidget = mGrid.AddWidget<UIWidget>("Item " + i);
            gridItemWidget.SerializeFrom(mGrid.gridItemTemplate);
            
            int requiredLevel = merchandise.RequiredLevel;

            // Outside the NPC store, the level is clamped to the thumbnail's XP lock textures and
            // compared with the player's level; -1 replaces it where the code marks the item as
            // locked.
            if (!mIsNPCStore)
            {
                // hack to destroy the empty texture
                if (requiredLevel < 0 || requiredLevel >= USMerchandiseThumbnail.numXpLockTextures)
                    requiredLevel = 0;
            
                int playerLevel = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
                // Above the player's level, an item gets -1 only when it is locked, in free play
                // and tier locked; at or below the player's level, it gets -1 whenever it is
                // locked.
                if (requiredLevel > playerLevel)
				{
                	if (merchandise.IsLocked && GameSettings.isFreePlayMode && merchandise.TierLocked)
                	{
						// merchandise locked because not available for free play
						requiredLevel = -1;
						
					}
				}
				else
				{
					if (merchandise.IsLocked)
					{
						requiredLevel = -1;
						
					}
				}
            }
            else
            {
                bool isCoins = merchandise.FkCurrency.Name == "Coinz";
                bool isCash = merchandise.FkCurrency.Name == "ePoints";
                UIWidget thumb = gridItemWidget.FindWidget("MerchandiseThumb");
                // Tooltip order: locked first, then too expensive in its own currency, then
                // unlocked. An unlocked item in a currency other than Coinz or ePoints always gets
                // the unlocked text.
                if (merchandise.IsLocked)
                {
                    if (USNPCStoreManager.Instance.relationshipLevels != null)
                    {
                        // Rounds the level down to a relationship level: the last entry in list
                        // order whose level is at most the item's. With levels 1, 5 and 10, an
                        // item at 7 becomes 5, while one at 0 matches none, stays 0 and is then
                        // raised to 1.
                        int temp = requiredLevel;
                        requiredLevel = 0;
                        foreach (var level in USNPCStoreManager.Instance.relationshipLevels)
                        {
                            if (temp >= level.level)
                            {
                                requiredLevel = level.level;
                            }
                        }
                        // Any result outside 1 to 20 is forced to 1.
                        if (requiredLevel < 1 || requiredLevel >= 21)
                        {
                            requiredLevel = 1;
                        }
                    }
                    else
                    {
                        // Without the levels, the raw RequiredLevel is kept and shown.
                        Debugger.LogWarning("GSFNpcRelationshipLevel not loaded yet.");
                    }

                    if (thumb != null)
                    {
                        // %1 in the locked text is replaced with the rounded level, e.g. 5.
                        var tooltip = (USNPCStoreManager.strTItemLocked.Clone() as string).Replace("%1", requiredLevel.ToString());
                        thumb.tooltip = tooltip;
                        thumb.SetDirty();
                    }
                }
                else if (isCoins && merchandise.Price > USNPCStoreManager.Instance.playerNormalMoney)
                {
                    if (thumb != null)
                    {
                        thumb.tooltip = USNPCStoreManager.strTItemNoMoney;
                        thumb.SetDirty();
                    }
                }
                else if (isCash && merchandise.Price > USNPCStoreManager.Instance.playerRealMoney)
                {
                    if (thumb != null)
                    {
                        thumb.tooltip = USNPCStoreManager.strTItemNoMoney;
                        thumb.SetDirty();
                    }
                }
                else
                {
                    if (thumb != null)
                    {
                        thumb.tooltip = USNPCStoreManager.strTItemUnlocked;
                        thumb.SetDirty();
                    }
                }
            }

            // set the apparel's image onto the grid item image
            UIWidget widget = gridItemWidget.FindWidget("MerchandiseThumb");
            // The thumbnail receives the adjusted level, not merchandise.RequiredLevel.
            if (widget != null)
            {
                USMerchandiseThumbnail thumbScript = widget.GetScript<USMerchandiseThumbnail>();
                if (thumbScript != null)
                {
                    thumbScript.SetMerchandise(merchandise, merchandise.IsLocked, requiredLevel);
					thumbScript.gridIndex = i;
                }
            }
        }

        // Pads the last page with empty widgets: with a capacity of 8 and 10 products, 10 % 8 = 2,
        // so 6 empty widgets fill the second page.
        int emptyIndices = mGrid.displayCapacity - mMerchandises.Count % mGrid.displayCapacity;
        for (int i2 = 0; i2 < emptyIndices; i2++)
        {
            mGrid.AddWidget<UIWidget>("Empty Widget " + i2);
        }
    }
    
    public void PopulateGrid(List<ShopProductItem> shopProducts)
    {
        mMerchandises = shopProducts;
        
        PopulateGrid();
    }

    /// <summary>
    /// Acts only when the owner is a UIGrid and a Grid Item Size has been set.
    /// </summary>
    public void Refresh()
    {
        UIGrid grid = owner as UIGrid;
        if (grid == null) return;
        
        int columns = grid.columns;
        int rows = grid.rows;
		
		if (mGridItemSize.x > 0)
		{
	        // Integer truncation of the fit: a 500-wide region with margin 10, items 80 wide and
	        // padding 10 gives (500 - 20) / 90 = 5.33, so 5 columns.
	        columns = (int)((grid.region.calculatedWidth - (grid.margin.x * 2)) / (mGridItemSize.x + grid.padding.x));
	        rows = (int)((grid.region.calculatedHeight - (grid.margin.y * 2)) / (mGridItemSize.y + grid.padding.y));

	        grid.columns = columns;
	        // columnWrap is kept equal to columns before AdjustGrid is called.
	        grid.columnWrap = columns;
	        grid.rows = rows;
	        grid.AdjustGrid();
		}
    }
    

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

		// Each node carries one tag; tags not read here leave the defaults of zero size and not an
		// NPC store.
		if (node.TagIs("Grid Item Size"))
		{
			mGridItemSize = node.AsVector2();
		}
		else if (node.TagIs("Is NPC Store"))
		{
			mIsNPCStore = node.AsBool();
		}
    }
}
//EOF

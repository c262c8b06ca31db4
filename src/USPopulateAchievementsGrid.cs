using System;
using UnityEngine;

/// <summary>
/// Fills the achievements grid with one collapsed item for each category name that contains the
/// search term, and keeps at most one item expanded. Changing SearchTerm clears the expanded row
/// and rebuilds the grid. Select expands the chosen item from the full template. It also shrinks
/// any other expanded item back to the empty template and gives it a fresh category script.
/// </summary>
public class USPopulateAchievementsGrid : USPopulateDynamicGrid
{
    #region Members
 
    protected string mSearchTerm = string.Empty;
    #endregion
    
    #region Properties

	public string SearchTerm
	{
		get { return this.mSearchTerm; }
		set { 
			// The expanded row is reset to -1 before repopulating, because old row indexes no
			// longer match the rebuilt items.
			mSearchTerm = value;   
            this.mGrid.mDynamicExpandedRow = -1;  
            this.RepopulateGrid();
        }
	}
    #endregion

    #region USPopulateDynamicGrid Implementation
    
    public override void OnInit()
    {
        this.FindGrid(this.owner.parent);
        base.OnInit();
    }
    
    protected void FindGrid( UIWidget widget )
    {
        if (widget.children != null) 
        {
            foreach ( UIWidget child in widget.children ) 
            {
                this.FindGrid(child);
            }
        }
    }
    
    /// <summary>
    /// Populate the grid.
    /// </summary>
    protected override void PopulateGrid()
    {
        // Cleanup our grid
        this.mGrid.DestroyAllWidgets();

        this.mGrid.mDynamicExpandedRow = -1;

        // A null term would make Contains throw, so it is replaced with an empty string, which
        // matches every non-empty name.
        if (this.SearchTerm == null)
        {
            mSearchTerm = string.Empty;
        }
        
		// Skip categories that do not match the search term
		foreach (string categoryName in AchievementsNotificationManager.Instance.achievementsDO.Categories)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                Debug.LogWarning("Missing achievement category name");
                continue;
            }
            
            // Only the category name is lowercased before the substring test, and an empty term
            // lets every name through.
            if (!categoryName.ToLower().Contains(this.SearchTerm))
            {
                continue;
            }

            // Each item starts from the empty template and is flagged as collapsed before its name
            // is set.
            UIGridItem gridItem = this.mGrid.AddWidget<UIGridItem>("Grid Item", false);
            gridItem.SerializeFrom(this.mGrid.emptyGridItemTemplate);
            gridItem.enabled = true;
            USAchievementCategory category = gridItem.AddScript<USAchievementCategory>();
            category.IsNotExpanded = true;
            category.CategoryName = categoryName;
        }

        this.mGrid.SetDirty();
    }
    
    /// <summary>
    /// Unlike a plain PopulateGrid call, this also resets the slider offset, so the rebuilt list is
    /// shown from its start.
    /// </summary>
    public void PopulateAchievementsGrid()
    {
        this.PopulateGrid();
        this.ResetSliderOffset();
    }
 
	/// <summary>
	/// Select the specified Achievement Category.
	/// </summary>
	/// <param name="achievementCategoryScript">Achievement Category script.</param>
	public virtual void Select( USAchievementCategory achievementCategoryScript ) 
    {
        foreach (UIGridItem gridItem in this.mGrid.children) 
        {
            USAchievementCategory category = gridItem.GetScript<USAchievementCategory>();
                       
            // The loop stops at the first child that has no category script, so any children after
            // it are neither expanded nor collapsed.
            if ( category == null ) 
            {
                break;
            }

            if ( category == achievementCategoryScript ) //selected one
            {
                // The expanded row is the child's index, for example 2 for the third child.
                this.mGrid.mDynamicExpandedRow = this.mGrid.children.IndexOf(gridItem);

                // An item that is already expanded keeps its widgets, and only its row index is
                // refreshed.
                if ( category.IsNotExpanded ) //to show grid item is expanded
              {
                    gridItem.SerializeFrom( this.mGrid.gridItemTemplate );
                    gridItem.isSerialPopup = true;
                    category.IsNotExpanded = false;
                    this.mGrid.mExpanding = new Vector2( 0, 0 );//no scrolling for expanidng the selected gridItem
                    category.SetData();
                }
            }
            else //other grid items
            {
                if ( !category.IsNotExpanded ) 
                {
                    // Collapsing destroys the expanded widgets and rebuilds the item from the
                    // empty template. The old script is then swapped for a new one that carries
                    // over only the category name.
                    gridItem.DestroyAllWidgets();
                    gridItem.SerializeFrom( this.mGrid.emptyGridItemTemplate );
                    category.IsNotExpanded = true; //to show grid item is not expanded

                    // Drop the cat script and re-add it to make sure it does dynamic layout properly
                    gridItem.RemoveScript(category);
                    USAchievementCategory newCat = gridItem.AddScript<USAchievementCategory>();
                    if (newCat != null)
                    {
                        newCat.CategoryName = category.CategoryName;
                    }                    
                }
            }
        }

        // SetDirty triggers a fresh layout after the templates change, and the slider offset is
        // reset.
        this.mGrid.SetDirty();
        this.ResetSliderOffset();
    }
    #endregion

}

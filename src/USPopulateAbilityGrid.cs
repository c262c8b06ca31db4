/*
 * Fills a UIGrid with the player's ability stacks and mirrors each visible one into the tween grid
 * of the "Abilities Tracker" dialog. OnInit sizes the visible capacity and fires the ability
 * filter event. The inventory request in PopulateGrid answers through OnInventoryLoaded, which
 * rebuilds one widget per stack and calls UpdateGrid. UpdateGrid loads each visible icon, and the
 * download callback adds it to the tracker grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class USPopulateAbilityGrid : USPopulateInventoryGrid 
{	
	#region Overrides
	
	public override void OnInit()
	{
        mGrid = owner as UIGrid;
        if (mGrid == null)
        {
            Debug.LogError("USPopulateGrid was not attached to a UIGrid!");
            return;
        }

        // For example, a grid with 4 columns and 3 rows gives a capacity of 12.
        mDisplayCapacity = mGrid.columns * mGrid.rows;

        EventReceiver.TriggerEvent( "AbilityFilter: Click", owner );
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}


	public override void DisplayItem (int index)
	{
		UpdateGrid(0);
	}
	
	protected override void FilterItemsByCategory (object param)
	{
		category = (ItemFilterType)param;

        RepopulateGrid();
	}
	
	protected override void PopulateGrid ()
	{
		
		InventoryManager.Instance.GetInventory(OnInventoryLoaded, ItemFilterType.Abilities);
	}

    public override void OnInventoryLoaded(List<List<ItemBase>> items)
    {
        PopulateGridItems(items);
        
    }
	
	protected override void PopulateGridItems (object itemsListObj)
	{
		mGrid.DestroyAllWidgets();
        mCurrentlyDisplayed.Clear();

        mCurrentlyDisplayed = (List<List<ItemBase>>)itemsListObj;
		
		//Here is where we want to call into the USHUDInterface and have it rebind the currency display
		USHUDInterface.Instance.SelectFilter(InventoryManager.currentFilterCategory, false);

        PlayerInstancesManager.Instance.CheckEditor();

        // Starts at -1 and is incremented before use, so widget names run "Grid Item0", "Grid
        // Item1" and so on, matching the indexes UpdateGrid looks up by name.
        int widgetCount = -1;
        foreach (List<ItemBase> itemList in mCurrentlyDisplayed)
        {
			// Only the first item of each stack is used, and it is looked up again by its id
			// through the inventory manager.
			ItemBase curItem = InventoryManager.Instance.GetItemById(itemList[0].playerItem.oid);
            (widgetCount)++;
            UIWidget gridItem = mGrid.AddWidget<UIWidget>("Grid Item" + widgetCount);
            gridItem.SerializeFrom(mGrid.gridItemTemplate);
            USInventoryItem usScript = gridItem.AddScript<USInventoryItem>();
            usScript.item = curItem;

        }
        	
		UpdateGrid(0);
	}
	
	protected override void UpdateGrid (object param)
	{

		mGrid.AdjustGrid();
		
		// Items are processed only when the argument is a Vector2. Any other value just re-lays
		// out the grid.
		if (param is Vector2)
		{
			for (int i = mDisplayIndex; i <= mDisplayIndex + mDisplayCapacity; i++)
			{
				if (i >= mCurrentlyDisplayed.Count)
					break;
				
				ItemBase item = null;
				
				// Null or empty stacks are skipped without touching their widget.
				if (mCurrentlyDisplayed[i] != null && 	mCurrentlyDisplayed[i].Count > 0)
					item = mCurrentlyDisplayed[i][0];
				else
					continue;
				
				//load assets
				item.LoadAssets(new List<ItemBase>());
				
				UIWidget gridItem = mGrid.FindWidget("Grid Item" + i);
                
                // When no localized name is cached, the widget is handed to LoadLocalizedName.
                // Otherwise the cached name becomes the tooltip directly.
                if (string.IsNullOrEmpty(item.playerItem.item.localizedName))
                    InventoryManager.LoadLocalizedName(item.playerItem.item, gridItem);
                else
                    gridItem.tooltip = item.playerItem.item.localizedName ;
				
				DownloadManager.LoadAsset(item.playerItem.icon,
											(path, texture, paramm) =>
				{
					Texture2D gridItemTexture = texture as Texture2D;
					
					// grab grid widget from abilities tracker's dialog. it should exist and not return null.
					UIWidget questDialog = UIManager.Instance.root.FindWidget("Abilities Tracker");
                    USPopulateTweenGrid questTrackerGrid = questDialog.FindWidget("AbilityGrid", true).GetScript<USPopulateTweenGrid>();
					TweenGridItem newGoalSetting = new TweenGridItem();
					newGoalSetting.oid = item.playerItem.item.oid;
					newGoalSetting.texture = gridItemTexture;
					// The tooltip is read when the icon arrives, not when the request was made, so
					// it reflects any name filled in since then.
					newGoalSetting.tooltip = gridItem.tooltip;
					newGoalSetting.sortOrdinal = 2; 
					newGoalSetting.onClick = DoAbilityCallback;
					newGoalSetting.isNew = false;
					newGoalSetting.inProgress = false;
					questTrackerGrid.AddGridItem(newGoalSetting);
                    // Each downloaded icon adds one item and then repopulates the whole tracker
                    // grid.
                    questTrackerGrid.RepopulateGrid();
				},
				typeof(Texture2D),
				null,
				false);
			}
		}
	}

	#endregion

	private void DoAbilityCallback(UIWidget widget, GSFOID oid)
	{

	}
}

/*
 * Drives the floating widget that follows an item dragged out of the inventory dock. Each OnUpdate
 * records the starting rect, recentres the widget when the cursor returns to the window, and
 * reports dock-border crossings to the item. On release it checks for a recycle-area drop and lets
 * the item handle the drop. It then either animates the widget back to its start or destroys it. A
 * static list lets CancelAllDrags remove every live drag.
 */
using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////////////
//
// USInventoryDrag.cs
//
////////////////////////////////////////////////////////////////////////////////
///
public class USInventoryDrag : USDrag 
{
	public ItemBase item;

	bool mIsResetNeeded;
	/// <summary>
	/// The setter also marks the drag as having started outside, so OnUpdate flags the active
	/// movable's startedOutside. OnUpdate's own writes to mIsOutside don't set that mark.
	/// </summary>
	public bool isOutside
	{
		get { return mIsOutside; }
		set {
			mIsOutside = value;
			mIsOriginallyOutside = true; 
		}
	}
	bool mIsOutside;
	bool mIsOriginallyOutside;

	/// <summary>
	/// Makes OnUpdate return at once if it is entered again before the running call finishes.
	/// </summary>
	bool mUpdating = false;
	/// <summary>
	/// Set while the return animation runs, so a release during it is ignored.
	/// </summary>
	bool mDraggingBack = false;
	/// <summary>
	/// Captured on the first OnUpdate; set back to null when a drop succeeds, which skips the
	/// return animation.
	/// </summary>
	Rect? mOrigRect = null;
	
	static List<USInventoryDrag> mDrags = new List<USInventoryDrag>();
	
	public override void OnInit()
	{
		base.OnInit();
		mDrags.Add (this);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		if (mDrags.Contains(this)) {
			mDrags.Remove(this);
		}
	}
	
	/// Handle mouse clicks.
	public override void OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if (!isDown && !mDraggingBack)
		{
			// Find out if this was dropped on another widget
			
			// Determine if it was dropped on the recycle area.
			UIWidget selling = null;
			if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.DressZing){
				UIWidget dressZing = UIManager.Instance.root.FindWidget("root uiwidget DressYourZing_Layout");
				if (dressZing != null)
					selling = dressZing.FindWidget("Selling");
			} else if (USHUDInterface.Instance != null && USHUDInterface.Instance.owner != null) {
				selling = USHUDInterface.Instance.owner.FindWidget("Selling");
			}
			if (selling != null)
			{
				USRecycleItem recycleScript = null;
				UIWidget sellingTarget = selling.FindWidget(pos);
				if (sellingTarget != null)
				{
                    recycleScript = sellingTarget.GetScript<USRecycleItem>();
				}
				if (recycleScript != null)
				{
					mRecycleItem = item;
					// The item is stored statically so it can be read back through
					// GetCurrentRecycleItem.
					ShopManager.Instance.GetSellingItemInfo(item, item.playerItem.item, ShopManager.Instance.ObtainSellingItemInfo);
				}
			}
			
			if(!mIsOutside)
			{
				UIWidget invDock = USDressingArea.dressingDock != null ? USDressingArea.dressingDock : InventoryManager.InventoryDock;
				UIWidget newTarget = invDock != null ? invDock.FindWidget(pos) : null;		
				// Whether the item is currently placed, judged by its oid being listed in
				// yardItems.
				bool onYard = BuilderOptions.Instance.yardItems.Contains(item.playerItem.oid);
				item.OnItemDropInside(newTarget, onYard);
				mOrigRect = null;
			}
			else
			{
				// The widget flies back unless OnItemDropOutside reports success.
				if (item.OnItemDropOutside(owner))
                    mOrigRect = null;
			}
			
			if (mOrigRect != null)
			{
				mDraggingBack = true;
				
				USMoveAndScaleWidget msdscript = owner.AddScript<USMoveAndScaleWidget>();
				
				Rect curR = owner.region.rect;
				Vector4 currRect = new Vector4(curR.xMin, curR.xMax, curR.yMin, curR.yMax);
				Vector4 origRect = new Vector4(mOrigRect.Value.xMin, mOrigRect.Value.xMax, mOrigRect.Value.yMin, mOrigRect.Value.yMax);
				
				// The distance between top-left corners sets the duration: dist/1000 clamped to
				// 0.25..1 s. For example, 400 gives 0.4 s, 100 gives 0.25 s and 1500 gives 1 s.
				float dist = Mathf.Sqrt((curR.xMin - mOrigRect.Value.xMin)
				                        * (curR.xMin - mOrigRect.Value.xMin)
				                        + (curR.yMin - mOrigRect.Value.yMin)
				                        * (curR.yMin - mOrigRect.Value.yMin));
				float timeLength = Mathf.Clamp(dist/1000, 0.25f, 1.0f);
				msdscript.MoveWidget(currRect, origRect, 0, timeLength, RemoveWidget);
			}
			else
			{
				owner.DestroySelf();
			}
			
			// Clears the statics shared with USInventoryItem so a new drag can start.
			USInventoryItem.dragging = false;
			USInventoryItem.ResetMousedDownItem();
		}
	}
	
	public override void OnUpdate (bool dimensionsChanged)
	{
		if (mUpdating)
			return;
		mUpdating = true;
		
		if(mOrigRect == null)
			mOrigRect = owner.region.rect;
		
		// While the cursor is outside the window, the widget is marked for recentring once the
		// cursor comes back.
		if(!Mouse.Instance.isInsideWindow)
		{
			mIsResetNeeded = true;
		}
		else if(mIsResetNeeded)
		{
			// Reset the widget to be centered on the mouse.
			float cX = owner.region.rect.x + owner.region.rect.width/2;
			float cY = owner.region.rect.y + owner.region.rect.height/2;
			// Mouse position is divided by resolutionScale to convert from screen to UI units.
			float mouseXPos = Mouse.Instance.position.x/UIManager.Instance.resolutionScale;
			float mouseYPos = Mouse.Instance.position.y/UIManager.Instance.resolutionScale;
			
			float dX = mouseXPos - cX;
			float dY = mouseYPos - cY;
			owner.region.Adjust(dX,dY,dX,dY);
			
			mIsResetNeeded = false;
		}
		
		UIWidget invDock = USDressingArea.dressingDock != null ? USDressingArea.dressingDock : InventoryManager.InventoryDock;
		if (invDock != null) {
			// Drag-outside and drag-inside fire once per crossing; OnItemDraggingOutside fires
			// every frame spent outside.
			if(!invDock.region.Contains(Mouse.Instance.position/UIManager.Instance.resolutionScale))
			{
				if(!mIsOutside)
				{
					item.OnItemDragOutside(owner);
					mIsOutside = true;
					if(mIsOriginallyOutside && BuilderMovableObject.Active != null)
						BuilderMovableObject.Active.startedOutside = true;
				}
				item.OnItemDraggingOutside(owner);
			}
			else
			{
				if(mIsOutside)
				{
					item.OnItemDragInside(owner);
					mIsOutside = false;
				}
			}
		}
		mUpdating = false;
	}
	
	void RemoveWidget(object param)
	{
		mDraggingBack = false;
		owner.DestroySelf();
	}	
	
	/// <summary>
	/// Destroys each live drag widget, empties the list, and resets the cursor faces.
	/// </summary>
	public static void CancelAllDrags()
	{
		foreach (USInventoryDrag drag in mDrags)
		{
			drag.owner.DestroySelf();
		}

		mDrags.Clear();
		
		USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if (cursor != null)
		{
			cursor.ResetFaces();
		}

	}

    /// <summary>
    /// Static, so the recycle item set by a slot click in USInventoryItem is the one read here.
    /// </summary>
    static ItemBase mRecycleItem;
    public static ItemBase GetCurrentRecycleItem()
    {
        return mRecycleItem;
    }
    public static void SetCurrentRecycleItem(ItemBase item)
    {
        mRecycleItem = item;
    }
}

/*
 * Inventory slot script. A click either sells the item in recycle mode or forwards the click to
 * the item. A press records the slot; a later drag motion spawns a floating "ItemDragged" frame
 * carrying USInventoryDrag. The static dragging flag and pressed-slot reference are shared by all
 * slots, so only one drag starts and only from the slot pressed. USInventoryDrag clears both on
 * drop.
 */
using UnityEngine;
/////////////////////////////////////////////////////////////////////////////////
//
// USInventoryItem.cs
//
////////////////////////////////////////////////////////////////////////////////
///
public class USInventoryItem : UIScript 
{
	public ItemBase item;
	const int widgetSize = 30;
	public bool enabled = true;
	public bool visibleInScene;


	static USInventoryItem mMousedDownOnItem;

	public static bool dragging = false;
	public static void ResetMousedDownItem()
	{
		mMousedDownOnItem = null;
	}
	
	public override void OnMouseClick (KeyCode key, Vector2 pos)
	{
		if (enabled)
		{
			if (USRecycleItem.IsInRecycleMode)
			{
                USInventoryDrag.SetCurrentRecycleItem(item);
                // A worn item is taken off first, through a drop inside with no target, before its
                // selling info is requested.
                if (item.isWorn)
                    item.OnItemDropInside(null, false);
				ShopManager.Instance.GetSellingItemInfo(item, item.playerItem.item, ShopManager.Instance.ObtainSellingItemInfo);
			}
			else
			{
				item.OnInventoryClick(owner);
			}
		}
	}
	
	/// Respond to mouse movement.
	public override void OnMouseMove (Vector2 pos, Vector2 delta, bool drag)
	{
		if (!enabled)
			return;
		
		if (BuilderOptions.Instance.isInYard && item.categories.Contains(ItemType.MazePiece))
		{
			return;
		}
		
		// A drag starts only when this slot was the one pressed, no drag is already running and
		// the inventory is enabled.
		if (drag && !dragging && mMousedDownOnItem == this && HUDManager.Instance.InventoryEnabled())
		{
			dragging = true;
			
			// Create new widget.
			UIFrame newItem = UIManager.Instance.root.AddWidget<UIFrame>("ItemDragged");
			
			// Add highlight above everything with 50% alpha
			UIHighlight drHighlight = newItem.AddWidget<UIHighlight>("Item Highlight");
			drHighlight.alpha = 0.5f;
			
			// An item with no icon shows only a blue half-alpha highlight.
			if (item.playerItem.icon == null && item.icon == null)
				drHighlight.color = Color.blue;
			else
			{
				UIPicture dragPicture;
			
				// In-scene items put the picture directly on the frame rather than under the
				// highlight.
				if (visibleInScene)
				{
					dragPicture = newItem.AddWidget<UIPicture>("ItemDragged Pic");
				}
				else
				{
				    dragPicture = drHighlight.AddWidget<UIPicture>("ItemDragged Pic");
				}

				
				if (item.icon != null)
				{
					dragPicture.texture = item.icon;
				}
				else
					dragPicture.LoadTexture(item.playerItem.icon);

			}


			USInventoryDrag iScript = newItem.AddScript<USInventoryDrag>();
			iScript.item = item;
			
			// Center the new widget on the mouse position.
			newItem.region.SetRect(new Rect(pos.x - widgetSize/2, pos.y - widgetSize/2, widgetSize, widgetSize));			
			UIManager.Instance.GiveFocusTo(newItem);
			
			// make sure its kosher
			newItem.BringToFront();
		}
	}
	
	/// Respond to button action.
	public override void OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if (!enabled)
			return;
		
		if(isDown)
		{
			item.OnItemMouseDown(owner);
			// While a drag runs, the pressed slot is left unchanged.
			if(!dragging)
				mMousedDownOnItem = this;
		}
		else
		{
			item.OnItemMouseUp(owner);
		}
		
		// Only a left-button release ends the dragging flag.
		if (key == KeyCode.Mouse0 && !isDown)
		{
			dragging = false;
		}
	}

	public override void OnHover (bool isOverWidget)
	{
		base.OnHover (isOverWidget);
		
		if (USRecycleItem.IsInRecycleMode)
		{
			return;
		}

		// Maze pieces in the yard get neither hover handling nor a grab cursor.
		if (BuilderOptions.Instance.isInYard && item.categories.Contains(ItemType.MazePiece))
		{
			return;
		}
		
		item.OnItemHover(owner);

		USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if (cursor != null)
		{
			if (isOverWidget && enabled)
			{
				cursor.SetFaces(CursorManager.grabOverFace, CursorManager.grabClickFace);
			}
			else
			{
				cursor.ResetFaces();
			}
		}
	}
}

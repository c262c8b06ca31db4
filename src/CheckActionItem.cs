/*
 * Queue step that turns on an action state for each category of the player's current action item,
 * then ends.
 */
using UnityEngine;
using System;

/// <summary>
/// Sets the states for the action item.
/// </summary>
public class CheckActionItem : QueueableObject
{	
	public CheckActionItem()
	{
	}
	
	public override void Begin()
	{
		GSFPlayerItem actionItem = ActionItemManager.Instance.GetActionPlayerItem();
		if (actionItem != null)
        {
			foreach(GSFItemCategory cat in actionItem.item.itemCategories)
            {
				// Each category name must match an ItemType member, or Enum.Parse throws.
				ActionItemManager.Instance.ChangeActionState((ItemType)Enum.Parse(typeof(ItemType), cat.name), true, actionItem.oid);
			}
		}
		
		End();
	}
}

/*
 * Tags an item with a category and forwards that item's equip notifications to ActionItemManager
 * as action-state changes.
 */
using UnityEngine;

public class ActionItem : ItemBehaviour
{
	private string mEquipEvent;
	private ItemType mType;
	
	public ActionItem (ItemBase item, ItemType type) : base(item)
	{
		mType = type;
		
		categories.Add(type);
		
		// The event name includes the item's oid, so each instance hears only its own item's equip
		// toggles.
		mEquipEvent = "Equip" +  item.playerItem.oid;
		
		NotificationService<bool>.AddListener(mEquipEvent, HandleEquipped);
	}
	
	private void HandleEquipped(bool equipped)
	{
		ActionItemManager.Instance.ChangeActionState(mType, equipped, playerItem.oid);
	}
}

/*
 * Base for reward-sequence scripts. StartScript stores a root name and a completion callback, and
 * subclasses override the empty window hooks to follow the progress of window appear and close.
 * UpdateInventory picks the inventory category of the current task's first reward item, then
 * requests that inventory asynchronously and forwards the loaded lists to the inventory grid.
 */
using UnityEngine;

public class RewardSequenceBaseScript
{
	public delegate void Callback();
	public Callback mCallback;
	public string mRoot;


	public RewardSequenceBaseScript()
	{ }

	public virtual void StartScript(string root, Callback callback)
	{
		mRoot = root;
		mCallback = callback;
	}

	public virtual void WindowAppearUpdate(float deltaTime, float length)
	{ }

	public virtual void WindowAppearDone()
	{ }

	public virtual void WindowCloseUpdate(float deltaTime, float length)
	{ }

	public virtual void WindowCloseDone()
	{ }

	protected ItemBase UpdateInventory()
	{
		GSFPlayerItem item = TaskController.Instance.currentTask.Reward.firstPlayerItem;
		ItemBase itemBase = item != null ? InventoryManager.Instance.GetItemById(item.oid) : null;
		// Falls back to AvatarItem when the task rewards no player item or the id is not in the
		// inventory. The grid always gets a category, but the returned item is then null.
		ItemFilterType itemType = itemBase != null ? InventoryManager.Instance.GetItemFilterType(itemBase) : ItemFilterType.AvatarItem;
		USPopulateInventoryGrid.Instance.SetCategory(itemType);
		InventoryManager.Instance.GetInventory(new InventoryManager.InventoryCallback(this.OnInventoryLoaded), itemType, false);
		return itemBase; 
	}

    private void OnInventoryLoaded(System.Collections.Generic.List<System.Collections.Generic.List<ItemBase>> items)
    {
		USPopulateInventoryGrid.Instance.OnInventoryLoaded(items);
    }
}

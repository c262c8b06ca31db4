/*
 * Requests the inventory with the given dirty flag and hands the result to the inventory grid's
 * OnInventoryLoaded; End is called right after the request, so completion does not wait for that
 * callback.
 */
using UnityEngine;

public class LoadInventoryCommand : QueueableObject
{
	bool mIsDirty = false;

    public LoadInventoryCommand()
    {
    }

    public LoadInventoryCommand(bool isDirty)
    {
        mIsDirty = isDirty;
    }

	public override void Begin()
	{
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, mIsDirty);
        End();
	}
}

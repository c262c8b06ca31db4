/*
 * Requests item categories, passing the dirty flag, and ends when the "ItemCategoryEvent"
 * notification arrives. The category list itself is not read here.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadItemCategoryCommand : QueueableObject
{
	bool mIsDirty = false;

    public LoadItemCategoryCommand()
    {
    }

    public LoadItemCategoryCommand(bool isDirty)
    {
        mIsDirty = isDirty;
    }

	public override void Begin()
	{

        NotificationService<List<GSFItemCategory>>.AddListener("ItemCategoryEvent", CategoryResponse);
        InventoryManager.Instance.GetItemCategories(mIsDirty);
	}

	private void CategoryResponse(List<GSFItemCategory> itemCategories)
	{
        NotificationService<List<GSFItemCategory>>.RemoveListener("ItemCategoryEvent", CategoryResponse);

        End();

	}
}

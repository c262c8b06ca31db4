/*
 * Clears the yard items listed in the builder options. Each item that has a placed object goes
 * back to the inventory, is removed from the maze and from the list, and is destroyed; wallpaper
 * items also restore the default wallpapers.
 */
using System.Collections.Generic;
using UnityEngine;
public class EmptyHomeIndoorModel
{
    /// <summary>
    /// The maze removal uses the item's inventoryId, while the yardItems removal uses the parent
    /// object's player item oid.
    /// </summary>
    private static void DeleteYardItem(GameObject gameObject)
    {
        InventoryManager.Instance.AddToInventoryList(gameObject.GetComponent<PlaceableMazeItem>().parentObject);
        MazeManager.Instance.RemoveMazeItem(gameObject.GetComponent<PlaceableMazeItem>().inventoryId);
        BuilderOptions.Instance.yardItems.Remove(gameObject.GetComponent<PlaceableMazeItem>().parentObject.playerItem.oid);
        Object.Destroy(gameObject);
    }

    public static void DeleteAllYardItemsInSideModel()
    {
        List<GameObject> ItemsToDelete = new List<GameObject>();
         if (BuilderOptions.Instance.yardItems == null)
         {
             Debug.LogWarning("Null yard items! Please check it.");
             return;
         }
        foreach (GSFOID itemId in BuilderOptions.Instance.yardItems)
        {
            ItemBase obj = InventoryManager.Instance.GetItemById(itemId);
            if (obj != null && obj.placeableObject != null)
            {
                if (obj.categories.Contains(ItemType.Wallpaper))
                {
                    Wallpapers.ApplyDefaultWallpapers();
                }
                ItemsToDelete.Add(obj.placeableObject);
            }
        }
        // Deletion runs in a second loop because DeleteYardItem removes entries from yardItems,
        // which the first loop enumerates.
        foreach (GameObject gameObject in ItemsToDelete)
        {
            DeleteYardItem(gameObject);
        }
        ItemsToDelete.Clear();
	}

}

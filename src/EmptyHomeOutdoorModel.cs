/*
 * Empties the player's home maze through MazeManager, either directly or by fetching its items,
 * returning each to the inventory and refreshing the inventory grid. A flag kept in a static field
 * between request and response lets a pending shop sale continue once the items are back.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmptyHomeOutdoorModel
{
    /// <summary>
    /// Shared by every call, so a new call overwrites a flag still pending from an earlier one.
    /// </summary>
    private static bool mCallSell = false;

    public static void EmptyInsideMazeItems()
    {
        GSFPlayerMaze maze = GetDefaultHome();

        EmptyInsideMazeItems(maze);
    }

    public static void EmptyInsideMazeItems(GSFPlayerMaze maze)
    {
        if (maze == null)
        {
            Debug.LogError("null maze!");
            return;
        }

        MazeManager.Instance.EmptyAllMazeItems(new GSFOID(maze.oid), maze.playerId);
    }
    public static void EmptyInsideMazeItemsUpdateInventory(GSFPlayerMaze maze)
    {
        EmptyInsideMazeItemsUpdateInventory(maze, false);
    }

    public static void EmptyInsideMazeItemsUpdateInventory(GSFPlayerMaze maze, bool callSell)
    {
        mCallSell = callSell;

        if (maze == null)
        {
            Debug.LogError("null maze!");
            // With no maze there is no response to wait for, so a requested sale is continued
            // here.
            if (callSell)
            {
				ShopManager.Instance.SellCurrentItemContinue();
                mCallSell = false;
            }
            return;
        }
		MazeManager.Instance.GetMazeItems(new GSFOID(maze.oid), maze.playerId);
        // The handler removes itself when it runs, so it handles one event per registration.
        NotificationService<List<ItemBase>>.AddListener("MazeItemEvent", RemoveMazeItemsUpdateInventoryResponse);
    }

    static void RemoveMazeItemsUpdateInventoryResponse(List<ItemBase> mazeItems)
    {
        NotificationService<List<ItemBase>>.RemoveListener("MazeItemEvent", RemoveMazeItemsUpdateInventoryResponse);
        foreach (ItemBase item in mazeItems)
        {
            InventoryManager.Instance.AddToInventoryList(item);
            MazeManager.Instance.RemoveMazeItem(item.playerItem.oid);
        }
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, true);

        // The sell flag is cleared only when SellCurrentItemContinue reports true.
        if (mCallSell && ShopManager.Instance.SellCurrentItemContinue())
        {
            mCallSell = false;
        }
    }

    static GSFPlayerMaze GetDefaultHome()
    {
        // Falls back to a second key when the first finds nothing, and renames whatever maze is
        // found to the first key.
        GSFPlayerMaze maze = ZoneManager.Instance.GetPlayerMaze("maze.interior.home");

        if (maze == null)
        {
            maze = ZoneManager.Instance.GetPlayerMaze("PlayerMaze");
        }

        if (maze != null)
        {
            maze.name = "maze.interior.home";
        }

        return maze;
    }
}

/*
 * Logs the user out on click, first closing an open world shop and saving an active maze, then
 * waiting for both to report back. The static mWaitClose counts the notifications still awaited;
 * each handler removes its own listener and decrements it, and whichever brings it to zero
 * performs the logout. Init and destroy switch the HUD logout state on and off.
 */
using UnityEngine;

public class USLogout : UIScript
{
    /// <summary>
    /// Static, so the pending count is shared by every instance of this script.
    /// </summary>
    static int mWaitClose = 0;

    public override void OnInit()
    {
        base.OnInit();
        HUDManager.Instance.ToggleLogout(true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        HUDManager.Instance.ToggleLogout(false);
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (USWorldShopManager.Instance.worldShopOpen == true
             || BuilderOptions.Instance.isInMaze == true)
        {
            // Reset before counting: with the shop open and a maze active the count becomes 2, so
            // only the second callback to arrive logs out.
            mWaitClose = 0;

            if (USWorldShopManager.Instance.worldShopOpen == true)
            {
                ++mWaitClose;
                // Registered before Close, so a notification sent from inside Close still reaches
                // the handler.
                NotificationService<bool>.AddListener("WorldShopClosed", WorldShopClosed);
                USWorldShopManager.Instance.Close();
            }

            if (BuilderOptions.Instance.isInMaze == true)
            {
                ++mWaitClose;
                NotificationService<bool>.AddListener("MazeSavedBeforeLogout", MazeSaved);
                MazeManager.Instance.StartSaveProcess(true, false);
                MazeManager.Instance.Clear();
                BuilderOptions.Instance.Clear();
            }

            // will do the action when we receive the discounted items shop event and the maze saved event.
        }
        else
        {
            // Nothing to wait for, so logout happens at once.
            ClientManager.Instance.Logout();
            SyncManager.Instance.SyncLogout();
        }

        // Runs on both the immediate and the deferred path.
        if (Application.isWebPlayer && ResolutionManager.Instance.isFullScreen)
        {
            OptionsLoader.Instance.saveOptions = false;
            Screen.fullScreen = false;
        }
    }

    void MazeSaved(bool mazeSaved)
    {
        // The listener is removed first, so a repeated notification cannot decrement the count
        // again.
        NotificationService<bool>.RemoveListener("MazeSavedBeforeLogout", MazeSaved);
        --mWaitClose;

        // Only the last outstanding callback triggers the logout.
        if (mWaitClose == 0)
        {
            Debug.LogWarning("MazeSaved invoke:Logout");

            ClientManager.Instance.Logout();
            SyncManager.Instance.SyncLogout();
        }
    }

    void WorldShopClosed(bool mazeSaved)
    {
        // Follows the same pattern as MazeSaved; the bool argument is ignored.
        NotificationService<bool>.RemoveListener("WorldShopClosed", WorldShopClosed);
        --mWaitClose;

        if (mWaitClose == 0)
        {
            Debug.LogWarning("WorldShopClosed invoke:Logout");

            ClientManager.Instance.Logout();
            SyncManager.Instance.SyncLogout();
        }
    }
}

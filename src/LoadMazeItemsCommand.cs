using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Retrieves a list of items that the player owns a bject pointing to.
/// This list will be used when spawning/parenting the maze items.
/// </summary>
public class LoadMazeItemsCommand : QueueableObject
{
    GSFOID mPlayerId;

    public LoadMazeItemsCommand(GSFOID playerID, bool async)
    {
        mPlayerId = playerID;
    }

    public override void Begin()
    {
        //Redirecting this to the already in-use scene manager
        if (BuilderOptions.Instance != null)
        {
            BuilderOptions.Instance.yardItems.Clear();
            BuilderOptions.Instance.mazeItems.Clear();
        }

        if (MazeManager.Instance.mazeId == null)
        {
            Debugger.LogWarning("Maze ID was null!");
            End();
        }
        else
        {
            NotificationService<List<ItemBase>>.AddListener("MazeItemEvent", MazeResponse);
            MazeManager.Instance.GetMazeItems(MazeManager.Instance.mazeId, mPlayerId);
        }
    }

    void MazeResponse(List<ItemBase> mazeItems)
    {
        NotificationService<List<ItemBase>>.RemoveListener("MazeItemEvent", MazeResponse);

        if (mazeItems.Count == 0)
        {//there aren't any maze items, which is not cause for a crash, especially if it's our home

            Debug.LogWarning("No maze items to load, continue to next step");
            End();
        }
        else
        {

            //load the asset map and the memberObjectMap from those gsfitems
            NotificationService<List<ItemBase>>.AddListener("FinishedLoadingYardItems", FinishLoadingYardItems);
            // AddToSceneAsync spawns the items and is expected to raise FinishedLoadingYardItems
            // when done.
            GameObject obj = new GameObject("YardItemLoader");
            AddToSceneAsync loader = obj.AddComponent<AddToSceneAsync>();
            loader.itemList = mazeItems;

            // In someone else's yard the command ends at once and drops the listener, so parenting
            // never runs from here while spawning goes on.
            if (ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid)
            {//i'm not in my own yard: I want my own maze loaded now to display in my player cart
                NotificationService<List<ItemBase>>.RemoveListener("FinishedLoadingYardItems", FinishLoadingYardItems);
                End();
            }
        }

    }

    /// <summary>
    /// After the yard items are spawned, parenting is requested and End waits for
    /// ParentingResponse.
    /// </summary>
    void FinishLoadingYardItems(List<ItemBase> items)
    {
        NotificationService<List<ItemBase>>.RemoveListener("FinishedLoadingYardItems", FinishLoadingYardItems);
        NotificationService<bool>.AddListener("ParentingResponse", ParentingResponse);
        MazeManager.Instance.MazeItemParenting();
    }

    void FinishLoadingMazeItems(bool loaded)
    {
        NotificationService<bool>.RemoveListener("FinishLoadingMazeItems", FinishLoadingMazeItems);
        NotificationService<bool>.AddListener("ParentingResponse", ParentingResponse);
        MazeManager.Instance.MazeItemParenting();
    }

    void ParentingResponse(bool loaded)
    {
        LoadMazeScene[] textureUpdaters = FindObjectsOfType(typeof(LoadMazeScene)) as LoadMazeScene[];
        foreach (LoadMazeScene updater in textureUpdaters)
        {
            if (updater.scene == LoadMazeScene.SceneName.Expansion)
            {
                // Expansion portals get the expansion port name "PORT_" plus the maze id, for example
                // PORT_42 for maze id 42.
                updater.ExpansionPortPoint = "PORT_" + MazeManager.Instance.mazeId;
            }
        }
        NotificationService<bool>.RemoveListener("ParentingResponse", ParentingResponse);
        End();
    }
}

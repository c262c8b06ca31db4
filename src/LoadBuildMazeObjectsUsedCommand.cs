/*
 * Builds the saved pieces of MazeManager's current maze id and ends on the
 * BuildMazePiecesUsedEvent notification. It unsubscribes before ending and ignores the piece list
 * the event carries.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadBuildMazeObjectsUsedCommand : QueueableObject
{
    public LoadBuildMazeObjectsUsedCommand() { }

    public override void Begin()
    {
        NotificationService<List<GSFMazePiece>>.AddListener("BuildMazePiecesUsedEvent", LocationResponse);
        MazeManager.Instance.BuildSavedObjects(MazeManager.Instance.mazeId);
    }

    private void LocationResponse(List<GSFMazePiece> build)
    {
        NotificationService<List<GSFMazePiece>>.RemoveListener("BuildMazePiecesUsedEvent", LocationResponse);
        End();
    }

}

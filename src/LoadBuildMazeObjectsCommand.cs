/*
 * Asks MazeManager to build the maze objects that are not yet saved and ends when
 * BuildMazePiecesEvent fires. The listener is removed first and the received list is not used.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadBuildMazeObjectsCommand : QueueableObject
{
    public LoadBuildMazeObjectsCommand() { }

    public override void Begin()
    {
        NotificationService<List<GSFPlayerBuildObject>>.AddListener("BuildMazePiecesEvent", LocationResponse);
        MazeManager.Instance.BuildNotSavedObjects();
    }

    private void LocationResponse(List<GSFPlayerBuildObject> build)
    {
        NotificationService<List<GSFPlayerBuildObject>>.RemoveListener("BuildMazePiecesEvent", LocationResponse);
        End();
    }
}

/*
 * Starts editing the current maze through MazeManager. It waits for StartEditMazeEvent, calls
 * EndSaveProcess and ends. With no maze id it warns and ends.
 */
using System.Collections.Generic;

/// <summary>
/// Load maze pieces from Start Edit Maze service
/// </summary>
public class LoadStartEditMazeCommand : QueueableObject
{
    public LoadStartEditMazeCommand()
    {
    }

    public override void Begin()
    {
        if (MazeManager.Instance.mazeId == null)
        {
            Debugger.LogWarning("MazeId was null!");
            End();
        }
        else
        {
            // The listener is added before StartEditMaze, so a response raised during that call is
            // still caught.
            NotificationService<List<GSFPlayerMazePiece>>.AddListener("StartEditMazeEvent", MazeResponse);
            MazeManager.Instance.StartEditMaze(MazeManager.Instance.mazeId);
        }
    }

    private void MazeResponse(List<GSFPlayerMazePiece> items)
    {
        // The listener is removed before any other work, so a later StartEditMazeEvent does not
        // call End again.
        NotificationService<List<GSFPlayerMazePiece>>.RemoveListener("StartEditMazeEvent", MazeResponse);

        MazeManager.Instance.EndSaveProcess();
        End();
    }
}

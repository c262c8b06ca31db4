using UnityEngine;

/// <summary>
/// Requests the maze id of the given player (null for the local player).
/// </summary>
public class LoadMazeIdCommand : QueueableObject
{
    BaseLoadScript mLoadScript;
    GSFOID mPlayerId = null;

    public LoadMazeIdCommand(GSFOID playerID)
    {
        if (playerID == ClientManager.Instance.player.oid)
            playerID = null;
        mPlayerId = playerID;
    }

    public override void Begin()
    {
        NotificationService<GSFOID>.AddListener("MazeIdEvent", MazeResponse);
        MazeManager.Instance.GetMazeId(mPlayerId);
    }

    void MazeResponse(GSFOID mazeId)
    {
        NotificationService<GSFOID>.RemoveListener("MazeIdEvent", MazeResponse);

        // The returned maze id is not used here; MazeManager handles it.
        End();
    }
}

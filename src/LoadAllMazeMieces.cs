/*
 * Asks MazeManager for all maze pieces and ends when LoadedAllMazePieces is broadcast,
 * unsubscribing first and ignoring the value.
 */
using UnityEngine;

public class LoadAllMazeMieces : QueueableObject
{
    public LoadAllMazeMieces() { }

    public override void Begin()
    {
        NotificationService<bool>.AddListener("LoadedAllMazePieces", DoneLoading);
        MazeManager.Instance.GetAllMazePieces();
    }

    void DoneLoading(bool done)
    {
        NotificationService<bool>.RemoveListener("LoadedAllMazePieces", DoneLoading);

        End();
    }
}

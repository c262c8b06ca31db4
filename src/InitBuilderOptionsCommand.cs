/*
 * Marks every maze piece as loaded in BuilderOptions, broadcasts MazeLoaded and finishes at once.
 */
using UnityEngine;

public class InitBuilderOptionsCommand : QueueableObject
{
    public InitBuilderOptionsCommand() { }

    public override void Begin()
    {
        BuilderOptions.Instance.allMazePiecesLoaded = true;
        NotificationService<bool>.Notify("MazeLoaded", true);

        End();
    }
}

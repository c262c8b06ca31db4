/*
 * Picks up a collectable through Action, which checks for respawns before counting.
 */
using UnityEngine;

public class TaskCollectableItem : TaskActionItem
{
    public void Pick()
    {
        Action();
    }

}

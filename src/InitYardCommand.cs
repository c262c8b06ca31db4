/*
 * Broadcasts YardLoaded with true and finishes immediately.
 */
using UnityEngine;

public class InitYardCommand : QueueableObject
{
    public InitYardCommand() { }

    public override void Begin()
    {
        NotificationService<bool>.Notify("YardLoaded", true);
        End();
    }
}

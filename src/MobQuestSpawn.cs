/*
 * A queue item whose constructor and Begin have empty bodies.
 */
using UnityEngine;


public class MobQuestSpawn : QueueableObject
{
    public MobQuestSpawn()
    {
    }

    public override void Begin()
    {
    }
}

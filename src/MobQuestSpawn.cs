using UnityEngine;
using Mod.Util.Localization;
using Mod.Core.Net;


/// <summary>
/// Begin does nothing and never calls End.
/// </summary>
public class MobQuestSpawn : QueueableObject
{
    public MobQuestSpawn()
    {
    }

    public override void Begin()
    {
    }
}

/*
 * Parses this object's name as a quest instance oid, detaches the object from its spawn point in
 * the active multiplayer quest, and destroys it.
 */
using UnityEngine;
using System.Linq;

public class DestroyNix : MonoBehaviour
{
    void RemoveNix()
    {
        GSFOID quest_instance_oid = new GSFOID(long.Parse(name));

        QuestBase activeQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);
        // Without an active multiplayer quest, nothing is destroyed.
        if (activeQuest == null)
        {
            return;
        }

        foreach (SpawnPoint spawnPoint in activeQuest.spawnPoints[quest_instance_oid].Sps)
        {
            if (spawnPoint.attachedObjects.Contains(gameObject))
            {
                spawnPoint.DetachObject(gameObject);
                break;
            }
        }

        Destroy(gameObject);
    }
}

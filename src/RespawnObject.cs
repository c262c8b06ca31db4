/*
 * When its script starts, asks the sync layer to spawn the active world event at this object's
 * name and position, if such a quest exists; ending just moves on to the next script.
 */
using UnityEngine;

public class RespawnObject : LDScript
{
    public override void StartScript()
	{
        QuestBase availableEvent = QuestManager.Instance.GetActiveQuest(QuestType.WorldEvent);

        if (availableEvent != null)
        {
            SyncManager.Instance.SyncActionNotify(null, availableEvent.template.oid, ClientManager.Instance.player.oid, "SuggestSpawnWorldEvent", gameObject.name, AffinityConversion.ToAffinityPosition(transform.position), null, true, false, null, null);
        }
	}
	
	public override void EndScript()
	{
		goToNextScript();
	}
}

/*
 * On click, abandons the active multiplayer quest unless there is none or it is already completed.
 */
using UnityEngine;

public class USCancelQuest : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        QuestBase quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);
        if (quest != null && !QuestManager.Instance.ActiveQuestCompleted(QuestType.Multiplayer))
        {
            QuestManager.Instance.AbandonQuest(quest.playerQuestId, quest.template.oid, quest.parentLocationId);
        }
    }
}

/*
 * Queued step that adds one mob quest's icon to the mission tracker grid, and rebuilds the grid
 * afterwards when asked to. The constructor subscribes to GameQueueEnabled, so a disable notice
 * that arrives while the step waits marks it cancelled. Begin unsubscribes first. It ends with
 * Failed when the step was cancelled or mob quest event handling is off, and otherwise with End,
 * even when the tracker widget is absent.
 */
using UnityEngine;

public class AddMobquestTweenGrid : QueueableObject
{
    private Mobquest mQuest;
    private TweenItemCallback mCallback;
    private bool mRepopulate;

    public AddMobquestTweenGrid(Mobquest quest, TweenItemCallback callback, bool repopulate)
    {
		NotificationService<bool>.AddListener("GameQueueEnabled", OnGameQueueStateChange);
		
        mQuest = quest;
        mCallback = callback;
        mRepopulate = repopulate;
    }
	
	private bool mCancelled;

    public override void Begin ()
    {
		NotificationService<bool>.RemoveListener("GameQueueEnabled", OnGameQueueStateChange);
		
		if (mCancelled || !QuestManager.Instance.EventHandlingEnabled(QuestType.Mobquest))
		{
			Failed();
			return ;
		}
		
        UIWidget sw = UIManager.Instance.root.FindWidget("MissionSW Tracker");
        if (sw != null)
        {
            USPopulateTweenGrid tween = sw.FindWidget("MissionGrid", true).GetScript<USPopulateTweenGrid>();
            TweenGridItem item = new TweenGridItem();
            item.oid = mQuest.template.oid;
            item.texture = mQuest.gridTexture;
            item.tooltip = mQuest.jsonData.FindChild("Task_Title").AsString();
            item.sortOrdinal = 1;
            item.onClick = mCallback;
            item.UIface = "Button Icon CircleMobQ";
            
            tween.AddGridItem(item);
            
            if (mRepopulate)
            {
                tween.RepopulateGrid();
            }
        }
        End();
    }
	
	private void OnGameQueueStateChange(bool enabled)
	{
		if (!enabled)
		{
			// Only a false notice sets the flag; a later true notice does not clear it.
			mCancelled = true;
		}
	}
}

/*
 * Queued step that asks the quest service how many milliseconds have passed since the start flag
 * was collected, then stores that value on the quest. It also stores the local time it was read,
 * so both are recorded together. The step ends only when a reply or an error comes back, so the
 * next queued step waits for the callback.
 */
using System;
using UnityEngine;

public class CheckStartFlagCollected : QueueableObject
{
	#region Private Members
	private MultiplayerQuest mQuest;
	#endregion

    public CheckStartFlagCollected(MultiplayerQuest quest)
    {
        mQuest = quest;
    }

    public override void Begin()
    {
        // The reply arrives later through HandleRuleCount or HandleError, so End is not called
        // here.
        QuestManager.Instance.GetRuleCount(mQuest.playerQuestId,
                                            mQuest.template.oid,
                                            mQuest.parentLocationId,
                                            "Item.Collectable.StartFlag@Evaluate:CreateTime.Time.MilliSecond", null,
                                            false, HandleRuleCount,
                                            HandleError);
    }

	private void HandleRuleCount(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
								 params object[] viewContext)
	{
		var startFlagData = (GSFGetRuleCountSvc.GSFResponse) response.Body;
		// The rule's count field holds the elapsed milliseconds, not a number of items.
		var startFlagTime = (int)startFlagData.count;

		mQuest.gameSyncReadingTime = DateTime.Now;
		mQuest.gameTimeSyncValueInMs = startFlagTime;
		Debugger.Log("MILLISECONDS SINCE STARTED: " + startFlagTime);
		End();
	}

	private void HandleError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request,
							 params object[] viewContext)
	{
		// The error path also calls End, so a failed lookup does not stall the queue, but the
		// quest's sync values are left as they were.
		Debugger.LogError("Check Start Flag - Error Getting Rule Count");
		End();
	}
}

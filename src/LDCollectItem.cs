/*
 * Asks QuestManager to add one quest item, identified by the itemId string, each time StartScript
 * runs, until limit requests have been made. Start reads the player-quest and quest ids from
 * TaskController's current task, but only when isChildOfQuest is set and a task exists. Otherwise
 * both ids stay unset and are still passed in the request. The request is asynchronous, and only a
 * failure is reported, through the error callback's log line.
 */
using System;


public class LDCollectItem : LDScript
{
    private GSFOID mQuestId;

    private GSFOID mPlayerQuestId;

    /// <summary>
    /// Counts requests sent, not confirmed adds; it rises before any reply arrives.
    /// </summary>
    private int mTriggerCount;

    public string itemId = "289919226014965161";

    /// <summary>
    /// Zero means no cap; for example, limit 3 lets only the first three StartScript calls send a
    /// request.
    /// </summary>
    public int limit;

    public bool isChildOfQuest;

    private void Start()
    {
        Task task = TaskController.Instance.currentPlayerTask;

        if (task != null && isChildOfQuest)
        {
            mPlayerQuestId = task.PlayerQuestId;
            mQuestId = task.quest.oid;
        }
    }

    public override void StartScript()
    {
        // Stays 0 when parsing throws, so a non-numeric or out-of-range itemId skips the request.
        // The check below also skips zero or negative ids.
        long parsedOID = 0;
        try
        {
            parsedOID = long.Parse(itemId);
        }
        catch (Exception exception)
        {
           Debugger.LogError("Failed to parse item id to long. " + exception.Message);
        }

        if (parsedOID > 0)
        {
            if (limit == 0 || mTriggerCount < limit)
            {
                GSFZoneInstance zone = ZoneManager.Instance.currentZone;
                GSFObjectPosition position = new GSFObjectPosition();

                position.x = 0;
                position.y = 0;
                position.z = 0;

                // Asks for quantity 1 at the zone origin; the zone oid is null when no zone is
                // loaded.
                QuestManager.Instance.AddQuestItem(mPlayerQuestId, mQuestId, string.Empty, new GSFOID(long.Parse(itemId)), 1,string.Empty, 
                                                    (zone == null) ? null : zone.oid, position, null, null, string.Empty, null, AddFetchedQuestItemCallback, AddFetchedQuestItemError);

                mTriggerCount++;
            }
        }
    }

    private void AddFetchedQuestItemCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {      
    }

    private void AddFetchedQuestItemError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
       Debugger.LogError("AddFetchedQuestItem has failed.");
    }

    public override void EndScript()
    {
    }

    public void SetItemOID(string itemOID)
    {
        this.itemId = itemOID;
    }
}

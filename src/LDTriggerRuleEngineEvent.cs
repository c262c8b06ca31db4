/*
 * Fires a rule engine event each time the level script starts, parsing the event id from text and
 * passing along the quest id captured at Start, up to an optional limit.
 */
using System;

public class LDTriggerRuleEngineEvent : LDScript
{
    public string eventId = "322570323314326927";
    public int limit = 0;
    public bool sendEventToQuest = false;
    private int mTriggerCount = 0;
    /// <summary>
    /// Set only at Start and only when sendEventToQuest is true; otherwise the default value is
    /// passed.
    /// </summary>
    private GSFOID mPlayerQuestId;

    void Start()
    {
        if (sendEventToQuest)
        {
            Task task = TaskController.Instance.currentPlayerTask;
            if (task != null)
            {
                mPlayerQuestId = task.PlayerQuestId;
            }
        }
	}

    public override void StartScript()
    {
        long eventOId = 0;
        try
        {
            eventOId = Int64.Parse(eventId);
        }
        catch (Exception e)
        {
            // On a parse failure, eventOId stays 0 and the event is skipped after the error is
            // logged.
            Debugger.LogError("Failed to parse event id to long. " + e.Message);
        }

        if (eventOId > 0)
        {
            // A limit of 0 means no limit. Example: with limit 2, the first two calls fire and
            // later calls do nothing.
            if (limit == 0 || mTriggerCount < limit)
            {
                RuleEngineEventManager.Instance.PerformEvent(new GSFOID(eventOId), mPlayerQuestId);
                mTriggerCount++;
            }
        }
    }

    public override void EndScript()
    {
        // LD scripts will set it to go to next script. Let the event manager controls
        // which event to go next.
    }

    public void SetEventOID(string eventOID)
    {
        // The new id is used at the next StartScript, where it is parsed.
        eventId = eventOID;
    }
}

/*
 * Fires every script in ldScriptList when LDScriptManager accepts the interaction and the task
 * object lies within triggerDistance of this trigger. Afterwards it disables the trigger unless
 * keepTriggerActive is set, moving OnClick triggers to the ignore-raycast layer so they can no
 * longer be clicked. If addCollectableItem is set, it also runs the TaskActionItem on this object
 * when one is present.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Simple Trigger For Task")]
public class LDSimpleTriggerForTask : LDSimpleTrigger
{
    public GameObject gameObjectForTaskDistance;

    public override void TriggerScripts()
    {
        // Copied before the check because IsDistanceValidForTask reads mUseDistance, not
        // useDistance.
        mUseDistance = useDistance;
        if (!LDScriptManager.Instance.IsInteractionValid(this))
        {
            return;
        }
        if (IsDistanceValidForTask(transform.position, triggerDistance))
        {
            foreach (string script in ldScriptList)
            {
                TriggerScript(script);
            }

            if (!keepTriggerActive)
            {
                triggerActive = false;
                if (eventType == EventType.OnClick)
                {
                    gameObject.layer = RaycastLayer.IgnoreRaycast;
                }
            }

            if (addCollectableItem)
            {
                TaskActionItem item = gameObject.GetComponent<TaskActionItem>();
                if (item != null)
                {
                    item.Action();
                }
            }
        }
        
    }

    /// <summary>
    /// Passes when distance checking is off or no task object is assigned. Otherwise the inclusive
    /// limit applies: with dist 5, a distance of exactly 5 passes and 5.01 fails.
    /// </summary>
    bool IsDistanceValidForTask(Vector3 pos, float dist)
    {
        if (mUseDistance && gameObjectForTaskDistance != null)
        {
            float distance = Vector3.Distance(gameObjectForTaskDistance.transform.position, pos);
            if (distance > dist)
                return false;
            else
                return true;
        }
        return true;
    }
}

using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Random Trigger")]
public class LDRandomTrigger : LDSimpleTrigger
{
    int mIdxCount;

    public override void StartScript()
    {
        // External triggers fire straight away on start instead of waiting for player input.
        if (eventType == EventType.OnExternalTrigger)
        {
            TriggerScripts();
        }
        else if(gameObject.GetComponent<TaskActionItem>() != null && gameObject.GetComponent<TaskActionItem>().microgame != null)
        {
            Debug.LogWarning("Trigger for " + name + " is not activated in microgame");
        }else
        {
            triggerActive = true;
        }
    }
    public override void EndScript()
    {
        
    }

    public override void TriggerScripts()
    {
        mUseDistance = useDistance;
        if (LDScriptManager.Instance.IsInteractionValid(this) == false && forcedTrigger == false)
        {
            return;
        }

        if (IsDistanceValid(triggerDistance))
        {
            TriggerRandomActiveScript();

            if (!keepTriggerActive)
            {
                // Disarm after one firing; OnClick triggers also leave raycasts so they can no
                // longer be clicked.
                triggerActive = false;
                if (eventType == EventType.OnClick)
                    gameObject.layer = RaycastLayer.IgnoreRaycast;
            }
        } 
    }

    void TriggerRandomActiveScript()
    {
        //Check to make sure you didn't just go infinitely through every one of your scripts
        if (mIdxCount < ldScriptList.Count)
        {
            // Random.value can return exactly 1, which would index one past the end; the Min
            // clamps that case to the last entry.
            int randomNumber = Mathf.Min((int)System.Math.Floor(Random.value * ldScriptList.Count), ldScriptList.Count - 1);
            //Try to trigger the random script. If it fails, mark that it has tried to go through 1 more script and go through the function again
            if (TriggerScript(ldScriptList[randomNumber]) == false)
            {
                // Each failed pick counts once; after ldScriptList.Count failures the recursion
                // stops, even if some entries were never drawn, since picks can repeat.
                mIdxCount++;
                TriggerRandomActiveScript();
                return;
            }
            else
            {
                mIdxCount = 0;
            }
        }
        // Reset on every exit path so the next trigger starts with a full retry budget.
        mIdxCount = 0;
    }

}

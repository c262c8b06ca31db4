/*
 * Fires its chain only after it has been triggered numberOfTries times, and only when every linked
 * conditional trigger in ldConditionalList has also reached its own try count. When it fires, it
 * can also fire each linked trigger through the plain LDSimpleTrigger path and reset their
 * counters, so a group of triggers completes together.
 */
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Conditional Trigger")]
public class LDConditionalTrigger : LDSimpleTrigger
{
    public int numberOfTries = 1;

    public bool triggerAllConditionalScripts = true; 

    public List<GameObject> ldConditionalList = new List<GameObject>();

    /// <summary>
    /// Counts valid triggers; linked triggers read and reset this field directly.
    /// </summary>
    protected int mAttemptedTries = 0; 

    public override void StartScript()
    {
        // External triggers fire at once; every other event type is only armed here.
        if (eventType == EventType.OnExternalTrigger)
        {
            TriggerScripts();
        }
        else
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

        if (!LDScriptManager.Instance.IsInteractionValid(this))
        {
            Debug.LogWarning("LDConditionalTrigger interaction is not valid");
            return;
        }

        if (IsDistanceValid(triggerDistance))
        {
            // With numberOfTries 3, the first two valid calls return here and the third goes on.
            // Firing does not reset this counter, so later calls pass straight through unless a
            // linked trigger resets it.
            mAttemptedTries = mAttemptedTries + 1;

            if (mAttemptedTries < numberOfTries)
            {
                return;
            }

            foreach (GameObject ldScriptGO in ldConditionalList)
            {
                LDConditionalTrigger ldConditionalScript = ldScriptGO.GetComponent<LDConditionalTrigger>();

                // Any linked trigger still short of its tries blocks firing. This trigger keeps
                // its count, so the next call checks the links again.
                if (ldConditionalScript != null && (ldConditionalScript.numberOfTries > ldConditionalScript.mAttemptedTries))
                {
                    return;
                }
            }

            if (triggerAllConditionalScripts)
            {
                foreach (GameObject ldScriptGO in ldConditionalList)
                {
                    LDConditionalTrigger ldConditionalScript = ldScriptGO.GetComponent<LDConditionalTrigger>();
                    if (ldConditionalScript == null)
                    {
                        continue;
                    }
                    // After the reset, the linked trigger must collect its tries again before it
                    // can fire on its own.
                    ldConditionalScript.mAttemptedTries = 0;
                    ldConditionalScript.BaseTriggerScripts();
                }
            }

            base.TriggerScripts();

            if (!keepTriggerActive)
            {
                triggerActive = false;

                if (eventType == EventType.OnClick)
                {
                    // On the ignore-raycast layer, further clicks no longer reach an OnClick
                    // trigger.
                    gameObject.layer = RaycastLayer.IgnoreRaycast;
                }
            }
        }
    }

    protected void BaseTriggerScripts()
    {
        // Lets linked triggers run LDSimpleTrigger's firing without this class's try and link
        // checks.
        base.TriggerScripts();
    }
}

using UnityEngine;

/* 
 * RewardSequenceScript class, 
 * a program (script) that is loaded from the reward sequence
 * this base script should be derived off when creating new scripts
 * the script will be loaded at runtime from the Reward Sequence editor
 *
 * This script is the defult script if no other script is attached
 * 
 */

public class RewardSequenceScriptDefault : RewardSequenceBaseScript
{
    // Constructor
    public RewardSequenceScriptDefault()
    {
    }

    public override void StartScript(string root, Callback callback)
    {
        base.StartScript(root, callback);
        // No content to load, so it reports readiness at once and the window starts appearing
        // immediately.
        mCallback();
    }

}

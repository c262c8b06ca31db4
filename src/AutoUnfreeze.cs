/*
 * Sets LDScriptManager's task item state to PickupDisabled for UnfreezeAbility.autoUnfreezeTimer
 * seconds, unfreezes the player, then puts back the saved state and removes itself. Both restores
 * skip the write while the loading screen or the "TransitionQueue" transition is active.
 */
using UnityEngine;
using System.Collections;

public class AutoUnfreeze : MonoBehaviour
{
    LDScriptManager.TaskItemState mPrevState;

    public void Unfreeze()
    {
        StartCoroutine(AutoUnfreezePlayer());
    }

    public void RestoreState()
    {
        if (!AWLoadingScreen.isActive && !TransitionManager.Instance.QueueActive("TransitionQueue"))
        {
            LDScriptManager.Instance.taskItemState = mPrevState;
        }
    }

    protected IEnumerator AutoUnfreezePlayer()
    {
        mPrevState = LDScriptManager.Instance.taskItemState;
        LDScriptManager.Instance.taskItemState = LDScriptManager.TaskItemState.PickupDisabled;
        // Seconds are scaled by 1000 and truncated, so 1.5 gives 1500.
        Timer t = new Timer((int)(UnfreezeAbility.autoUnfreezeTimer * 1000.0f));
        while(!t.Elapsed)
        {
            yield return null;
        }

        UnfreezeAbility.UnFreezeSelf(true);

        RestoreState();

        Destroy(this);
    }

    void OnDestroy()
    {
        if (!AWLoadingScreen.isActive && !TransitionManager.Instance.QueueActive("TransitionQueue"))
        {
            LDScriptManager.Instance.taskItemState = mPrevState;
        }
    }
}

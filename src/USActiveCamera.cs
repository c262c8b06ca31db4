/*
 * On click, deactivates the radial menu camera, unless Check is set and the task being viewed is a
 * minigame. When TurnOffIgnore is set, it also re-enables player input. Both flags come from
 * serialized tags.
 */
using UnityEngine;

public class USActiveCamera : UIScript
{
    private bool mCheck = false;
    private bool mTurnOffIgnore = false;//This determines whether PlayerController.ignoreInput will be set back to false.

    public USActiveCamera()
    {
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // When Check is off, short-circuiting means viewingTask is never read.
        if (!mCheck || TaskController.Instance.viewingTask.TaskType != QuestTypes.MINIGAME)
        {
            RadialMenuManager.Instance.DeactivateCamera(true);
        }
        if (mTurnOffIgnore)
        {
            PlayerController.ignoreInput = false;
        }        
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("Check"))
        {
            mCheck = node.AsBool();
        }

        if (node.TagIs("TurnOffIgnore"))
        {
            mTurnOffIgnore = node.AsBool();
        }
    }
}

/*
 * Gives UI focus to the widget named by the "Target" setting when its owner is clicked.
 */
using UnityEngine;
public class USSetFocus : UIScript
{
    private string mTarget;
    private UIWidget mTargetWidget;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // The target is looked up and kept once it is found; until then, the search runs again on
        // each click.
        if (mTarget != null && mTargetWidget == null)
        {
            // Find the target widget
            mTargetWidget = UIManager.Instance.root.FindWidget(mTarget);
        }

        if (mTargetWidget != null)
        {
            UIManager.Instance.GiveFocusTo(mTargetWidget);
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Target"))
            mTarget = node.AsString();
    }
}

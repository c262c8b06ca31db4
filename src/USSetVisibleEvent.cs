using UnityEngine;

/// <summary>
/// Shows or hides the owning widget when the event fires: a bool param says which; an event with
/// no bool sets the configured Value (true if the layout gives none).
/// </summary>
public class USSetVisibleEvent : GameEvents
{
    private bool mValue = true;

    public override void FireEvent(object param)
    {
        if (owner != null)
        {
            owner.visible = param is bool ? (bool)param : mValue;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        foreach (TreeNode child in node.children)
        {
            if (child.TagIs("Value"))
            {
                mValue = child.AsBool();
            }
        }
    }
}

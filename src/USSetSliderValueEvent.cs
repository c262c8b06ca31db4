/*
 * When fired, sets the owning slider to the value read from the "Value" child node; an owner that
 * is not a UISlider is ignored.
 */
using UnityEngine;

public class USSetSliderValueEvent : GameEvents
{
    private float mValue;

    public override void FireEvent(object param)
    {
        UISlider widget = owner as UISlider;
        if (widget != null)
        {
            widget.value = mValue;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        // The last "Value" child wins; without one the value stays 0.
        foreach (TreeNode child in node.children)
        {
            if (child.TagIs("Value"))
            {
                mValue = child.AsFloat();
            }
        }
    }
}

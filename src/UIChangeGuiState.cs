/*
 * Sets the global GUI state to the value from the State tag when the inherited UIEvent trigger
 * fires.
 */
using System;
using UnityEngine;

public class UIChangeGuiState : UIEvent
{
    private GUIStateManager.State state;

    protected override void Event()
    {
        GUIStateManager.Instance.currentState = state;
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        if (!node.TagIs("State"))
        {
            return;
        }
        // ignoreCase is false, so the name must match an enum member exactly; an unknown name
        // makes Enum.Parse throw.
        state = (GUIStateManager.State)Enum.Parse(typeof(GUIStateManager.State), node.value.ToString(), false);
    }
}

/*
 * Base for scripts that run Event either on a left click or once at init, depending on the
 * serialized On tag; subclasses override Event.
 */
using System;
using UnityEngine;

public class UIEvent : UIScript
{
    public enum EventOn
    {
        Click,
        Init
    }

    /// <summary>
    /// Without an On tag this keeps the default Click, the enum's zero value.
    /// </summary>
    public UIEvent.EventOn on
    {
        get;
        private set;
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        if (this.on != UIEvent.EventOn.Click)
        {
            return;
        }
        // Only the left mouse button (Mouse0) triggers the event.
        if (key != KeyCode.Mouse0)
        {
            return;
        }
        this.Event();
    }

    public override void OnInit()
    {
        base.OnInit();
        if (this.on != UIEvent.EventOn.Init)
        {
            return;
        }
        this.Event();
    }

    /// <summary>
    /// Does nothing here; subclasses supply the action.
    /// </summary>
    protected virtual void Event()
    {
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        if (!node.TagIs("On"))
        {
            return;
        }
        // Parsing is case-sensitive, and a name that is not a member makes Enum.Parse throw.
        this.on = (UIEvent.EventOn)Enum.Parse(typeof(UIEvent.EventOn), node.value.ToString(), false);
    }
}

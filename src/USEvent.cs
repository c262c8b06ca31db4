/*
 * Exposes a widget's mouse click and mouse-down events as assignable callbacks that receive the
 * owning widget; with no callback assigned nothing happens, and button releases are not forwarded.
 */
using UnityEngine;

public class USEvent : UIScript
{
    public CallbackDelegate<UIWidget> OnMouseClickEvent;
    public CallbackDelegate<UIWidget> OnMouseDownEvent;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (OnMouseClickEvent != null)
            OnMouseClickEvent(owner);
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (OnMouseDownEvent != null && isDown)
            OnMouseDownEvent(owner);
    }

}

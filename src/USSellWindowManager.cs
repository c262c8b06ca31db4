/*
 * Puts its frame at index 0 of the UI manager's front frames for as long as the script lives. It
 * closes the "Sell Confirm Window" by simulating a click on its cancel button, either when the
 * mouse button is down outside the fully visible window or when a notification becomes the current
 * menu.
 */
using UnityEngine;
using System;
public class USSellWindowManager : UIScript
{
    UIWidget mWidget;

    public override void OnInit()
    {
        base.OnInit();
        UIManager.Instance.InsertFrontFrameAt(owner as UIFrame, 0);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        UIManager.Instance.RemoveFrontFrame(owner as UIFrame);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mWidget == null)
        {
            // The lookup is repeated each frame until the child is found, and the result is then
            // kept.
            mWidget = owner.FindWidget("Sell Confirm Window");
        }

        // The mouse position is divided by resolutionScale before the hit test so that it is in
        // the same units as the widget region.
        if (mWidget != null && mWidget.alpha == 1f && ((!mWidget.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale) && Mouse.Instance.IsButtonDown(KeyCode.Mouse0)) || HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Notification))
        {
            UIButton bt = mWidget.FindWidget("CancelBTN") as UIButton;
            if (bt != null)
            {
                USSellCloseButton script = bt.GetScript<USSellCloseButton>();
                if (script != null)
                {
                    // The click goes through USSellCloseButton so that the clothing-slot restore
                    // runs just as on a real cancel.
                    script.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
                }
            }
        }
    }
}

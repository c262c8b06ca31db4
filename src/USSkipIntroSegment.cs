/*
 * Clicking this element sets the static IntroObjectController.fastForwardIntroPart flag, hides the
 * element, and clears its hover state when it is a UiTweenButton.
 */
using UnityEngine;

public class USSkipIntroSegment : UIScript
{
    public USSkipIntroSegment()
    {
    }


    public override void OnMouseClick(KeyCode button, Vector2 pos)
    {
        IntroObjectController.fastForwardIntroPart = true;

        owner.visible = false;
        if (owner is UiTweenButton)
        {
            (owner as UiTweenButton).OnHover(false);
        }
    }

}

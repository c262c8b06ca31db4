/*
 * On its first OnInit only, clicks the settings layout's full-screen and player-names check
 * buttons when those options are off. It sends a synthetic mouse-down and click through each
 * button's USEventDispatcher, so the handlers behind the buttons run as if the user had clicked.
 * The initialized flag stops a second init from toggling them again.
 */
using UnityEngine;

public class USPopulateResolutions : UIScript 
{
    public override void OnInit()
    {
        if (initialized)
            return;
        initialized = true;

        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout") as UIFrame;
        if (!ResolutionManager.Instance.isFullScreen)
        {
            // The button must exist in the frame and carry a USEventDispatcher, or this throws.
            UIButton btn = frame.FindWidget("Check FullScreen") as UIButton;            
            USEventDispatcher dispatcher = btn.GetScript<USEventDispatcher>();
            dispatcher.OnMouseButton(KeyCode.Mouse0, Vector2.zero, true);
            dispatcher.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
        }

        if (!ResolutionManager.Instance.playerNames)
        {
            UIButton btn = frame.FindWidget("Check PlayerNames") as UIButton;
            USEventDispatcher dispatcher = btn.GetScript<USEventDispatcher>();
            dispatcher.OnMouseButton(KeyCode.Mouse0, Vector2.zero, true);
            dispatcher.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
        }

        
    }

    private bool initialized = false;
}

/*
 * A click sets the UI pause flag and pauses the mini-game. When the Task menu is visible, it also
 * attaches USResumePlayer to the job frame's close button. PausePlayer is static and can be called
 * without an instance.
 */
using UnityEngine;

public class USPausePlayer: UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        PausePlayer();

        if(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Task))
        {
            UIFrame jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout") as UIFrame;
            UIButton closeButton = jobFrame.FindWidget("CloseBTN") as UIButton;
            closeButton.AddScript<USResumePlayer>();
        }
    }

    public static void PausePlayer()
    {
        PlayerController.IsUIPaused = true;
        MiniGameManager.Instance.PauseGame();

        // TaskGUI.isStopped is set only when IsMenuVisible reports true for the combined mask of
        // the settings, logout, options, outside-link and exit-message menus.
        if(HUDManager.Instance.IsMenuVisible(
                            HUDManager.MenuState.GameSettings |
                            HUDManager.MenuState.Logout |
                            HUDManager.MenuState.Options |
                            HUDManager.MenuState.OutsideLink |
                            HUDManager.MenuState.ExitMessage))
        {
            TaskGUI.isStopped = true;
        }
    }
}

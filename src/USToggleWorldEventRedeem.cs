/*
 * Toggles the redeem window on a left click. The click plays a sound and loads the layout, and the
 * load callback finds the window by name and flips its visibility. Showing the window pauses the
 * player and hides the main HUD; hiding it restores only the HUD.
 */
using UnityEngine;

public class USToggleWorldEventRedeem : UIScript
{
    const string cLayoutPath = "UI/Layouts/MobQuest_EggHunt_Layout.txt";
    const string cLayoutRoot = "root uiwidget MobQuest_EggHunt_Layout";
    const string cRedeemWindowName = "root WorldEventRedeemWindow_Layout";

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        SoundManager.Instance.PlayMapped("Default:onMouseClick");

        if (key == KeyCode.Mouse0)
        {
            // The load is asynchronous, and OnRedeemControlLoaded does the toggling once the root
            // is ready.
            UIManager.Instance.LoadLayout(cLayoutPath, cLayoutRoot, OnRedeemControlLoaded);
        }
    }

    private void OnRedeemControlLoaded(UIWidget root)
    {
        UIWidget win = root.FindWidget(cRedeemWindowName);

        if (win == null)
        {
            return;
        }

        // Toggled again (the window's Close), it hides the window and gives the HUD back.
        if (win.visible)
        {
            win.visible = false;
            HUDManager.Instance.ToggleMainHUD(true);
            return;
        }

        win.visible = true;

        PausePlayer();
        HUDManager.Instance.ToggleMainHUD(false);
    }

    void PausePlayer()
    {
        PlayerController.isPaused = true;
        PlayerController.IsUIPaused = true;
        MiniGameManager.Instance.PauseGame();
    }
}

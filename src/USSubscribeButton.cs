/*
 * Button that shows the membership billboard on click, and is visible only in free-play mode while
 * the builder is in Play edit mode. A widget named "Options Subscribe" is excluded from both the
 * prefix and the visibility changes.
 */
using UnityEngine;

public class USSubscribeButton : UIScript
{
    public override void OnInit()
    {
        if (owner is UIButton && owner.name != "Options Subscribe")
        {
            UIButton button = (UIButton)owner;
            // The four listed hosts get the "Button Subscribe" prefix; every other host gets
            // "Button SubscribeSale".
            button.prefix = GameSettings.host == Host.facebook || GameSettings.host == Host.steam ||
                GameSettings.host == Host.google || GameSettings.host == Host.apple
                ? "Button Subscribe"
                : "Button SubscribeSale";
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.PrivateChat, "membership_button");
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // Replaces the visibility every frame and does not call base.OnUpdate.
        if (owner.name != "Options Subscribe")
        {
            owner.visible = GameSettings.isFreePlayMode &&
                BuilderOptions.Instance != null &&
                BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play;
        }
    }
}

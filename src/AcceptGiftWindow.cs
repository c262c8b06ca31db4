/*
 * Draws a centred 200 by 150 gift prompt each frame while the HUD is visible, letting the player
 * accept or reject a gift through the gifting manager. Accepting opens the gift picker; rejecting
 * gives input back and shows the player's name again.
 */
using UnityEngine;

internal class AcceptGiftWindow : MonoBehaviour
{
    void OnGUI()
    {
        #region Check for showing/hiding UI
        if (USHUDInterface.IsVisible)
        {
            // Half the box size is subtracted to centre it, e.g. on 1920 by 1080 the group starts
            // at 860, 465.
            GUI.BeginGroup(new Rect(Screen.width / 2 - (200 / 2), Screen.height / 2 - (150 / 2), 200, 150));
            GUI.Box(new Rect(0, 0, 200, 150), string.Empty);
            GUI.Label(new Rect(0, 50, 200, 50), "You received a gift!");

            if (GUI.Button(new Rect(10, 90, 70, 50), "Accept"))
            {
                GiftingSvcManager.Instance.AcceptGift();
                PlayerController.Instance.gameObject.AddComponent<SelectGiftWindow>();
                // Removing only this component stops the prompt from drawing.
                Destroy(this);
            }

            if (GUI.Button(new Rect(120, 90, 70, 40), "Reject"))
            {
                GiftingSvcManager.Instance.RejectGift();
                PlayerController.ignoreInput = false;

                EntityName entityName = PlayerController.Instance.gameObject.GetComponent<EntityName>();
                if (entityName != null) { entityName.visible = true; }


                Destroy(this);
            }

            GUI.EndGroup();
        }
        #endregion
    }
}

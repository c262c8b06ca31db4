/*
 * While the HUD is visible, draws the manager's four gift counts on each GUI pass and removes
 * itself when Exit is clicked; ShowGiftStatus adds it to the player object.
 */
using UnityEngine;

class GiftStatusWindow : MonoBehaviour
{
    void OnGUI()
    {
        if (USHUDInterface.IsVisible)
        {
            GUI.Box(new Rect(30, 50, 120, 175), "Gifts");
            GUI.Label(new Rect(30, 75, 120, 25), "Unopened p. gifts " + GiftingSvcManager.Instance.numPlayerReceivedGifts);
            GUI.Label(new Rect(30, 100, 120, 25), "Unopened s. gifts " + GiftingSvcManager.Instance.numSystemReceivedGifts);
            GUI.Label(new Rect(30, 125, 120, 25), "Sent gifts " + GiftingSvcManager.Instance.numGifteddGifts);
            GUI.Label(new Rect(30, 150, 120, 25), "Unsent gifts " + GiftingSvcManager.Instance.numUngiftedGifts);
            if (GUI.Button(new Rect(30, 175, 120, 50), "Exit"))
            {
                Destroy(this);
            }
        }
    }
}

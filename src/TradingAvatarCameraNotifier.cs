/*
 * Hides the other player's trading portrait when this component is destroyed.
 */
using UnityEngine;


public class TradingAvatarCameraNotifier : MonoBehaviour
{
    private void OnDestroy()
    {
        TradingManager.Instance.HideOtherPlayerPortrait();
    }
}

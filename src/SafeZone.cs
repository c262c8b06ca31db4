/*
 * Sets GroundPound.playerSafe while the local player's collider is inside this trigger, and clears
 * it again on exit.
 */
using UnityEngine;

public class SafeZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (IsMyPlayer(collider))
        {
            GroundPound.playerSafe = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (IsMyPlayer(collider))
        {
            GroundPound.playerSafe = false;
        }
    }

    private bool IsMyPlayer(Collider collider)
    {
        // Matches a collider named like the player transform or lying under it.
        if ((!string.IsNullOrEmpty(collider.transform.name) && collider.transform.name.Equals(PlayerController.Instance.transform.name)) || collider.transform.IsChildOf(PlayerController.Instance.transform))
            return true;

        return false;
    }
}

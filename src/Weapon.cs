using UnityEngine;

/// <summary>
/// A weapon the player carries in a minigame; WeaponSelection holds them.
/// </summary>
public class Weapon : MonoBehaviour
{
}

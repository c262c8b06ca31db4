/*
 * Releasing the mouse on this object calls Select on the shared IntroAvatarRotator with its
 * moveType.
 */
using UnityEngine;

/// <summary>
/// Intro avatar select.
/// </summary>
public class IntroAvatarSelect : MonoBehaviour
{
    public IntroAvatarRotator.MoveType moveType = IntroAvatarRotator.MoveType.Avatars;
    private void OnMouseUp () {
        IntroAvatarRotator.Instance.Select(moveType);
    }
}

/*
 * Releasing a mouse press on this object's collider asks the IntroAvatarRotator instance to rotate
 * right for the set move type.
 */
using UnityEngine;

public class IntroAvatarRight : MonoBehaviour 
{
    public IntroAvatarRotator.MoveType moveType = IntroAvatarRotator.MoveType.Avatars;

    void OnMouseUp()
    {
        IntroAvatarRotator.Instance.RotateRight(moveType);
    }

}

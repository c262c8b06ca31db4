/*
 * Releasing a mouse press on this object's collider asks the IntroAvatarRotator instance to rotate
 * left for the set move type.
 */
using UnityEngine;

public class IntroAvatarLeft : MonoBehaviour 
{
    public IntroAvatarRotator.MoveType moveType = IntroAvatarRotator.MoveType.Avatars;

    void OnMouseUp()
    {
        IntroAvatarRotator.Instance.RotateLeft(moveType);
    }

}

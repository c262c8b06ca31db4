/*
 * On a mouse click, finds an Animation component under the player controller's object and adds
 * FaceOppositeDirection to that object with destroyOnAnyKey set.
 */
using UnityEngine;

public class USAvatarFaceCamera : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        Animation componentInChildren = PlayerController.Instance.gameObject.GetComponentInChildren<Animation>();
        if (componentInChildren != null)
        {
            GameObject gameObject = componentInChildren.gameObject;
            // The check stops repeated clicks from stacking a second component.
            if (gameObject.GetComponent<FaceOppositeDirection>() == null)
            {
                FaceOppositeDirection faceOppositeDirection = gameObject.AddComponent<FaceOppositeDirection>();
                faceOppositeDirection.destroyOnAnyKey = true;
            }
        }
    }
}

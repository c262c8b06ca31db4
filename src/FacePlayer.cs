/*
 * Turns this object to face the player around the vertical axis, handling the "FrameUpdate"
 * notification only while its renderer is visible and unsubscribing when hidden, destroyed or
 * after an error.
 */
using System;
using UnityEngine;

public class FacePlayer : MonoBehaviour
{
    private Transform thisTransform;

    void Awake ()
    {
        thisTransform = transform;
    }

    void OnBecameInvisible ()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }

    void OnBecameVisible ()
    {
        NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
    }

    void DoUpdate (float tm)
    {
        try {
            if (PlayerController.Instance != null) {
                var pPos = PlayerController.Instance.position;
                // The target keeps this object's own height, so the look direction stays
                // horizontal and the object yaws without tilting.
                var tLookAtRot = Quaternion.LookRotation (
                                     new Vector3 (pPos.x, thisTransform.position.y, pPos.z) - thisTransform.position,
                                     Vector3.up);
                thisTransform.rotation = tLookAtRot;
            }
        } catch (Exception) {
            // Any exception in the update unsubscribes the handler, so it is not retried every
            // frame.
            NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
        }
    }

    void OnDestroy ()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }
}

/*
 * While the object is being rendered, asks the gifting manager at most once every two seconds
 * whether the transform is in sight and, if so, to spawn a surprise on this object. The component
 * removes itself once a spawn succeeds or an "EmptyGiftQueue" notification arrives.
 */
using UnityEngine;

class DetectOnScreen : MonoBehaviour
{
    float lastTime;

    void Start()
    {
        NotificationService<object>.AddListener("EmptyGiftQueue", new CallbackDelegate<object>(ClearQueue));
    }


    void OnDestroy()
    {
        NotificationService<object>.RemoveListener("EmptyGiftQueue", new CallbackDelegate<object>(ClearQueue));
    }

    void OnWillRenderObject()
    {
        // we only want to consider spawning every two seconds 
        if (Time.time - lastTime <= 2f)
            return;

        lastTime = Time.time;
        if (GiftingSvcManager.Instance.TransformInSight(transform))
        {
            if (GiftingSvcManager.Instance.SpawnDynamicSurpriseAt(gameObject))
            {
                // Only this component is destroyed, so the checks stop but the GameObject and its
                // rendering remain.
                Destroy(this);
                return;
            }
        }
    }

    void ClearQueue(object pO)
    {
        Destroy(this);
    }
}

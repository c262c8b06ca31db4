/*
 * Computes a world-space anchor point above a character for a radial menu. The anchor is refreshed
 * when the component is enabled, when the object is clicked, and whenever an "OnTweenComplete"
 * notification arrives. The lazy getter fills it in on first read if nothing has been computed
 * yet. The preferred height is the top of a hat's box collider found under the "playerAnimation"
 * and then "BONChead" children. If any link in that chain is missing, it falls back to 0.45 units
 * above the transform's origin.
 */
using UnityEngine;

public class RadialMenuPosition : MonoBehaviour
{
    public Vector3 radialMenuPosition
    {
        get
        {
            // Vector3.zero doubles as the "not yet computed" marker, so an anchor that really
            // lands at the world origin is recomputed on each read.
            if (mRadialMenuPosition == Vector3.zero)
            {
                Vector3 savePosition = transform.position;
                savePosition.y += 0.45f;
                mRadialMenuPosition = savePosition;
            }
            return mRadialMenuPosition;
        }
    }
    
    private Vector3 mRadialMenuPosition = Vector3.zero;

    /// <summary>
    /// The signature matches the string notification callback, and eventName is ignored. The check
    /// skips the refresh when the Unity object or its transform no longer exists.
    /// </summary>
    public void UpdateRadialMenuPosition(string eventName)
    {
        if (gameObject && transform)
        {
            UpdateRadialMenuPosition();
        }
    }

    public void UpdateRadialMenuPosition()
    {
        Vector3 savePosition;
        
        BoxCollider bounds = null;
        
        Transform playerAnimationTransform = transform.FindChild("playerAnimation");
        if (!playerAnimationTransform)
        {
            savePosition = transform.position;
            savePosition.y += 0.45f;
            mRadialMenuPosition = savePosition;
            return;
        }
        Transform bonCHeadTransform = playerAnimationTransform.FindChild("BONChead");
        if (!bonCHeadTransform)
        {
            savePosition = transform.position;
            savePosition.y += 0.45f;
            mRadialMenuPosition = savePosition;
            return;
        }
        
        // Only the first child whose AvatarSlot category is Hat is used; children without an
        // AvatarSlot, or with another category, are skipped.
        for (int i = 0; i < bonCHeadTransform.childCount; i++)
        {
            Transform t = bonCHeadTransform.GetChild(i);
            AvatarSlot slot = t.GetComponent<AvatarSlot>();
            if (!slot)
            {
                continue;
            }
            if (slot.category == ItemType.Hat)
            {
                // collider on hat
                bounds = t.gameObject.GetComponent<BoxCollider>();
                if (!bounds)
                { 
                    // add collider if it doesn't have one
                    bounds = t.gameObject.AddComponent<BoxCollider>();
                    bounds.isTrigger = true;
                }
                
                // x and z stay at the transform's values and only the height follows the hat. For
                // example, a hat whose top is at y = 2.3 gives an anchor at y = 2.2.
                mRadialMenuPosition = new Vector3(transform.position.x, bounds.bounds.max.y - 0.1f, transform.position.z);
                return;
            }
        }
        
        savePosition = transform.position;
        savePosition.y += 0.45f;
        mRadialMenuPosition = savePosition;
    }

    public void OnDestroy()
    {
        // The delegate wraps the same method that OnEnable registered, and the listener is removed
        // only here, on destroy.
        NotificationService<string>.RemoveListener("OnTweenComplete", new CallbackDelegate<string>(UpdateRadialMenuPosition));
    }

    public void OnEnable()
    {
        UpdateRadialMenuPosition();

        NotificationService<string>.AddListener("OnTweenComplete", new CallbackDelegate<string>(UpdateRadialMenuPosition));
    }

    private void OnMouseDown()
    {
        UpdateRadialMenuPosition();
    }

}

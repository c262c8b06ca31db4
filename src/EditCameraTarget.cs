using UnityEngine;

/// <summary>
/// This script manages the world position of an object that can be clicked and
/// dragged on the edit camera.
/// </summary>
[AddComponentMenu("Scripts/Cameras/Edit Camera Target")]
public class EditCameraTarget : MonoBehaviour
{
    public bool isReturn; // flag for the camera to interpolate back to the starting position

    Vector3 position = Vector3.zero;
    Vector3 startPoint;

    /// <summary>
    /// Camera script that manages this object
    /// </summary>
    EditCamera camScript = null;

    #region Unity
    /// <summary>
    /// Any change of position since the last frame counts as a drag. Because position starts at
    /// zero, an object away from the origin triggers once on the first frame.
    /// </summary>
    void Update()
    {
        if (position != gameObject.transform.position)
        {
            MouseDrag();
            position = gameObject.transform.position;
        }
    }
    #endregion

    void MouseDrag()
    {
        if (camScript == null)
        {
            // Looked up only until found, then cached. FindObjectOfType returns active objects
            // only.
            camScript = FindObjectOfType(typeof(EditCamera)) as EditCamera;

            if (camScript == null)
            {
                Debug.LogError("Edit Camera is missing from _SceneConfig.");
                return;
            }
        }

        camScript.OnTargetMouseDrag(Mouse.Instance.position);
    }


}

using UnityEngine;
using System.Collections;

/// <summary>
/// CAMERA FLAGS:
/// on start - the camera sets itself as the active camera in Start()
/// </summary>
[AddComponentMenu("Scripts/Cameras/Camera Script")]
public class CameraScript : MonoBehaviour
{
    // whether or not the camera should be activated on start
    public bool activateOnStart = false;

    // the camera field of view (default to the vertical fov from screen space (790x460)), and clipping plane used for orthorgraphic cameras
    // X and Y range store the clipping plane values: X = near, Y = far
    // Z range stores the field of view
    public Vector3 range = new Vector3(0.3f, 100.0f, 45.0f);

    // FOV accessor convenience
    public float fov { get { return range.z; } set { range.z = value; } }

    // display size in viewpoint coordinates; might be usefull for realtion between world and screenspace object size
    public Rect view = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

    public float orthoSize;

    // Whether to ether setting the (ortho/perspective mode) or not, regardless of current camera's setting.
    // This is to minimize unneccesary camera swap. The camera should be in perspective mode in the outside world
    // and next camera will be in ortho mode.
    public bool ForceChange;


    #region Unity
    /// <summary>
    /// Activates only when flagged, a controller exists and this camera is not already active.
    /// OnStart runs in every case.
    /// </summary>
    void Start()
    {
        if (activateOnStart && CameraController.Instance != null && CameraController.Instance.activeCamera != this)
        {
            CameraController.Instance.Activate(this);
        }

        OnStart();
    }

    /// <summary>
    /// OnEnable runs before Start, so an enabled script is usually active before Start checks.
    /// Setting activateOnStart here also lets OnDisable deactivate it later.
    /// </summary>
    void OnEnable()
    {
        if (CameraController.Instance != null)
        {
            activateOnStart = true;
            // if the script is enabled/disabled we will enable activation of the script
            if (CameraController.Instance.activeCamera != this)
            {
                CameraController.Instance.Activate(this);
            }
        }
    }

    /// <summary>
    /// Skipped when activateOnStart is false, so such a camera is not deactivated through the
    /// controller.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (activateOnStart && CameraController.Instance != null)
        {
            CameraController.Instance.Deactivate(this);
        }
    }
    #endregion

    #region Virtual Functions
    protected virtual void OnStart() { }

    public virtual void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging) { }
    public virtual void OnMouseScroll(float delta) { }
    public virtual void OnKey(KeyCode key, bool isDown) { }

    /// <summary>
    /// Per-frame hook for subclasses; the base does nothing.
    /// </summary>
    public virtual void DoUpdate() { }
    #endregion

    /// <summary>
    /// A duration of zero or less skips the wait, and the notification goes out when the coroutine
    /// first runs.
    /// </summary>
    public System.Collections.IEnumerator WaitAndEndCinematic(float duration)
    {
        if (duration > 0.0f)
            yield return new WaitForSeconds(duration);

        NotificationService<CameraScript>.Notify("CinematicFinished", this);
    }
}

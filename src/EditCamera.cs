using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Edit")]
public class EditCamera : CameraScript
{
    public float timeToTarget = 2.5f;

    // The portion of the screen that defines a drag zone
    public float horizontalPortion = 0.15f;

    // The portion of the screen that defines a drag zone
    public float verticalPortion = 0.15f;

    // The speed that the focus object moves when dragged
    public float translateSpeed = 0.1f;

    // Offset from target on activate
    public Vector3 offsetFromTarget;

    private float mDeltaTime;
    private float mStartTime;
    private Vector2 mDockPosition = Vector2.zero;

    GameObject focusObject;

    /// <summary>
    /// Always false.
    /// </summary>
    public bool inMotion { get { return false; } }

    #region Unity
    void OnEnable()
    {

    }
    #endregion


    /// <summary>
    /// Sets up the camera properties to that of an edit camera
    /// </summary>
    /// <param name="obj"></param>
    public void MoveToGameObject(GameObject obj)
    {
        // Set the 'edit camera target' to the specified object
        focusObject = obj;
        // The added target reports its movement back through OnTargetMouseDrag.
        obj.AddComponent<EditCameraTarget>();


        // Set the edit camera's iniial transform to that of the editor camera

        this.transform.position = BuilderOptions.Instance.editorCamera.transform.position;
        this.transform.rotation = BuilderOptions.Instance.editorCamera.transform.rotation;

        // The dock widget's y position sets the upper edge of the drag zone.
        mDockPosition = UIManager.Instance.root.FindWidget("Dock").position;
    }

    /// <summary>
    /// Sets up the edit camera to return to the specified camera when deactivated
    /// </summary>
    /// <param name="cs"></param>
    public void Return(CameraScript cs, bool resetDecorate)
    {
        // With no focus object nothing happens, and cs is not re-enabled either.
        if (focusObject != null)
        {
			if (resetDecorate)
			{
	            DecorationCamera editor = BuilderOptions.Instance.editorCamera.GetComponent<DecorationCamera>();
	            CameraController.Instance.Activate(editor);				
			}
			
            // Destroy takes effect at the end of the frame.
            Destroy(focusObject.GetComponent<EditCameraTarget>());

            // Enabling cs runs its OnEnable, which activates it through CameraController.
            if (cs != null)
                cs.enabled = true;
        }
    }

    /// <summary>
    /// If the mouse is over the edges of the screen move the camera in that direction
    /// </summary>
    /// <param name="mousePos"></param>
    public void OnTargetMouseDrag(Vector2 mousePos)
    {

        Vector3 camereForward;

        if (CameraController.Instance != null && CameraController.Instance.GetComponent<Camera>() != null)
        {
            camereForward = CameraController.Instance.GetComponent<Camera>().transform.forward;
        }
        else
        {
            Debug.LogError("CameraController is missing or its camera is missing.");
            return;
        }

        Vector3 translate = Vector3.zero;

        // Below 15% of screen height the camera pans along forward, flattened to the ground plane.
        // Above 85% of the dock's y it pans back; for example, with the dock at 600 that is above
        // 510.
        if (mousePos.y < Screen.height * verticalPortion)
        {
            translate += new Vector3(camereForward.x, 0.0f, camereForward.z) * translateSpeed;
        }
        else if (mousePos.y > mDockPosition.y * (1 - verticalPortion))
        {
            translate += new Vector3(camereForward.x, 0.0f, camereForward.z) * -translateSpeed;
        }

        if (mousePos.x < Screen.width * horizontalPortion)
        {
            // (z, 0, -x) is the flattened forward turned 90° about Y. For forward (0, 0, 1) it
            // gives (1, 0, 0), so the left zone pans against it.
            translate += new Vector3(camereForward.z, 0.0f, -camereForward.x) * -translateSpeed;
        }
        else if (mousePos.x > Screen.width * (1 - horizontalPortion))
        {
            translate += new Vector3(camereForward.z, 0.0f, -camereForward.x) * translateSpeed;
        }

        // Lerp with t = translateSpeed scales the step by translateSpeed a second time. With 0.1
        // the step is at most 0.01 of forward per axis each time the target moves, and t is
        // clamped at 1.
        gameObject.transform.position += Vector3.Lerp(Vector3.zero, translate, translateSpeed);

    }

    public override void DoUpdate()
    {
        if (mStartTime == 0.0f)
            return;

        // Ramps from 0 to 1 over a third of a second. At 1, mStartTime returns to 0, which marks
        // the ramp as idle.
        mDeltaTime = Mathf.Clamp01((Time.time - mStartTime) * 3.0f);
        if (mDeltaTime == 1.0f)
            mStartTime = 0.0f;
    }

    /// <summary>
    /// Has no effect without a focus object.
    /// </summary>
    public void CenterToObject()
    {
        if (focusObject == null)
            return;

        mDeltaTime = 0.0f;
        mStartTime = Time.time;
    }
}

/*
 * Variant of the orbit camera for editing a room: it adds its own scroll handler and a LateUpdate
 * that eases the camera toward its pivot each frame. When the pivot changes, it is stopped by a
 * raycast against scene geometry once the maze is initialized. Before that, it is clamped to a box
 * around a named mesh's bounds, and the distance is adjusted by how far the pivot moved along the
 * view direction. Reset narrows the zoom range to 1.5..5.
 */
using UnityEngine;
public class RoomEditOrbitCamera : OrbitCamera
{
    #region Public Properties
    public float movementSpeed = 5;
    public float rotationSpeed = 3;
    public float dollySpeed = 3;

    private Vector3 mPreTarget;
    public float dollyDistance = 4.4f;

    /// <summary>
    /// dollyDistance limited to the current zoom range.
    /// </summary>
    private float desiredDollyDistance { get {return Mathf.Clamp(dollyDistance, dolly.x, dolly.z);} }
    #endregion
    #region MonoBehaviour
    protected override void OnStart()
    {
        Mouse.Instance.AddOnScroll(1, new Mouse.OnMouseScroll(OnScroll));
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Hides the base Reset rather than overriding it. The previous-target marker is synced
    /// afterward so that LateUpdate does not treat the reset as a move, and the next LateUpdate
    /// clamps the distance set by the base call into 1.5..5.
    /// </summary>
    public void Reset(float rDolly, Vector3 rDir, Vector3 rTarget)
    {
        base.Reset(rDolly, rDir, rTarget);
        mPreTarget = target;
        dolly.x = 1.5f;
        dolly.z = 5;
        panSensitivity = 0.05f;
        sensitivity = 0.5f;
    }
    #endregion
    #region Private Methods
    private bool OnScroll(float delta)
    {
        dolly.y -= delta*2;
        return true;
    }
    #endregion
    #region Camera Methods
    void LateUpdate()
    {
        // Per-frame easing factors: with deltaTime 0.02 and movementSpeed 5, t is 0.1, so mPos
        // covers a tenth of the remaining gap each frame.
        float t = Mathf.Clamp01(Time.deltaTime * movementSpeed);
        float r = Mathf.Clamp01(Time.deltaTime * dollySpeed);
        if(mPreTarget != target)
        {
           
            if (BuilderOptions.Instance.MazeIsInitialized())
            {
                CheckTarget();
            }
            else
            {
                Vector3 center = GameObject.Find("MESH hous001").GetComponent<Renderer>().bounds.center;

                float tarX = target.x;
                float tarY = target.y;
                float tarZ = target.z;
                tarX = Mathf.Clamp(tarX, center.x - 16, center.x + 16);
                tarY = Mathf.Clamp(tarY, center.y - 1, center.y + 3);
                tarZ = Mathf.Clamp(tarZ, center.z - 16, center.z + 16);
                target = new Vector3(tarX, tarY, tarZ);

                // Adding the pivot's movement along mDir to the distance keeps the camera in
                // place, for a unit mDir, when the pivot moves straight along the view line.
                dolly.y += Vector3.Dot(target - mPreTarget, mDir);
                mDolly = dolly.y;
                if (BuilderOptions.Instance.cameraControlMode == BuilderOptions.CameraControlMode.Normal)
                {
                    mPos = target;
                }
            }
        }

        dolly.y = Mathf.Clamp(dolly.y, dolly.x, dolly.z);
        mPos = Vector3.Lerp(mPos, target, t);
        mDolly = Mathf.Lerp(mDolly, dolly.y, r);

        if (mDir != Vector3.zero)
        {
            transform.position = mPos - (mDir * mDolly);
            transform.rotation = Quaternion.LookRotation(mDir);
        }
        // Stored last, so the next frame detects only the changes made after this one.
        mPreTarget = target;
    }
    private void CheckTarget()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        if(Tools.BiDirectionalRaycast(mPreTarget, (target - mPreTarget).normalized, (target - mPreTarget).magnitude, out hit, 1 << RaycastLayer.IgnoreRaycast | 1 << RaycastLayer.Default | 1 << RaycastLayer.Spawned | 1 << RaycastLayer.Platform))
        {
            // A hit stops the pivot 0.01 units short of the obstacle, on the side it came from.
            target = hit.point + 0.01f * (mPreTarget - target).normalized;
        }
    }

    /// <summary>
    /// Shortens the current distance to where a ray from the pivot back toward the camera hits
    /// geometry.
    /// </summary>
    private void CheckCamera()
    {
        RaycastHit hit;
        hit = new RaycastHit();

        if (Tools.BiDirectionalRaycast(mPos, -mDir, mDolly, out hit, 1 << RaycastLayer.Default | 1 << RaycastLayer.Spawned | 1 << RaycastLayer.Platform))
        {
            mDolly = (mPos - hit.point).magnitude;
        }
    }
    #endregion
}

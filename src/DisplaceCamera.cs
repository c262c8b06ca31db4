using UnityEngine;

/// <summary>
/// This camera is used to displace the camera to any target transform.
/// </summary>
public class DisplaceCamera : CameraScript
{
    public float timeToTarget = 2.5f;

    private float mAccumTime;
    /// <summary>
    /// Holds a Transform reference, not a snapshot. If that transform moves during the motion, the
    /// start point moves with it.
    /// </summary>
    private Transform mStartTransform;
    private Transform mTargetTransform;
    /// <summary>
    /// Snapshot of the controller camera's transform taken when MoveCamera is called.
    /// </summary>
    private Transform mReturnTransform;

    private bool mInMotion;

    #region Unity
    void OnEnable()
    {

    }

    void OnDestroy()
    {
        if (mReturnTransform != null)
            Destroy(mReturnTransform.gameObject);
    }
    #endregion

    public void MoveCamera(Transform target)
    {
        // Activated before the controller camera's transform is read as the start.
        CameraController.Instance.Activate(this);
        mStartTransform = CameraController.Instance.GetComponent<Camera>().transform;
        if (mReturnTransform == null)
            mReturnTransform = new GameObject("DisplaceCameraReturn").transform;
        mReturnTransform.position = mStartTransform.position;
        mReturnTransform.rotation = mStartTransform.rotation;
        mTargetTransform = target;
        mAccumTime = 0.0f;
        mInMotion = true;
    }

    public void Return()
    {
        // Swaps the ends: the start saved by MoveCamera becomes the target, and the controller camera's current
        // transform becomes the start.
        mTargetTransform = mReturnTransform;
        mStartTransform = CameraController.Instance.GetComponent<Camera>().transform;
        mAccumTime = 0.0f;
        mInMotion = true;
    }

    public override void DoUpdate()
    {
        if (!mInMotion)
            return;

        // Once accumulated time reaches timeToTarget, the next frame deactivates the camera and
        // stops. A timeToTarget of zero or less stops on the first frame, before the division
        // below.
        if (mAccumTime < timeToTarget)
        {
            mAccumTime += Time.deltaTime;
        }
        else
        {
            // the motion has ended; deactivate this camera
            if (CameraController.Instance != null)
            {
                CameraController.Instance.Deactivate(this);
            }
            mInMotion = false;
            return;
        }

        Vector3 v3Pos;
        // Can pass 1 on the last frame, e.g. 2.52 / 2.5 = 1.008. Lerp and Slerp clamp it to 1.
        float fDelta = mAccumTime / timeToTarget;

        //perform lerps
        v3Pos = Vector3.Lerp(mStartTransform.position, mTargetTransform.position, fDelta);

        // interpolate all the values
        transform.position = v3Pos;

        Quaternion rotation = Quaternion.Slerp(mStartTransform.rotation, mTargetTransform.rotation, fDelta);
        transform.rotation = rotation;
    }
}

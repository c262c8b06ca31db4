/*
 * Adjusts the attached camera's field of view to the aspect of the UI center frame, treating the
 * starting FOV as correct at 16:9 and clamping to the minimum and maximum.
 */
using UnityEngine;

public class UpdateMiniGameCamera : MonoBehaviour
{
    private float mOriginalFOV;
    private float mMinimumFOV;
    private float mMaximumFOV;
    private float mAspectRatio;

    public float minimumFOV
    {
        get { return mMinimumFOV; }
        set { mMinimumFOV = value; }
    }

    public float maximumFOV
    {
        get { return mMaximumFOV; }
        set { mMaximumFOV = value; }
    }

    void Start()
    {
        mOriginalFOV = GetComponent<Camera>().fieldOfView;
    }

    void Update()
    {
        float aspectRatio = (UIManager.Instance.centerFrame.z * Screen.width) / (UIManager.Instance.centerFrame.w * Screen.height);

        if (aspectRatio != mAspectRatio)
        {
            // At 4:3, a 60-degree start gives 60*16/9/(4/3) = 80 before clamping; both bounds
            // default to 0, so they must be set.
            float fov = Mathf.Clamp(mOriginalFOV * 16.0f / 9.0f / aspectRatio, mMinimumFOV, mMaximumFOV);
            GetComponent<Camera>().fieldOfView = fov;
        }
    }
}

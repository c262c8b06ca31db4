/*
 * Blends a stack of CameraScript views into the single Unity Camera on this GameObject, and
 * forwards mouse and keyboard input to whichever stacked camera is active. Activate pushes a
 * camera, or revives one already in the stack, and Deactivate flags a camera to fade out.
 * LateUpdate advances each entry's alpha, walks the stack from top to bottom mixing pose, range
 * and ortho size, and drops entries that have finished fading out. One pending DoneFadingCallback
 * is kept across these calls and fired with the active camera's name when a switch completes.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Controller")]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// One stacked camera. Alpha climbs toward 1 while fading in and drops toward 0 while fading;
    /// remove makes LateUpdate delete the entry once alpha goes below 0.
    /// </summary>
    private class Entry
    {
        public CameraScript camera;
        public float alpha = 0f;
        public bool fading = false;
        public bool remove = false;
        public float fadeTime = 0.25f;
    }
  
    public delegate void DoneFadingCallback(object param);
  
    public const string CameraKey = "CameraController_Camera";

    /// <summary>
    /// Whether the camera should be allowed to update.
    /// </summary>

    public bool freeze { get { return mFreezeCam; } set { mFreezeCam = value; } }

    public Vector3 position { get { return mPos; } }
    public Quaternion rotation { get { return mRot; } }
    public Rect viewPort { get { return mView; } }

    public Vector3 direction { get { return mRot * Vector3.forward; } }

    public Vector3 range { get { return mRan; } }
    public bool orthographic
    {
        get { return mCam.orthographic; }
        set { mCam.orthographic = value; }
    }
    public float orthoSize { get { return mOrthoSize; } }
    public bool isFading { get { return mIsFading; } }

    private Camera mCam;
    private Vector3 mPos;
    private Quaternion mRot;
    private Vector3 mRan = new Vector3(0.3f, 100f, 45f);
    private Rect mView = new Rect(0.2f, 0.0f, 1.0f, 1.0f);
    private float mOrthoSize = 100f;
    private bool mFreezeCam = false;
    private bool mIsFading = false;
    public DoneFadingCallback mCallback = null;
    /// <summary>
    /// Ordered bottom to top, so the last entry is the topmost and gets the first share of the
    /// blend weight.
    /// </summary>
    private System.Collections.Generic.List<Entry> mCameras = new System.Collections.Generic.List<Entry>();
  
    public CameraScript activeCamera
    {
        get
        {
            // Scans from the top down for the first entry that is not fading out. The bottom entry
            // is returned even if it is fading, and an empty stack gives null.
            int i = mCameras.Count;
      
            while (i > 0)
            {
                Entry ent = mCameras[--i];
                if (!ent.fading || i == 0)
                    return ent.camera;
            }
            return null;
        }
    }

    public static CameraController Instance = null;

    void Awake () 
    { 
    }

    /// <summary>
    /// Undoes OnEnable's input subscriptions and camera registration; OnEnable calls it on an older
    /// instance before destroying that instance.
    /// </summary>
    public void Cleanup (){
        Mouse.Instance.RemoveOnMove(OnMouseMove);
        Mouse.Instance.RemoveOnScroll(OnMouseScroll);
        Mouse.Instance.RemoveOnButton(OnMouseButton);
        Keyboard.Instance.RemoveOnKey(OnKey);

        CameraManager.Instance.UnregisterCamera(CameraKey);
    }

    void OnEnable()
    {
        if (Instance != this)
        {
            if (Instance != null)
            {
                Debug.LogError("Another instance of the CameraController is already present!");
                Instance.Cleanup();
                Object.Destroy(Instance);
            }
            Instance = this;

            mCam = gameObject.GetComponent<Camera>();

            CameraManager.Instance.RegisterCamera(CameraKey, mCam);
        }

        // mCam is looked up only when this component takes over Instance; without a Camera the
        // component destroys itself instead of subscribing to input.
        if (mCam == null)
        {
            Debugger.LogError("CameraController must be attached to a GameObject containing a Camera!");
            Object.Destroy(this);
        }
        else
        {
            Mouse.Instance.AddOnMove(0, OnMouseMove);
            Mouse.Instance.AddOnScroll(0, OnMouseScroll);
            Mouse.Instance.AddOnButton(0, OnMouseButton);
            Keyboard.Instance.AddOnKey(0, OnKey);
        }

        AutoDetectQualitySettings.Instance.OptimizeBasedOnQuality(mCam);
    }
    void OnDisable()
    {
        if (Instance == this)
        {
            Mouse.Instance.RemoveOnMove(OnMouseMove);
            Mouse.Instance.RemoveOnScroll(OnMouseScroll);
            Mouse.Instance.RemoveOnButton(OnMouseButton);
            Keyboard.Instance.RemoveOnKey(OnKey);

            CameraManager.Instance.UnregisterCamera(CameraKey);
            Instance = null;
        }
    }

    bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        // When the mouse's last layer is above 1, the event is reported as handled without
        // reaching any camera. False is returned when the controller is disabled, frozen or has no
        // active camera.
        if (Mouse.Instance.lastLayer > 1) return true;

        CameraScript cam = activeCamera;

        if (!enabled || (cam == null) || mFreezeCam)
        {
          return false;
        }

        cam.OnMouseMove(pos, delta, dragging);

        return true;

    }

    bool OnMouseScroll(float delta)
    {
        CameraScript cam = activeCamera;

        if (!enabled || (cam == null) || mFreezeCam)
          return false;

        cam.OnMouseScroll(delta);

        return true;
    }

    bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (Mouse.Instance.lastLayer > 1) return true;

        CameraScript cam = activeCamera;

        if (!enabled || (cam == null) || mFreezeCam)
          return false;

        // Mouse buttons reach the camera through the same OnKey path as keyboard keys, passing the
        // button's KeyCode.
        cam.OnKey(key, isDown);

        return true;
    }

    bool OnKey(KeyCode key, bool isDown)
    {
        if (Mouse.Instance.lastLayer > 1) return true;

        CameraScript cam = activeCamera;

        if (!enabled || (cam == null) || mFreezeCam)
          return false;

        cam.OnKey(key, isDown);

        return true;
    }
  
    public void LateUpdate()
    {
        if (!mFreezeCam && (mCameras.Count > 0))
        {
            // t is the blend weight still unclaimed. It starts at 1 for the topmost entry and
            // shrinks as each visible entry takes its share.
            float t = 1f;

            int i = mCameras.Count;

            while (i > 0)
            {
                Entry ent = mCameras[--i];
                if (ent.camera == null) continue;

                // Every stacked camera is updated each frame, including those below the point
                // where t runs out.
                ent.camera.DoUpdate();

                if (t > 0f)
                {
                    // Fraction of a full fade covered this frame; a fadeTime of 0 gives 1, so that
                    // fade ends in one frame. For example, fadeTime 0.25 at 60 fps steps alpha by
                    // about 0.067, finishing in 15 frames.
                    float fadeDelta = (ent.fadeTime == 0f ? 1.0f : Time.deltaTime / ent.fadeTime);
                    if (ent.fading)
                    {
                        // Fade out
                        ent.alpha -= fadeDelta;
                        if (ent.alpha < 0f)
                        {
                            ent.alpha = 0f;
                            // A fully faded entry adds nothing to the blend. If Deactivate flagged
                            // it, it is removed and the callback gets the name of the camera now
                            // active, or null if none is left. RemoveAt(i) is safe here because
                            // the loop walks downward.
                            if (ent.remove)
                            {
                                mCameras.RemoveAt(i);
                                mIsFading = false;
                                if (mCallback != null)
                                    mCallback(activeCamera != null ? activeCamera.name : null);
                                mCallback = null;
                            }
                            continue;
                        }
                    }
                    else // Fade in
                        ent.alpha = Mathf.Min(ent.alpha + fadeDelta, 1f);

                    Transform vcam = ent.camera.transform;
                    if (vcam == null) continue;

                    // Within 0.5 units the position snaps to the camera instead of easing.
                    if ((vcam.position - mPos).magnitude < 0.5f)
                        mPos = vcam.position;
                    else
                        mPos = Vector3.Lerp(mPos, vcam.position, t);

                    mRot = Quaternion.Slerp(mRot, vcam.rotation, t);
                    mRan = Vector3.Lerp(mRan, ent.camera.range, t);

                    if (mCam.orthographic)
                    {
                        mOrthoSize = Mathf.Lerp(mOrthoSize, ent.camera.orthoSize, t);
                    }
          
                    mView = ent.camera.view;

                    // A cosine ease of alpha sets the weight this entry uses up: alpha 1 takes all
                    // of it, so lower entries are not blended, while alpha 0.5 takes half. For
                    // example, with a top camera at alpha 0.5, its values are copied at t 1. Then
                    // t drops to 0.5, and the camera below pulls the result halfway toward itself,
                    // giving an even mix.
                    t -= (1f - Mathf.Cos(ent.alpha * Mathf.PI)) * 0.5f;
                }
                else
                {
                    // Once the weight is used up, entries flagged for removal are dropped at once
                    // instead of waiting for their alpha to reach 0.
                    if (ent.fading && ent.remove)
                    {
                        mCameras.RemoveAt(i);
                        mIsFading = false;
                        if (mCallback != null)
                            mCallback(activeCamera.name);
                        mCallback = null;
                    }
                }
            }

            if (mCam != null)
            {
                // The blended pose moves this GameObject. The viewport rect comes from the UI
                // manager, not from the blended view.
                transform.position = mPos;
                transform.rotation = mRot;
                if (UIManager.Instance != null)
                    mCam.rect = UIManager.Instance.centerFrameRec;

                if (mCam.orthographic)
                {
                    mCam.orthographicSize = mOrthoSize;
                }
            }


        }
    }

    /// <summary>
    /// Snaps this transform, the Camera's transform and the cached pose to the active camera. The
    /// next LateUpdate then blends from there instead of easing in from the old pose.
    /// </summary>
    public void ResetCamera()
    {
        if (activeCamera != null)
        {
            transform.position = activeCamera.transform.position;
            transform.rotation = activeCamera.transform.rotation;
            mCam.transform.position = transform.position;
            mCam.transform.rotation = transform.rotation;
            mRot = transform.rotation;
            mPos = transform.position;
        }
    }

    public void Activate(CameraScript cam)
    {
        Activate(cam, 0.25f, null);
    }

    public void Activate(CameraScript cam, float fadeTime)
    {
        Activate(cam, fadeTime, null);
    }

    public void Activate(CameraScript cam, float fadeTime, DoneFadingCallback callback) 
    {
        if (cam != null)
        {
            UIManager.Instance.cursor.hide = false;
            // Only one callback can be pending, so a different pending callback is fired before it
            // is replaced.
            if (mCallback != callback && mCallback != null)
                mCallback(activeCamera.name);
            mCallback = callback;
            if (activeCamera != cam)
                cam.activateOnStart = true;
            cam.ForceChange = true;
            for (int i = 0; i < mCameras.Count; ++i)
            {
                Entry ent = mCameras[i];
                if (ent.camera == cam)
                {
                    ent.fading = false;
                    ent.remove = false;
                    ent.fadeTime = fadeTime;
                    // The camera is already stacked. Entries above it are set fading without
                    // removal, so activeCamera passes over them at once; they fade to alpha 0 but
                    // stay in the stack.
                    for (int f = i + 1; f < mCameras.Count; ++f)
                        mCameras[f].fading = true;
                    return;
                }
            }

            // A new entry starts at alpha 0 on top of the stack and fades in from the next
            // LateUpdate.
            Entry newEntry = new Entry();
            newEntry.camera = cam;
            newEntry.fadeTime = fadeTime;
            mCameras.Add(newEntry);
            // With no fade time the switch counts as done, so the callback is fired now instead of
            // from LateUpdate.
            mIsFading = fadeTime > 0f;
            if (!mIsFading && mCallback != null)
            {
                mCallback(activeCamera.name);
                mCallback = null;
            }
        }
    }

    public void Deactivate(CameraScript cam)
    {
        Deactivate(cam, 0.25f);
    }

    public void Deactivate(CameraScript cam, float fadeTime)
    {
        if (cam != null)
        {
            int i = mCameras.Count;
            while (i > 0)
            {
                Entry ent = mCameras[--i];
                if (ent.camera == cam)
                {
                    // Only the topmost matching entry is flagged, and LateUpdate later removes it
                    // and fires the pending callback. A camera not in the stack is ignored.
                    ent.fading = true;
                    ent.remove = true;
                    ent.fadeTime = fadeTime;
                    return;
                }
            }
        }
    }

    public void DeactivateImmediate(CameraScript cam)
    {
        if (cam != null)
        {
            int i = mCameras.Count;
            while (i > 0)
            {
                Entry ent = mCameras[--i];
                if (ent.camera == cam)
                {
                    // Removes the entry with no fade and no callback, and leaves isFading as it
                    // was.
                    mCameras.Remove(ent);
                    return;
                }
            }
        }
    }
}

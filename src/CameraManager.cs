/*
 * CameraManager is a singleton registry of cameras keyed by name that tracks one active camera and
 * switches between cameras. RegisterCamera enables the first camera added and disables the rest.
 * ActivateCamera shuts down the current camera before it turns on the new one: the camera, its
 * SceneRenderSettings, its audio listener and its scene light. The activeCamera getter falls back
 * to Camera.main when nothing has been activated or the active camera was unregistered.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager
{
    // default scene light object name
    private const string mDefaultLight = "Active Light - Main";

    // the current active camera
    private Camera mActiveCamera = null;
    public Camera activeCamera
    {
        get
        {
            // Assigning Camera.main means the fallback runs only once, until UnregisterCamera
            // clears mActiveCamera again.
            if (mActiveCamera == null && Camera.main != null)
            {
                Camera.main.enabled = true;
                mActiveCamera = Camera.main;
                SoundManager.Instance.AddAudioListener();
            }

            return mActiveCamera;
        }
    }

    // the singleton instance
    private static CameraManager mInstance = new CameraManager();
    public static CameraManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    // the list of cameras
    private Dictionary<string, Camera> mCamDict = new Dictionary<string, Camera>();
    public Dictionary<string, Camera> cameraDict
    {
        get { return mCamDict; }
    }

    /// <summary>
    /// clears the list of cameras
    /// </summary>
    public void CleanUp()
    {
        // Only the dictionary is replaced; mActiveCamera is kept, so activeCamera still returns
        // the previous camera.
        mCamDict = new Dictionary<string, Camera>();
    }

    /// <summary>
    /// imports a camera and adds it to the system
    /// </summary>
    public bool RegisterCamera(string cameraName, Camera camera)
    {
        if (cameraName == null || camera == null)
        {
            Debug.LogError("Invalid parameters passed into CameraManager.AddCamera.");
            return false;
        }

        // A duplicate name is rejected and the first registration is kept.
        if (mCamDict.ContainsKey(cameraName))
        {
            Debug.LogError("A camera with the name, " + cameraName + ", is already added to the camera manager.");
            return false;
        }

        // The listener is stripped on registration; the active camera gets one again through
        // AddAudioListener in ActivateCamera or the activeCamera getter.
        SoundManager.Instance.RemoveCameraAudioListener(camera);
        mCamDict.Add(cameraName, camera);

        // enable the camera if it is the first added to the list, otherwise disable it
        if (mCamDict.Count == 1)
        {
            camera.enabled = true;
            SceneRenderSettings sceneRenderSettings = camera.gameObject.GetComponent<SceneRenderSettings>();
            if (sceneRenderSettings != null)
            {
                sceneRenderSettings.UseSettings();
            }
        }
        else
        {
            camera.enabled = false;
            EnableSceneLight(camera, false);
        }

        return true;
    }

    /// <summary>
    /// removes a camera from the camera manager. returns true if the camera
    /// was not added to the list.
    /// </summary>
    public bool UnregisterCamera(string cameraName)
    {
        Camera cam = null;

        // Returns true for an unknown name, otherwise the result of Remove. The removed camera
        // itself is not disabled.
        if (mCamDict.TryGetValue(cameraName, out cam))
        {
            // Clearing mActiveCamera lets the activeCamera getter fall back to Camera.main, and
            // stops Mouse projecting through the removed camera.
            if (cam == mActiveCamera)
            {
                mActiveCamera = null;
                Mouse.Instance.projectionCam = null;
            }

            return mCamDict.Remove(cameraName);
        }

        return true;
    }

    /// <summary>
    /// Activates a camera. 
    /// </summary>
    public void ActivateCamera(string cameraName)
    {
        Camera camera = null;

        // An unregistered name does nothing.
        if (mCamDict.TryGetValue(cameraName, out camera))
        {
            if (mActiveCamera != null)
            {
                mActiveCamera.enabled = false;
                SceneRenderSettings sceneRenderSettings = mActiveCamera.gameObject.GetComponent<SceneRenderSettings>();
                if (sceneRenderSettings != null)
                {
                    sceneRenderSettings.enabled = false;
                    sceneRenderSettings.RevertSettings();
                }
                
                SoundManager.Instance.RemoveCameraAudioListener(mActiveCamera);
                EnableSceneLight(mActiveCamera, false);
                if (mActiveCamera.gameObject.GetComponent<DetectLeaks>() != null)
                    GameObject.DestroyImmediate(mActiveCamera.gameObject.GetComponent<DetectLeaks>());
            }

            mActiveCamera = camera;

            // Camera Mask in UIManager overrides any rect defined on the camera.
            // Therefore these two classes needs to coordinate amongst each other.
            if (UIManager.Instance != null)
                mActiveCamera.rect = UIManager.Instance.centerFrameRec;

            mActiveCamera.enabled = true;
            // This clears the Hidden layer's bit from the culling mask. For layer 8 the mask is
            // ANDed with ~256. If the layer is not defined, NameToLayer gives -1, and -1 & 31
            // gives 31.
            mActiveCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Hidden") & 31));   // always add this in front

            SceneRenderSettings currentSceneRenderSettings = mActiveCamera.gameObject.GetComponent<SceneRenderSettings>();
            if (currentSceneRenderSettings != null)
            {
                currentSceneRenderSettings.enabled = true;
                currentSceneRenderSettings.UseSettings();
            }

            // This runs after mActiveCamera has been updated to the new camera.
            SoundManager.Instance.AddAudioListener();

            EnableSceneLight(mActiveCamera, true);

            Mouse.Instance.projectionCam = mActiveCamera;
        }
    }

    /// <summary>
    /// Reapplies the UI center frame rect to the active camera, as ActivateCamera does, and does
    /// nothing if either is missing.
    /// </summary>
    public void ResetActiveCameraRect()
    {
        if (mActiveCamera != null && UIManager.Instance != null)
        {
            mActiveCamera.rect = UIManager.Instance.centerFrameRec;
        }
    }

    private void EnableSceneLight(Camera cam, bool isEnable)
    {
        if (cam == null)
        {
            return;
        }

        Transform sceneRoot = cam.gameObject.transform.parent;
        bool found = false;
        // to enable the scene lightmap
        if (sceneRoot != null)
        {
            // Only the first Light found under the camera's parent is switched.
            Light light = sceneRoot.gameObject.GetComponentInChildren<Light>();
            if (light != null)
            {
                found = true;
                light.enabled = isEnable;
            }
        }

        // When no such light exists, the named default light is always enabled, whatever isEnable
        // is.
        if (!found)
        {
            GameObject defaultLightObj = GameObject.Find(mDefaultLight);
            if (defaultLightObj != null)
            {
                Light defaultLight = defaultLightObj.GetComponent<Light>();
                if (defaultLight != null)
                {
                    defaultLight.enabled = true;
                }
            }
        }
    }
}

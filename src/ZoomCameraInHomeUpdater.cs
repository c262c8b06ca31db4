/*
 * Switches the view to a camera mounted on a house and back. The constructor finds the house's
 * direct child with the mount-point name, removes its collider, records whichever camera is active
 * at that moment as the one to restore, and makes sure the mount carries a CameraScript.
 * ActiveZoomCamera and RestoreOriginalCamera then cross-fade between those two cameras through
 * CameraController; if no mount was found, both only log an error.
 */
using System;
using UnityEngine;
public class ZoomCameraInHomeUpdater
{
    private CameraScript mBuilderCam;
    private CameraScript mRestoreCam;
    private GameObject mMountObject;
    private const string MountPointName = "MOUNTcamera";

    public ZoomCameraInHomeUpdater(GameObject house)
    {
        mMountObject = FindChild(house, MountPointName);
        SetupZoomCamera(mMountObject);
    }

    /// <summary>
    /// Once the mount is destroyed, Unity compares its CameraScript equal to null, so the switch
    /// methods only log.
    /// </summary>
    public void RemoveMountObject()
    {
        if (mMountObject != null)
        {
            UnityEngine.Object.DestroyImmediate(mMountObject);
        }
    }

    protected void SetupZoomCamera(GameObject mountObject)
    {
        if (mountObject == null)
        {
            Debugger.LogError("This house doesn't have a mount point, please check!");
            return;
        }
        Collider collider = mountObject.GetComponent<Collider>();
        if (collider != null)
        {
            UnityEngine.Object.Destroy(collider);
        }

        // The restore camera is the one active at construction, not the one active when the switch
        // happens.
        mRestoreCam = CameraController.Instance.activeCamera;
        mBuilderCam = mountObject.GetComponent<CameraScript>();
        if (mBuilderCam == null)
        {
            mBuilderCam = mountObject.AddComponent<CameraScript>();
        }
    }

    public void ActiveZoomCamera(float fadeTime, CameraController.DoneFadingCallback callback = null)
    {
        if (mBuilderCam == null)
        {
            Debugger.LogError("Builder Camera is null! Please set up first");
            return;
        }

        CameraController.Instance.Deactivate(mRestoreCam, fadeTime);
        CameraController.Instance.Activate(mBuilderCam, fadeTime, callback);
    }

    public void RestoreOriginalCamera(float fadeTime, CameraController.DoneFadingCallback callback = null)
    {
        if (mBuilderCam == null)
        {
            Debugger.LogError("Builder Camera is null! Please set up first");
            return;
        }
        CameraController.Instance.Deactivate(mBuilderCam, fadeTime);
        CameraController.Instance.Activate(mRestoreCam, fadeTime, callback);
    }

    /// <summary>
    /// Looks only at direct children and returns the first whose name matches, or null.
    /// </summary>
    private static GameObject FindChild(GameObject root, string pName)
    {
        Transform roots = root.GetComponent<Transform>();
        foreach (Transform child in roots)
        {
            if (child.gameObject.name == pName)
                return child.gameObject;
        }
        return null;
    }
}

/*
 * Freezes the scene behind a UI by capturing one camera frame at quarter resolution into a texture
 * and showing it on a plane parented in front of a camera. In the default case the camera's clip
 * range is also narrowed to just around that plane. Show picks a camera in a fixed order: the
 * dress-avatar camera, a mini-game camera, the avatar-select camera, then the main controller
 * camera. It then calls Create or Destroy, using the saved far clip plane as the shown/hidden
 * flag, where zero means no background exists. Create starts the CreateScreenImage coroutine,
 * which captures and builds the plane. Destroy restores the camera, frees the texture and plane,
 * and destroys this component's GameObject.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AddBlurredBackground : MonoBehaviour
{
    /// <summary>
    /// -1 means no distance was given, so CreateScreenImage computes one that fills the view and
    /// uses a 0.01 scale. Any other value becomes the plane's local z with a 0.5 scale, and the
    /// camera is switched off before the capture.
    /// </summary>
    public float mDistance = -1f;

    /// <summary>
    /// Camera clip planes saved by Create and put back by Destroy. A non-zero far plane also means
    /// the background is shown, and Destroy sets it back to zero.
    /// </summary>
    private float mFarClipPlane = 0f;
    private float mNearClipPlane = 0f;
    private GameObject mBackground = null;
    private Texture2D mTexture = null;
    /// <summary>
    /// Temporary render texture that stays alive across the coroutine's final wait and is released
    /// after it.
    /// </summary>
    RenderTexture renderTexture = null;

    /// <summary>
    /// Called with the caller's data once the background plane is in place, or after teardown has
    /// finished.
    /// </summary>
    public delegate void BlurCallback(System.Object param);

    public void Show(bool show)
    {
        Show(show, null, null);
    }

    public void Show(bool show, BlurCallback callback, System.Object callbackData)
    {
        bool useAvatarCam = false;
        Camera camera = null;

        GameObject cameraObject = GameObject.Find("DressAvatarView/Camera");
        Camera planeCamera = CamController.GetAvatarSelectCamera();

        if (cameraObject == null)
        {
            Camera cam = MiniGameManager.Instance.FindMiniGameCamera();
            cameraObject = (cam != null) ? cam.gameObject : null;
        }

        if (cameraObject != null)
        {
            camera = cameraObject.GetComponent<Camera>();
        }
        else if (planeCamera != null)
        {
            camera = planeCamera;
            // Only this path sets useAvatarCam, which Create passes on as isIntro. As a result
            // this camera keeps its near plane and only gets a far plane of 10.
            useAvatarCam = true;
        }
        else
        {
            // With no camera found at all, the call does nothing and the callback is never
            // invoked.
            if (CameraController.Instance == null)
                return;

            camera = CameraController.Instance.GetComponent<Camera>();
        }

        // A second Show(true) while shown, or Show(false) while hidden, does nothing and does not
        // call the callback.
        if (show && mFarClipPlane == 0f)
            Create(camera, useAvatarCam, callback, callbackData);
        else if (!show && mFarClipPlane != 0f)
            Destroy(camera, callback, callbackData);
    }



    private void Create(Camera camera, bool isIntro, BlurCallback callback, System.Object callbackData)
    {
        // Saving these before the coroutine's first yield makes mFarClipPlane non-zero at once, so
        // a Show(true) during the capture wait is ignored.
        mFarClipPlane = camera.farClipPlane;
        mNearClipPlane = camera.nearClipPlane;
        

        StartCoroutine(CreateScreenImage(camera, isIntro, callback, callbackData));
    }

    IEnumerator CreateScreenImage(Camera camera, bool isIntro, BlurCallback callback, System.Object callbackData)
    {
        // Polls every half second until the screen is bigger than 1x1, then waits for the end of
        // the frame so a fully rendered frame is captured.
        while (Screen.width <= 1 || Screen.height <= 1)
        {
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForEndOfFrame();


        // Quarter resolution, for example 1920x1080 gives a 480x270 texture.
        int width = (int)(Screen.width * 0.25);
        int height = (int)(Screen.height * 0.25);

        try
        {
            renderTexture = RenderTexture.GetTemporary(width, height, 24);
            if (renderTexture != null)
            {
                renderTexture.name = "BlurredBackgroundRenderTex";

                SnapShotManager snapShot = new SnapShotManager(renderTexture, camera);
                if (mDistance != -1f)
                    camera.enabled = false;

                snapShot.Capture();
                snapShot.Destroy();
                // ReadPixels reads from the active render texture, so the texture is made active
                // for the read and cleared to null afterwards.
                RenderTexture.active = renderTexture;

                mTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
                if (mTexture != null)
                {
                    mTexture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0, false);
                    mTexture.Apply();
                }
                RenderTexture.active = null;

            }
            else
            {
                Debugger.LogError("Failed to create render texture");
            }

        }
        catch (Exception)
        {
            // If any step throws, mTexture becomes an unfilled 1x1 texture and the plane is still
            // built below.
            mTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        }




        mBackground = GameObject.CreatePrimitive(PrimitiveType.Plane);
        mBackground.name = "BackgroundPlane";
        mBackground.layer = camera.gameObject.layer;
        mBackground.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
        mBackground.GetComponent<Renderer>().material.mainTexture = mTexture;

        float aspectRatio = 1.333f; // Default value.
        // Center frame z times screen width over w times screen height. For example z = w = 1 on
        // 1920x1080 gives 1.778, and a zero denominator keeps 1.333.
        if (UIManager.Instance.centerFrame.w * Screen.height != 0) // Prevent divide by 0.
            aspectRatio = (UIManager.Instance.centerFrame.z * Screen.width)/ (UIManager.Instance.centerFrame.w * Screen.height);

        bool distanceBlur = false;
        float multiplier = 0.01f;
        // Unity's plane primitive is 10 units wide, so a 0.01 scale makes it 0.1 tall with a
        // half-height of 0.05. At distance 0.05 / tan(fov/2) it fills the view, for example about
        // 0.0866 for a 60-degree field of view.
        if (mDistance == -1f)
        {
            // We need a distance from the camera that will fill the view
            mDistance = 0.05f / Mathf.Tan((camera.fieldOfView * Mathf.PI) / 360);
        }
        else
        {
            distanceBlur = true;
            multiplier = 0.5f;
        }

        GameObject actualCamera = null;
        // The plane goes under the avatar plane camera when one exists, otherwise under the
        // capturing camera.
        if (CamController.GetAvatarPlaneCamera() != null)
            actualCamera = CamController.GetAvatarPlaneCamera().gameObject;

        if (actualCamera == null)
            actualCamera = camera.gameObject;

        mBackground.transform.localScale = new Vector3(multiplier * aspectRatio, 0, multiplier);
        mBackground.transform.parent = actualCamera.transform;
        // This rotation turns the plane's +Y normal to local -Z, so its face points back at the
        // camera.
        mBackground.transform.localRotation = Quaternion.Euler(90f, 180f, 0f);
        mBackground.transform.localPosition = new Vector3(0f, 0f, mDistance);


        if (isIntro)
        {
            camera.farClipPlane = 10f;
        }
        else
        {
            // Near and far planes 0.005 either side of the plane leave the plane as the only thing
            // in range.
            camera.farClipPlane = mDistance + 0.005f;
            camera.nearClipPlane = mDistance - 0.005f;
        }

        // Destroy clears this freeze flag again.
        if (CameraController.Instance != null)
            CameraController.Instance.freeze = true;

        if (callback != null)
            callback(callbackData);

        // The temporary texture is released only after this wait, long after its pixels were
        // copied into mTexture.
        yield return new WaitForSeconds(0.5f);

        if (renderTexture != null)
            RenderTexture.ReleaseTemporary(renderTexture);

        renderTexture = null;
    }

    /// <summary>
    /// Undoes Create. The GameObject holding this component is destroyed immediately, before the
    /// callback is invoked.
    /// </summary>
    private void Destroy(Camera camera, BlurCallback callback, System.Object callbackData)
    {
        

        if (mTexture != null)
        {
            UnityEngine.Object.Destroy(mTexture);
            mTexture = null;
        }

        GameObject blurCam = camera.gameObject;

        BlurEffect Be = blurCam.GetComponent<BlurEffect>();
        if (Be != null)
        {
            Be.enabled = false;
        }

        if (mDistance != -1f && mBackground != null)
        {
            GameObject backgroundObject = mBackground.gameObject;
            TextureBlurEffect Tbe = backgroundObject.GetComponent<TextureBlurEffect>();
            if (Tbe != null)
            {
                Tbe.enabled = false;
            }
        }

        if (mBackground != null)
        {
            UnityEngine.Object.Destroy(mBackground);
            mBackground = null;
        }

        // Puts back the planes saved by Create and re-enables a camera the capture may have
        // switched off.
        camera.farClipPlane = mFarClipPlane;
        camera.nearClipPlane = mNearClipPlane;
        camera.enabled = true;

        if (CameraController.Instance != null)
			CameraController.Instance.freeze = false;
        mFarClipPlane = 0f;

        // Listeners of DoneDestroyBlur are told teardown finished before this GameObject is
        // removed.
        NotificationService<bool>.Notify("DoneDestroyBlur", true);

        if (this.gameObject != null)
        {
            DestroyImmediate(this.gameObject);
        }

        if (callback != null)
            callback(callbackData);
    }
}

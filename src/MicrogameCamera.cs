/*
 * Camera used while a microgame opens. OnInit records the active camera's rotation and position
 * and the player's rotation, and turns the player to face the camera. Update then tilts the view
 * by mOffset and calls the end callback once. OnClose restores the player's rotation.
 */
using UnityEngine;

public class MicrogameCamera : CameraScript {

    public int fieldOfView = 40;
    public float speed = 0.3f;

    private Vector3 mOffset = new Vector3(0.0f, 23.0f, 0.0f);

    private Vector3 mInitCamera;
    private Quaternion mInitPlayerRotation;
    private float mFactor;
    private bool mCallback;
    private Vector3 mOriginalCameraPos;

    public delegate void MicrogameCameraEndCallback();
    private MicrogameCameraEndCallback mMicrogameCameraEndCallback;

    void OnEnable() {
    }

    // mOffset.y has a maximum of 41.0f or else the player might see buildings under them.
    public void OnInit(MicrogameCameraEndCallback microgameCameraEndCallback) {

        CameraController.Instance.Deactivate(this);
        mMicrogameCameraEndCallback = microgameCameraEndCallback;
        mInitCamera = CameraController.Instance.activeCamera.transform.rotation.eulerAngles;
        mOriginalCameraPos = CameraController.Instance.activeCamera.transform.position;
        mInitPlayerRotation = PlayerController.Instance.rotation;
        PlayerController.Instance.rotation = Quaternion.Euler(mInitCamera + new Vector3(0.0f, 180.0f, 0.0f));
        fov = fieldOfView;

        mFactor = 0.0f;
        mCallback = false;
    }

    void Update() {
        // mFactor grows by speed each frame, not by time. With 0.3 it goes 0.3, 0.6, 0.9, then
        // 1.2, where Slerp clamps to the full offset; the callback fires on the next frame.
        if (mFactor >= 0f && mFactor <= 1f) {
            mFactor += speed;
            Vector3 current = Vector3.Slerp(mInitCamera, mInitCamera + mOffset, mFactor);
            transform.rotation = Quaternion.Euler(current);
            //Prevent weird position problem with Camera
            CameraController.Instance.activeCamera.transform.position = mOriginalCameraPos;
        } else if (mFactor > 1f && !mCallback) {
            // Set before the call so the callback runs only once.
            mCallback = true;
            //Prevent weird position problem with Camera
            CameraController.Instance.activeCamera.transform.position = mOriginalCameraPos;
            mMicrogameCameraEndCallback();
        }
    }

    public void OnClose(){
        PlayerController.Instance.rotation = mInitPlayerRotation;
    }

}

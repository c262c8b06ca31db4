/*
 * Creates a separate orthographic camera for the microgame that draws one layer over the existing
 * image and follows the scene's active camera. Awake builds the camera, Update copies the active
 * camera's position and rotation each frame, and OnResizeWindow copies its field of view and the
 * UI viewport rect. OnDestroy removes the camera object. Subclasses change the layer and object
 * name through the virtual properties.
 */
using UnityEngine;

public class MgConnectTheDotsCameraScript:MonoBehaviour {
	protected GameObject mCameraObject;
	protected Camera mCamera;

	public MgConnectTheDotsCameraScript() {
	}

	public virtual int raycastLayer {
		get {
			return MgConnectTheDots.gameLayer;
		}
	}

	public virtual string cameraName {
		get {
			return "MgConnectTheDots_UnknownCamera";
		}
	}

	public GameObject cameraObject {
		get {
			return mCameraObject;
		}
	}
	
	/// <summary>
	/// Called at the end of InitializeCamera and again when the window size changes; it does
	/// nothing until a camera object exists.
	/// </summary>
	public void OnResizeWindow() {
		if( CameraManager.Instance.activeCamera != null &&
		    mCameraObject != null ) {
			// sync mgCameraObject parameters
			mCameraObject.GetComponent<Camera>().fieldOfView = CameraManager.Instance.activeCamera.fieldOfView;
			mCameraObject.GetComponent<Camera>().rect = UIManager.Instance.centerFrameRec;
		}
	}

	public virtual void InitializeCamera() {
		// With no active camera at Awake, no camera object is made, and the null checks in the
		// other methods then turn them into no-ops.
		if( CameraManager.Instance.activeCamera == null ) {
			Debugger.LogError("MgConnectTheDotsCameraScript: CameraManager.Instance.activeCamera == null");
			return;
		}
		// instantiate camera
		mCameraObject = new GameObject( cameraName );
		mCameraObject.AddComponent<Camera>();
		// Clearing only depth keeps whatever earlier cameras drew, and the culling mask holds a
		// single bit, so layer 8 gives a mask of 256.
		mCameraObject.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		mCameraObject.GetComponent<Camera>().cullingMask = (1 << raycastLayer);
		mCameraObject.GetComponent<Camera>().orthographic = true;
		
		mCameraObject.GetComponent<Camera>().orthographicSize = 1;
		
		// resize camera
		OnResizeWindow();
	}

	public virtual void DeInitializeCamera() {
		if( mCameraObject != null ) {
			GameObject.Destroy(mCameraObject);
		}
	}
	
	protected virtual void Awake() {
		InitializeCamera();
	}	

	protected virtual void Start () {
	
	}

	protected void UpdateCameraPosition() {
		if( mCameraObject != null && 
            CameraManager.Instance.activeCamera != null ) {
			// update camera position
			mCameraObject.GetComponent<Camera>().transform.position = CameraManager.Instance.activeCamera.transform.position;
			mCameraObject.GetComponent<Camera>().transform.rotation = CameraManager.Instance.activeCamera.transform.rotation;
		}
	}

	protected virtual void Update () {
		UpdateCameraPosition();
	}

	protected virtual void OnDestroy() {
		DeInitializeCamera();
	}

}

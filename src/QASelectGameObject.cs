/*
 * Loads a game object chosen by file name into an emptied scene so it can be inspected. Buttons
 * and mouse drags rotate it, buttons and the scroll wheel scale it, and Reset restores the
 * rotation and scale it had when loaded. LoadGameObjectFile starts an asynchronous load.
 * OnGameObjectLoaded then replaces any earlier instance, records its scale, adds a light and sets
 * up a camera. Mouse handlers are registered under id 2000 in PrepareCallBacks, and OnDestroy
 * removes them along with the spawned object and light.
 */
using UnityEngine;

public class QASelectGameObject : QAToolsUI {

	GameObject mGameObject = null;
	GameObject mLight = null;
	Camera mCamera = null;
	Vector3 mOriginalScale = new Vector3(1f, 1f, 1f);
	
	public override void PrepareCallBacks()
	{
		AssignCallback("LoadGameObjectFile", LoadGameObjectFile);
		// Zoom multiplies the scale, so ZoomOut's reciprocal undoes one ZoomIn: 1 × 1.05 ×
		// (1/1.05) = 1.
		AssignCallback("ZoomIn", Zoom, 1.05f);
		AssignCallback("ZoomOut", Zoom, (1.0f / 1.05f));
		AssignCallback("XRotationPlus", XRotation, 5f);
		AssignCallback("XRotationMinus", XRotation, -5f);
		AssignCallback("YRotationPlus", YRotation, 5f);
		AssignCallback("YRotationMinus", YRotation, -5f);
		AssignCallback("ZRotationPlus", ZRotation, 5f);
		AssignCallback("ZRotationMinus", ZRotation, -5f);
		AssignCallback("Reset", Reset);

		Mouse.Instance.AddOnMove(2000, MouseMoveHandler);
		Mouse.Instance.AddOnScroll(2000, MouseScrollHandler);
	}
	public override void OnDestroy()
	{
		Mouse.Instance.RemoveOnMove(2000);
		Mouse.Instance.RemoveOnScroll(2000);

		if (mGameObject != null)
		{
			GameObject.Destroy(mGameObject);
			mGameObject = null;
		}

		if (mLight != null)
		{
			GameObject.Destroy(mLight);
			mLight = null;
		}

		base.OnDestroy();
	}
	void LoadGameObjectFile (object param)
	{
		string file = GrabInput("InputFileName");
		// GetDirectoryName yields the parent of the data folder, so objects are read from a
		// GameObjects folder beside it.
		string path = System.IO.Path.GetDirectoryName(Application.dataPath) + "/GameObjects";

		if (string.IsNullOrEmpty(file) == false)
		{
			// testPath is a shared static that QAToolsManager.DisplayMenu sets to null, so it is
			// set again right before each load.
			DownloadManager.testPath = path;
			DownloadManager.LoadTestGameObject(file, OnGameObjectLoaded, null);
		}
	}
	void OnGameObjectLoaded (string path, object gameObj, object param)
	{
		RemoveOriginalScene();

		if (mGameObject != null)
		{
			GameObject.Destroy(mGameObject);
		}

		mGameObject = GameObject.Instantiate(gameObj as GameObject, Vector3.zero, Quaternion.identity);

		// Making the body kinematic keeps physics from moving or dropping the object while it is
		// viewed.
		if (mGameObject.GetComponent<Rigidbody>() != null)
		{
			mGameObject.GetComponent<Rigidbody>().isKinematic = true;
		}

		mOriginalScale = mGameObject.transform.localScale;

		// The light is created once and reused across later loads.
		if (mLight == null)
		{
			mLight = new GameObject("Light");
			mLight.AddComponent<Light>();
			mLight.GetComponent<Light>().type = LightType.Directional;
			mLight.GetComponent<Light>().intensity = 0.5f;
		}

		GameObject cameraConfigObj = null;
		GameObject sceneConfig = GameObject.Find("_SceneConfig");

		// The camera comes from the first child of _SceneConfig; without one, no camera is
		// configured.
		if (sceneConfig != null && sceneConfig.transform.GetChildCount() > 0)
		{
			cameraConfigObj = sceneConfig.transform.GetChild(0).gameObject;
		}

		mCamera = (cameraConfigObj != null) ? cameraConfigObj.GetComponent<Camera>() : null;

		if (mCamera != null)
		{
			CameraManager.Instance.RegisterCamera("QA Camera", mCamera.GetComponent<Camera>());
			CameraManager.Instance.ActivateCamera("QA Camera");
			mCamera.gameObject.active = true;
			mCamera.fov = 20f;
			mCamera.transform.localPosition = new Vector3(-20.2f, 1.3f, -30f);
			mCamera.transform.localRotation = Quaternion.identity;
		}
	}
	bool MouseMoveHandler (Vector2 pos, Vector2 delta, bool dragging)
	{
		if (dragging && mGameObject != null)
		{
			// Rotate works in local space, so the world right and up axes are first mapped into
			// local space; a drag then turns the object about fixed axes whatever its current
			// orientation.
			Quaternion q = Quaternion.Inverse(mGameObject.transform.localRotation);
			mGameObject.transform.Rotate(q * Vector3.right, -delta.y);
			mGameObject.transform.Rotate(q * Vector3.up, -delta.x);
		}

		return false;
	}
	bool MouseScrollHandler (float delta)
	{
		// A positive scroll delta shrinks the object and any other value enlarges it.
		Zoom(delta > 0.0f ? (1.0f / 1.05f) : (1.05f));
		return false;
	}
	void Zoom(object param)
	{
		if (mGameObject != null)
		{
			mGameObject.transform.localScale *= (float)param;
		}
	}
	void XRotation(object param)
	{
		if (mGameObject != null)
		{
			mGameObject.transform.Rotate(Vector3.right, (float)param);
		}
	}
	void YRotation(object param)
	{
		if (mGameObject != null)
		{
			mGameObject.transform.Rotate(Vector3.up, (float)param);
		}
	}
	void ZRotation(object param)
	{
		if (mGameObject != null)
		{
			mGameObject.transform.Rotate(Vector3.forward, (float)param);
		}
	}
	void Reset(object param)
	{
		if (mGameObject != null)
		{
			mGameObject.transform.localRotation = Quaternion.identity;
			mGameObject.transform.localScale = mOriginalScale;
		}
	}
}

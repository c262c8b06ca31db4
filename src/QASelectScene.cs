/*
 * Loads one or more scene bundles additively for inspection and gives the user a free camera to
 * move, turn and zoom. OnInit records the root objects present at start, so UnloadScene destroys
 * only roots added afterwards. LoadSceneFile unloads the previous scene and requests each listed
 * bundle, and OnAssetDownLoaded starts an additive scene load. OnSceneLoaded picks up the camera
 * from _SceneConfig. Once loading has finished, OnUpdate turns off every other camera and
 * re-enables the Load button. Keyboard and scroll handlers are registered under id 2000 and
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class QASelectScene : QAToolsUI {

	/// <summary>
	/// Cleared when a load starts and set once OnUpdate has finished the post-load setup, so that
	/// setup runs once per load.
	/// </summary>
	bool									mLoaded			= false;
	/// <summary>
	/// Path of the last loaded bundle, used to unload it.
	/// </summary>
	string									mPath			= null;
	UIButton								mLoadButton		= null;
	Camera									mCamera			= null;
	List<GameObject>						mOrigGameObjects	= new List<GameObject>();

	public override void OnInit()
	{
		base.OnInit();

		Object[] objs = Object.FindObjectsOfType(typeof(GameObject));

		foreach (Object o in objs)
		{
			GameObject go = (GameObject)o;

			if (go.transform.parent == null)
			{
				mOrigGameObjects.Add(go);
			}
		}
	}
	public override void PrepareCallBacks()
	{
		AssignCallback("LoadSceneFile", LoadSceneFile);
		AssignCallback("ZoomIn", Zoom, -2f);
		AssignCallback("ZoomOut", Zoom, 2f);
		AssignCallback("Forwards", Move, 0.4f * Vector3.forward);
		AssignCallback("Backwards", Move, 0.4f * Vector3.back);
		AssignCallback("Up", Move, 0.4f * Vector3.up);
		AssignCallback("Down", Move, 0.4f * Vector3.down);
		AssignCallback("Left", Rotate, -10f);
		AssignCallback("Right", Rotate, 10f);
		AssignCallback("PositionCamera", PositionCamera);

		Keyboard.Instance.AddOnKey(2000, KeyInputHandler);
		Mouse.Instance.AddOnScroll(2000, MouseScrollHandler);

		mLoadButton = UIManager.Instance.root.FindWidget("Load") as UIButton;
	}
	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);

		// Waits until a bundle has arrived and Unity has finished loading the level before
		// touching cameras.
		if (!mLoaded && mPath != null && !Application.isLoadingLevel)
		{
			Object[] objs = Object.FindObjectsOfType(typeof(Camera));

			if (objs != null)
			{
				foreach (Object o in objs)
				{
					Camera cam = (Camera)o;

					if (cam != mCamera)
					{
						cam.gameObject.active = false;
					}
				}
			}

			if (mLoadButton != null)
			{
				mLoadButton.text = "Load Unity3d File";
				mLoadButton.SetState(UIButton.State.Enabled, true);
				mLoadButton.textColor = Color.white;
			}
			
			mLoaded = true;
		}
	}
	public override void OnDestroy()
	{
		Keyboard.Instance.RemoveOnKey(2000);
		Mouse.Instance.RemoveOnScroll(2000);
		UnloadScene();

		base.OnDestroy();
	}
	void LoadSceneFile (object param)
	{
		string fileList = GrabInput("InputFileName");
		// A comma-separated list loads several bundles, e.g. A.unity3d,B.unity3d.
		string[] files = fileList.Split(new char[]{','});
		string path = System.IO.Path.GetDirectoryName(Application.dataPath) + "/Scenes";

		if (string.IsNullOrEmpty(fileList) == false)
		{
			if (mLoadButton != null)
			{
				mLoadButton.text = "Loading ...";
				mLoadButton.SetState(UIButton.State.Enabled, false);
				mLoadButton.textColor = Color.gray;
			}

			UnloadScene();

			DownloadManager.testPath = path;

			RemoveOriginalScene();

			for (int i = 0; i < files.Length; i++)
			{
				string scenePath = files[i];

				if (files[i].EndsWith(".unity3d"))
				{
					// The scene name is the entry without its extension, so Town.unity3d becomes
					// Town; it serves as both the scene path and the callback parameter.
					scenePath = scenePath.Substring(0, scenePath.IndexOf(".unity3d"));
				}

				DownloadManager.LoadTestSceneContents(files[i], scenePath, OnAssetDownLoaded, scenePath);
			}
		}
	}
	void OnAssetDownLoaded(string path, object assetBundle, object param)
	{
		GameObject go = new GameObject("SceneLoader");
		Unity3DSceneLoader loader = go.AddComponent<Unity3DSceneLoader>();
		loader.LoadSceneAdditive((string)param, OnSceneLoaded);
		// Each arriving bundle overwrites mPath and clears mLoaded, so OnUpdate runs its setup
		// again.
		mPath = path;
		mLoaded = false;
	}
	void OnSceneLoaded()
	{
		GameObject cameraConfigObj = null;
		GameObject sceneConfig = GameObject.Find("_SceneConfig");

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
			mCamera.fov = 50f;
			mCamera.transform.localPosition = new Vector3(-20.2f, 1.3f, -30f);
			mCamera.transform.localRotation = Quaternion.identity;
			UpdateCameraPositionDisplay();
		}
	}
	void UnloadScene()
	{
		mLoaded = false;

		if (mPath != null)
		{
			DownloadManager.Instance.Unload(mPath);
			mPath = null;
		}

		Object[] objs = Object.FindObjectsOfType(typeof(GameObject));

		// Destroyed objects compare equal to null in Unity, so children of roots removed earlier
		// in the loop are skipped by the null check.
		for (int i = objs.Length - 1; i >= 0; --i)
		{
			GameObject go = (GameObject)objs[i];

			if (go != null && go.transform.parent == null && !mOrigGameObjects.Contains(go))
			{
				GameObject.DestroyImmediate(go);
			}
		}
	}
	bool MouseScrollHandler (float delta)
	{
		Zoom(-10f * delta);
		return false;
	}
	bool KeyInputHandler (KeyCode key, bool isDown)
	{
		// Holding Control makes each arrow or page key step 2 units instead of 0.2.
		float pos = (Keyboard.Instance.IsKeyDown(KeyCode.LeftControl) ||
			Keyboard.Instance.IsKeyDown(KeyCode.RightControl)) ? 2f : 0.2f;

		switch (key)
		{
			case KeyCode.LeftArrow:		Rotate(-5f);										break;
			case KeyCode.RightArrow:	Rotate(5f);										break;
			case KeyCode.UpArrow:		Move(pos * Vector3.forward);					break;
			case KeyCode.DownArrow:		Move(pos * Vector3.back);						break;
			case KeyCode.PageUp:		Move(pos * Vector3.up);							break;
			case KeyCode.PageDown:		Move(pos * Vector3.down);						break;
		}
		return false;
	}
	void Zoom(object param)
	{
		if (mCamera != null)
		{
			float fov = mCamera.fov + (float)param;
			// A change is kept only if the result lies strictly between 40 and 60 degrees; at fov
			// 50, ZoomIn's -2 gives 48, while a step to 60 is refused.
			if (fov > 040f && fov < 60f) mCamera.fov = fov;
		}
	}
	void Move(object param)
	{
		if (mCamera != null)
		{
			// The offset is turned by the camera's rotation, so Forwards moves along the camera's
			// view instead of the world Z axis.
			mCamera.transform.position += mCamera.transform.localRotation * (Vector3)param;
			UpdateCameraPositionDisplay();
		}
	}
	void Rotate(object param)
	{
		if (mCamera != null)
		{
			// Turns the camera about its own up axis, since Rotate defaults to local space.
			mCamera.transform.Rotate(new Vector3(0f, (float)param, 0f));
		}
	}
	void PositionCamera(object param)
	{
		try
		{
			string str = GrabInput("InputX");
			// An empty field counts as 0; if any field fails to parse, the exception is swallowed
			// and the camera does not move at all.
			float x = string.IsNullOrEmpty(str) ? 0f : float.Parse(str);

			str = GrabInput("InputY");
			float y = string.IsNullOrEmpty(str) ? 0f : float.Parse(str);

			str = GrabInput("InputZ");
			float z = string.IsNullOrEmpty(str) ? 0f : float.Parse(str);

			if (mCamera != null)
			{
				mCamera.transform.position = new Vector3(x, y, z);
			}
		}
		catch { }
	}
	void UpdateCameraPositionDisplay()
	{
		// Each coordinate field may be a UIInput or a UIEditableArea, so UIInput is tried first.
		UIInput input = owner.FindWidget("InputX") as UIInput;

		if (input != null)
		{
			input.text = mCamera.transform.position.x.ToString();
		}
		else
		{
			UIEditableArea editArea = owner.FindWidget("InputX") as UIEditableArea;
			editArea.text = mCamera.transform.position.x.ToString();
		}

		input = owner.FindWidget("InputY") as UIInput;

		if (input != null)
		{
			input.text = mCamera.transform.position.y.ToString();
		}
		else
		{
			UIEditableArea editArea = owner.FindWidget("InputY") as UIEditableArea;
			editArea.text = mCamera.transform.position.y.ToString();
		}

		input = owner.FindWidget("InputZ") as UIInput;

		if (input != null)
		{
			input.text = mCamera.transform.position.z.ToString();
		}
		else
		{
			UIEditableArea editArea = owner.FindWidget("InputZ") as UIEditableArea;
			editArea.text = mCamera.transform.position.z.ToString();
		}
	}
}

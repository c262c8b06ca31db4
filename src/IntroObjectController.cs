/*
 * Walks an ordered list of named scene objects during an intro, showing one object at a time.
 * Update polls until every named object can be found. InitializeObjects then caches and
 * deactivates them all, switches to the configured camera and activates the first one. Each later
 * ActivateNextObject call takes the head of both lists, activates that object's tree and
 * deactivates the previous object. When no objects remain, control passes to IntroSceneController
 * for the next scene. LateUpdate acts on static skip and fast-forward flags, and the time speed-up
 * it applies is undone by the next ActivateNextObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroObjectController : MonoBehaviour
{
	/// <summary>
	/// These static flags are read in LateUpdate; skipIntroPart and fastForwardIntroPart are
	/// cleared there after one handling.
	/// </summary>
	public static bool skipIntroPart = false;
	public static bool fastForwardIntroPart = false;
    public Camera activeCamera;
	
	/// <summary>
	/// Order here is activation order. Entries are removed as they are shown, in step with
	/// mGameObjects, which is filled from these names in InitializeObjects.
	/// </summary>
	public List<string> objects = new List<string>();
	private List<GameObject> mGameObjects = new List<GameObject>();
	
	public GameObject currentObject
	{
		get { return mCurrentObject; }
	}
	
	private bool polling = true;
	private static IntroObjectController mInstance = null;
	
    public static bool skipIntro = false;

	private Camera mSkipCamera;
	private GameObject mCurrentObject = null;

	public bool isSkipping
	{
		// True while the fast-forward camera is rendering.
		get { return mSkipCamera != null && mSkipCamera.enabled; }
	}
	
	public static IntroObjectController Instance
	{
		// Stays null until InitializeObjects has run.
		get{ return mInstance; }
	}
	
	public void ActivateNextObject()
	{
		// This undoes fast-forward, which multiplied fixedDeltaTime by the scale; dividing by the
		// same scale restores it, for example 0.02 * 99 = 1.98 and then 1.98 / 99 = 0.02.
		if(Time.timeScale > 1.0f)
		{
			Time.fixedDeltaTime = Time.fixedDeltaTime / Time.timeScale;
			Time.timeScale = 1.0f;
		}
        if (mSkipCamera != null && mSkipCamera.enabled)
        {
            mSkipCamera.enabled = false;
        }
		// An empty list means the last object has already been shown.
		if(objects.Count == 0)
		{
			if(IntroSceneController.Instance != null)
				IntroSceneController.Instance.StartNextScene();
		}
		else
		{
			// The head name and the head object are popped together so both lists stay aligned.
			string s = objects[0];
			objects.Remove(s);
			
			GameObject o = mGameObjects[0];
			if(o != null)
			{
				GameObject lastObject = mCurrentObject;
				mCurrentObject = o;
				mGameObjects.Remove(o);
				if(mCurrentObject != null)
				{
					// The object's own name is passed down so only triggers scripted for this root
					// start.
					ActivateTree(mCurrentObject, mCurrentObject.name);
				}

				if(IntroArrow.Instance != null)
					IntroArrow.Instance.RefreshLookAt();
				
				if(CaptionController.Instance != null)
					CaptionController.Instance.DisableCaption();

                if(USIntroTutorial.Instance != null)
                {
                    USIntroTutorial.Instance.MakeInvisible();
                }

				// The previous object is turned off only after the new one is active and the
				// arrow, caption and tutorial have been refreshed.
				if(lastObject != null)				
					lastObject.SetActiveRecursively(false);

				if (CameraController.Instance != null && CameraController.Instance.activeCamera != null)
				{
					// This forces the active camera to re-evaluate at once instead of waiting for
					// its next update.
					CameraController.Instance.activeCamera.ForceChange = true;
					CameraController.Instance.activeCamera.DoUpdate();
				}
				
			}
		}
	}
	
	/// <summary>
	/// Children are copied into a list first, so the recursive walk iterates over a fixed snapshot.
	/// </summary>
	private List<Transform> GetChildren(GameObject g)
	{
		int c = g.transform.GetChildCount();
		List<Transform> t = new List<Transform>();
		for(int i = 0; i < c; i++)
		{
			t.Add(g.transform.GetChild(i));
		}
		return t;
	}
	
	/// <summary>
	/// Depth-first: children are handled before the parent is set active. A child with
	/// ActivateController is descended into only if isActiveAtStart, so flagged subtrees keep the
	/// inactive state set in InitializeObjects.
	/// </summary>
	private void ActivateTree(GameObject parent, string rootName)
	{

		List<Transform> children = GetChildren(parent);
		foreach(Transform child in children)
		{
            ActivateController ac = child.gameObject.GetComponent<ActivateController>();
            if (ac != null)
            {
                if (ac.isActiveAtStart)
                    ActivateTree(child.gameObject, rootName);
            }
            else
            {
                ActivateTree(child.gameObject, rootName);
            }
		}
		parent.active = true;
		
		//trigger all components of type LDSimpleTrigger
		LDSimpleTrigger[] triggers = parent.GetComponents<LDSimpleTrigger>();
		if(triggers != null)
		{
			foreach(LDSimpleTrigger t in triggers)
			{
				if(t != null)
				{
					// Only triggers whose scriptName equals the root's name start, so triggers
					// meant for other roots stay idle.
					if(t.scriptName == rootName)
						t.StartScript();
				}
			}
		}
		
		// A camera with no AudioListener and no PlayerAvatarCam gets one, disabled if the camera
		// is disabled; an existing listener on a disabled camera is switched off.
		if(parent.GetComponent<Camera>() != null && parent.GetComponent<AudioListener>() == null && parent.GetComponent<PlayerAvatarCam>() == null)
		{
			AudioListener a = parent.AddComponent<AudioListener>();
			if (!parent.GetComponent<Camera>().enabled)
			{
				a.enabled = false;				
			}
		}
		else if (parent.GetComponent<Camera>() != null && parent.GetComponent<AudioListener>() != null && parent.GetComponent<Camera>().enabled == false)
		{
			parent.GetComponent<AudioListener>().enabled = false;
		}
	}

	void Update()
	{
		if(polling)
		{
			// Polling runs each frame until PollObjects succeeds, after which initialization
			// happens exactly once.
			if(PollObjects())
			{
				polling = false;
				InitializeObjects();				
			}
		}
	}

    /// <summary>
    /// Counts LateUpdate calls. When skipIntro advances, the counter goes back to 0 and is then
    /// incremented to 1 in the same call, so later advances come every second frame.
    /// </summary>
    int mSkipOneFrame = 0;

	void LateUpdate()
	{
        if (skipIntro && mSkipOneFrame >= 2)
        {
            mSkipOneFrame = 0;
            ActivateNextObject();
            
        }
		else if (skipIntroPart)
		{
			//disable current camera and pause player
			if(CamController.GetCurrentCamera().gameObject.name != "Main Camera")
			{
				//activate final camera
				GameObject tempCam = new GameObject("TempCam");
				CamController cc = tempCam.AddComponent<CamController>();
				cc.ActivateCamera("Main Camera");
				Destroy (tempCam);
				
				GameObject temp = new GameObject("PausePlayer");
				PauseController p = temp.AddComponent<PauseController>();
				p.UnpausePlayer();
				Destroy(temp);
			}
			ActivateNextObject();
			skipIntroPart = false;
		}
		else if(fastForwardIntroPart)
		{
			// SkipCamera is looked up by name once and cached.
			if(mSkipCamera == null)
			{
				GameObject skipCameraObject = GameObject.Find("SkipCamera");
				if (skipCameraObject != null)
				{
					mSkipCamera = skipCameraObject.GetComponent<Camera>();
				}
			}
			
			if(mSkipCamera != null)
			{
				mSkipCamera.enabled = true;
			}
			
			if(CaptionController.Instance != null)
				CaptionController.Instance.DisableCaption();
			
			// This guard keeps repeated fast-forward requests from compounding the fixedDeltaTime
			// multiply.
			if(Time.timeScale <= 1.0f)
			{
				Time.timeScale = 99.0f;
				Time.fixedDeltaTime = Time.fixedDeltaTime * Time.timeScale;
			}
			fastForwardIntroPart = false;
		}
        mSkipOneFrame++;
	}
	
	private void InitializeObjects()
	{
		// Instance is published only here, once every name has resolved.
		mInstance = this;
		foreach(string o in objects)
		{
			GameObject go = GameObject.Find(o);
			if(go != null)
			{
				mGameObjects.Add(go);
				// Everything starts inactive so that only the object activated below is shown.
				go.SetActiveRecursively(false);
			}
			else
			{
				Debug.Log("Not found = " + o);
			}
		}

		AudioListener.volume = IntroManager.Instance.originalVolume;

		
		if(activeCamera != null)
		{
			//activate final camera
			GameObject tempCam = new GameObject("TempCam");
			CamController cc = tempCam.AddComponent<CamController>();
			cc.ActivateCamera(activeCamera.name);
			Destroy (tempCam);
		}
		
		ActivateNextObject();

        Debug.Log("IntroManager.Instance.currentScene = " + IntroManager.Instance.currentScene);

        // Loads unique UI only for the registration scene when the host is not facebook.
        if (GameSettings.host != Host.facebook && IntroManager.Instance.currentScene.ToLower() == "registration")
        {
            UICreator.LoadUnique();
        }
	}
	
	/// <summary>
	/// Returns true only when every name resolves; an empty list returns true at once.
	/// </summary>
	private bool PollObjects()
	{
		foreach(string t in objects)
		{
			GameObject go = GameObject.Find(t);
			if(go == null)
			{
				return false;
			}
		}
		return true;
	}
	
}

/*
 * Holds the queue of intro scene names, loads all of their bundles, then starts the scenes in
 * order. Start registers the first instance as the singleton and keeps it across scene loads.
 * Update waits for the loading widget, empties the progress bar and requests every bundle from
 * IntroManager. DoneLoading counts completions; when the count reaches the queue length, it fills
 * the bar and starts the first scene. StartNextScene pops the head and is also called by
 * IntroObjectController once its objects run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroSceneController : MonoBehaviour {
	
	public List<string> scenes = new List<string>();
	
	private static IntroSceneController mInstance = null;
	
	public static IntroSceneController Instance
	{
		get{ return mInstance; }
	}
	
	void Start()
	{
		// The first instance wins, but every instance is kept alive across loads.
		if(mInstance == null)
			mInstance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		if(mInstance == this)
			mInstance = null;
	}
	
	private  int mLoaded = 0;
	
	private UISubPicture loadingBar;

	private void LoadAllScenes()
	{
		foreach(string s in scenes)
		{
			string bundleName = s;
			// A scene named "a" with internalVersion 3 requests "a.android-3.unity3d".
			bundleName += ".android";
			Debug.Log(bundleName + ".unity3d");
			IntroManager.Instance.LoadScene(bundleName + "-" + GameSettings.internalVersion + ".unity3d",
                                      new IntroManager.Callback(DoneLoading));
			// If StartNextScene ran during a LoadScene call, this flag stops requesting further
			// bundles.
			if(stopLoopingForNewScene)
			{
				stopLoopingForNewScene = false;
				break;
			}
		}
	}
	
	private bool stopLoopingForNewScene = false;
	
	//. StartNextScene only deal with the scenes.
	public void StartNextScene()
	{
		if(scenes.Count == 0)
		{
			return;
		}
		string s = scenes[0];
		scenes.Remove(s);
		
        if (IntroManager.Instance != null)
            IntroManager.Instance.StartScene(s);
		stopLoopingForNewScene = true;
	}
	
	void Update()
	{
		// Runs only until loadingBar is found, so LoadAllScenes is invoked once.
		if(loadingBar == null && UIManager.Instance.root.FindWidget("root uiwidget Loading_New") != null)
		{
			loadingBar = UIManager.Instance.root.FindWidget("root uiwidget Loading_New").FindWidget("IntroLoader") as UISubPicture;
			loadingBar.SetFace("Icon Load_0", true);
			// Width 0 shows an empty bar.
			loadingBar.relativeRect = new Rect(loadingBar.relativeRect.xMin, loadingBar.relativeRect.yMin, 0f, loadingBar.relativeRect.height);
			LoadAllScenes();
		}
	}
	
	private void DoneLoading()
	{
		mLoaded++;
		// Compared against the queue before StartNextScene removes anything, so every queued
		// bundle must report back first.
		if(mLoaded == scenes.Count)
		{
            USIntroLoginUpdater loginUpdater = loadingBar.GetScript<USIntroLoginUpdater>();
			loginUpdater.currentTime = 1.1f;
            loadingBar.SetFace("Icon Load_100", true);
			// Full width is taken from the face's size.
			loadingBar.relativeRect = new Rect(loadingBar.relativeRect.xMin, loadingBar.relativeRect.yMin, loadingBar.face.size.x , loadingBar.relativeRect.height);
		
            StartNextScene();
			mLoaded = 0;
		}
    }
}

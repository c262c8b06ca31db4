/*
 * A queued step that loads a mini-game scene and waits for "TransitionSceneLoaded". It replaces
 * the current scene through DownloadManager when mUnload is set, and loads the scene additively
 * otherwise. If the loaded script is an AWLoadingMiniGame and a load script exists, that script is
 * started and the step ends on "TransitionSceneMiniGameComplete"; otherwise it ends at once.
 * OnUpdate counts mLastingTime down and, if mNotificationReceived is set, swaps the loading screen
 * for the mini-game camera.
 */
using UnityEngine;

public class TransitionSceneMiniGameAdditive: QueueableObject
{
	private string mSceneName;
	private BaseLoadScript mLoadScript;
	private bool mNotificationReceived = false;
	/// <summary>
	/// Defaults to true, and the two-argument constructor passes this default into init, so that
	/// form replaces the current scene.
	/// </summary>
	private bool mUnload = true;
	private float mLastingTime = 4.0f;
	
	/// <summary>
	/// This constructor leaves mLoadScript null, so HandleSceneLoaded always ends the step right
	/// away.
	/// </summary>
	public TransitionSceneMiniGameAdditive(string sceneName)
	{
		mSceneName = sceneName; 
	}

	public TransitionSceneMiniGameAdditive(string sceneName, BaseLoadScript loadScript) 
	{
		init (sceneName, loadScript, mUnload);
	}

	public TransitionSceneMiniGameAdditive(string sceneName, BaseLoadScript loadScript, bool unload) 
	{
		init (sceneName, loadScript, unload);
	}

	private void init(string sceneName, BaseLoadScript loadScript, bool unload)
	{
		mSceneName = sceneName; 
		mLoadScript = loadScript;
		mUnload = unload;
	}

	public override void Begin()
	{
		NotificationService<MonoBehaviour>.AddListener("TransitionSceneLoaded", HandleSceneLoaded);
		if(mUnload)
		{
			DownloadManager.LoadNewScene(mSceneName);
		}else{
			Application.LoadLevelAdditiveAsync(mSceneName);
		}
	}
		
	private void HandleSceneLoaded(MonoBehaviour script)
	{
		NotificationService<MonoBehaviour>.RemoveListener("TransitionSceneLoaded", HandleSceneLoaded);

		if ((script is AWLoadingMiniGame) && mLoadScript != null)
		{
			NotificationService<object>.AddListener("TransitionSceneMiniGameComplete", HandleTransitionComplete);
			(script as AWLoadingMiniGame).Begin(mLoadScript, true, false);
		}
		else
		{
			End();
		}
	}
	
	private void OnUpdate(float deltaTime)
	{
		if (mLastingTime > 0.0f)
		{
			// Subtracts Unity's Time.deltaTime, not the deltaTime argument. For example, at 0.02 s
			// per frame the 4-second timer runs out after about 200 frames.
			mLastingTime -= Time.deltaTime;
			if (mLastingTime <= 0.0f)
			{
				if (mNotificationReceived)
				{
					GameObject go = GameObject.Find("loadingScreen");
					UnityEngine.Object.Destroy(go);
					GameObject miniGameCameraGO = GameObject.Find("_MiniGameCamera");
					CameraManager.Instance.RegisterCamera("_MiniGameCamera", miniGameCameraGO.GetComponent<Camera>());
					CameraManager.Instance.ActivateCamera("_MiniGameCamera");
				}	
				
				// The listener is removed once the timer runs out, whether or not the camera was
				// switched.
				NotificationService<float>.RemoveListener("FrameUpdate", OnUpdate);
			}
		}
	}	
	
	private void HandleTransitionComplete(object obj)
	{
		Mouse.Instance.clickingEnabled = true;
		
		NotificationService<object>.RemoveListener("TransitionSceneMiniGameComplete", HandleTransitionComplete);
		
		End();
	}

}

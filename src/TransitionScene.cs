/*
 * A queued step that switches scenes. Begin subscribes to "TransitionSceneLoaded" and tears down
 * any open world map. It then loads the named scene, either additively or through DownloadManager;
 * with no scene name it advances the intro object sequence and treats that object's loading screen
 * as loaded at once. If the loaded script is an AWLoadingScreen and a load script was supplied,
 * the load is handed over and the step waits for "TransitionComplete"; otherwise End is called
 * right away. On completion, a non-empty houseName moves the player to that house's spawn point,
 * and each listener is removed inside its own handler.
 */
using UnityEngine;

public class TransitionScene: QueueableObject
{
	private string mSceneName;
	private BaseLoadScript mLoadScript;
	private bool mAdditive;
	private bool mUseAlternativeCamera;
	/// <summary>
	/// Name of a child of _Yard_Parent whose Spawnpoint child the player is moved to after the
	/// transition. Null or empty skips the move.
	/// </summary>
	private string mHouseName;

	public TransitionScene(string sceneName)
	{
		mSceneName = sceneName; 
	}

	public TransitionScene(string sceneName, BaseLoadScript loadScript, bool additive) 
	{
		mSceneName = sceneName; 
		mLoadScript = loadScript;
		mAdditive = additive;
	}	
	
	public TransitionScene(string sceneName, BaseLoadScript loadScript, bool additive, bool useAlternativeCamera) 
	{
		mSceneName = sceneName; 
		mLoadScript = loadScript;
		mAdditive = additive;
		mUseAlternativeCamera = useAlternativeCamera;
	}
	
	public string houseName
	{
		set
		{
			mHouseName = value;
		}
		get
		{
			return mHouseName;
		}
	}

	public override void Begin()
	{
		// Subscribed before any load starts. In the branch without a scene name, the handler is
		// called directly and unsubscribes itself.
		NotificationService<MonoBehaviour>.AddListener("TransitionSceneLoaded", HandleSceneLoaded);
		
		GameObject worldMap = GameObject.Find("_WorldMap");
		if (worldMap != null)
		{
			// The world map's key and mouse hooks, its camera registration and its object are
			// removed together, and its HUD button is then released from the pressed state.
			Keyboard.Instance.RemoveOnKey(101);
			Mouse.Instance.RemoveOnMove(101);
			CameraManager.Instance.UnregisterCamera("World Map Camera");
			UnityEngine.Object.Destroy(worldMap);

			UIButton worldMapButton = USHUDInterface.Instance.owner.FindWidget("WorldMap") as UIButton;
			if (worldMapButton != null)
			{
				worldMapButton.SetState(UIButton.State.Pressed, false);
			}
		}

		if (!string.IsNullOrEmpty(mSceneName))
		{
			if (mAdditive)
			{
				Application.LoadLevelAdditiveAsync(mSceneName);
			}
			else
			{
				DownloadManager.LoadNewScene(mSceneName);
			}
		}
		else
		{
			// Detaches the player controller so it has no parent when the next intro object is
			// activated.
			if (IntroAngleCamera.playerController != null)
			{
				IntroAngleCamera.playerController.transform.parent = null;
			}
			IntroObjectController.Instance.ActivateNextObject();
			
			// If the new intro object has no AWLoadingScreen, script is null and HandleSceneLoaded
			// simply calls End.
			AWLoadingScreen script = IntroObjectController.Instance.currentObject.GetComponent<AWLoadingScreen>();
			HandleSceneLoaded(script);
		}
	}
	/// <summary>
	/// Walks the children from last to first, destroying those whose name matches and recursing
	/// into the rest. Children of a matched item are not searched separately.
	/// </summary>
	private void RemoveAttachedItems (GameObject avatar, string itemName)
	{
		int count = avatar.transform.GetChildCount();
		for (int i = count - 1; i >= 0; i--)
		{
		  var item = avatar.transform.GetChild(i).gameObject;
		  if (item.name == itemName)
			{
				GameObject.Destroy(item);
			}
			else
			{
				RemoveAttachedItems(item, itemName);
			}
		}
		
	}


	private void HandleSceneLoaded(MonoBehaviour script)
	{
		NotificationService<MonoBehaviour>.RemoveListener("TransitionSceneLoaded", HandleSceneLoaded);

		// Both conditions are needed; otherwise the step ends without waiting for
		// "TransitionComplete".
		if ((script is AWLoadingScreen) && mLoadScript != null)
		{
			NotificationService<object>.AddListener("TransitionComplete", HandleTransitionComplete);
			(script as AWLoadingScreen).Begin(mLoadScript, mAdditive, mUseAlternativeCamera);
		}
		else
		{
			End();
		}
	}
	
	private void HandleTransitionComplete(object obj)
	{
		// Mouse clicking is turned back on before the step ends.
		Mouse.Instance.clickingEnabled = true;
		
		NotificationService<object>.RemoveListener("TransitionComplete", HandleTransitionComplete);

		if (!string.IsNullOrEmpty(mHouseName))
		{
			GameObject yard = GameObject.Find("_Yard_Parent");
			if (yard != null)
			{
				Transform house = yard.transform.FindChild(mHouseName);
				if (house != null)
				{
					Transform spawn = house.FindChild("Spawnpoint");
					if (spawn != null)
					{
						PlayerController.Instance.position = spawn.position;
						PlayerController.Instance.rotation = spawn.rotation;

						SyncMoveNotifier syncMove = PlayerController.Instance.gameObject.GetComponent<SyncMoveNotifier>();
						if (syncMove != null)
						{
							// Pushes the new position out at once when the player has a
							// SyncMoveNotifier.
							syncMove.SendMoveUpdate(true);
						}
					}
				}
			}
		}

		// End runs whether or not the yard, house or spawn point was found.
		End();
	}

}

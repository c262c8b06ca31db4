/*
 * The one MonoBehaviour that drives the singleton managers. Start sets them up in a fixed order,
 * and Update calls each one's OnUpdate once per frame.
 */
using UnityEngine;

public class MarblesMainMonoBehavior : MonoBehaviour
{
    public MarblesMainMonoBehavior() { }
	
	// Use this for initialization
	public void Start()
	{
		// The player manager is started before the camera is aimed and before the game manager's
		// OnStart resets marbles and scores.
		MarblesSingleton<MarblesPlayerManager>.Instance.OnStart();
		
		MarblesSingleton<MarblesCameraManager>.Instance.ApplySmoothFollowCamera(GameObject.Find("_WalkAroundCameraTarget").transform);
		
		MarblesSingleton<MarblesGameManager>.Instance.OnStart();
		
		MarblesSingleton<MarblesArrowManager>.Instance.OnStart();
		MarblesSingleton<MarblesInputManager>.Instance.OnStart();
		MarblesSingleton<MarbleManager>.Instance.OnStart();
	}
	
	// Update is called once per frame
	public void Update()
	{
		// Input comes first so that every manager after it reads this frame's mouse delta.
		MarblesSingleton<MarblesInputManager>.Instance.OnUpdate();
		
		MarblesSingleton<MarblesPlayerManager>.Instance.OnUpdate();
		
		MarblesSingleton<MarblesArrowManager>.Instance.OnUpdate();
		
		MarblesSingleton<MarbleManager>.Instance.OnUpdate();
        
		// The game manager runs last, so its state changes and game-over check see this frame's
		// player and marble updates.
		MarblesSingleton<MarblesGameManager>.Instance.OnUpdate();
	}
}

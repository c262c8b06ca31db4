/*
 * Queue step that unregisters the mini-game camera, destroys the mini-game object if one is found,
 * then ends.
 */
using UnityEngine;

public class CleanupMinigame : QueueableObject
{	
	public CleanupMinigame()
	{
	}

	public override void Begin()
	{
		CameraManager.Instance.UnregisterCamera("_MiniGameCamera");
		
		GameObject minigameObject = MiniGameManager.Instance.FindMiniGameObject();
		if (minigameObject != null)
        {
			GameObject.Destroy(minigameObject);
		}
		
		End();
	}
}

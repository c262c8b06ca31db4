using UnityEngine;

/// <summary>
/// Put on the mini game's object by MiniGameManager.Create: forwards the engine's per-frame calls
/// to the running mini game's state (baseMiniGame).
/// </summary>
public class MiniGameBehaviour : MonoBehaviour
{
	public BaseMiniGame baseMiniGame;

	void FixedUpdate()
	{
		if (baseMiniGame != null)
		{
			baseMiniGame.OnFixedUpdate();
		}
	}

	void Update()
	{
		if (baseMiniGame != null)
		{
			baseMiniGame.OnUpdate();
		}
	}

	void LateUpdate()
	{
		if (baseMiniGame != null)
		{
			baseMiniGame.OnLateUpdate();
		}
	}

	void OnGUI()
	{
		if (baseMiniGame != null)
		{
			baseMiniGame.OnOnGUI();
		}
	}
}

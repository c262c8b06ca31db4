/*
 * Scene script for a task minigame. On Start it blocks player input, moves the player and the
 * current task's NPC to optional start markers, and switches child cameras off and back on; on
 * destruction it undoes these steps and ends the game.
 */
using UnityEngine;

public class TaskMiniGameBehaviour : MiniGameScript
{
	public Transform playerStart;

	public Transform npcStart;

	private void OnDestroy()
	{
		if (MiniGameManager.Instance.isMission)
		{
			MiniGameManager.Instance.ExitGame(null);
		}
		PlayerInstancesManager.Instance.DisableAnimation(false);
		ChatManager.Instance.StartChatNotifications();
		MiniGameManager.Instance.DisableZone(false);
		if (MiniGameManager.Instance.isStandAlone)
		{
			TaskGUI.Instance.HideUI();
		}
		// Calls MiniGameScript's End directly, so this class's End override and its WinGame call
		// do not run here.
		base.End(null);
		PlayerController.ignoreInput = false;
	}

	protected override void Start()
	{
		base.Start();
		PlayerController.ignoreInput = true;
		Camera[] cameras = GetComponentsInChildren<Camera>();
		for (int i = cameras.Length - 1; i >= 0; i--)
		{
			cameras[i].enabled = false;
		}
		if (playerStart != null)
		{
			PlayerController.Instance.transform.position = playerStart.position;
		}
		if (npcStart != null)
		{
			TaskController.Instance.currentPlayerTask.NpcController.transform.position = npcStart.position;
		}
		if (null != base.gameObject)
		{
			Camera[] childCameras = GetComponentsInChildren<Camera>();
			for (int j = childCameras.Length - 1; j >= 0; j--)
			{
				childCameras[j].enabled = true;
			}
		}
	}

	protected override void End(Task pTask)
	{
		// Reports a win to MiniGameManager before the base class ends the game.
		MiniGameManager.Instance.WinGame(null);
		base.End(pTask);
	}

	/// <summary>
	/// Reruns only the base Start, so input is not blocked again and nothing is repositioned.
	/// </summary>
	public void Restart()
	{
		base.Start();
	}
}

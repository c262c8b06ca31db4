/*
 * A button script that quits an active task, or ends a finished one by closing the task chat and
 * starting the reward sequence. When the task asks for it, the player is first teleported back to
 * the task's NPC. That teleport is asynchronous: a listener for PlayerNPCsEvent is registered, the
 * zone's player NPCs are requested, and teleportTask holds the task until OnNPCsLoaded runs. Hover
 * and mouse release switch the cursor faces, and OnUpdate disables the button while the fishing UI
 * is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class USTeleportToNpc : UIScript
{
	/// <summary>
	/// Holds the task between the NPC request and its callback, which receives only the NPC list.
	/// </summary>
	private Task teleportTask;

	public USTeleportToNpc() { }

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		QuitOrStartRewardSequence();
	}

	public override void OnHover(bool isOverWidget)
	{
		base.OnHover(isOverWidget);

		USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();

		if (cursor != null)
		{
			if (isOverWidget)
			{
				cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
			}
			else
			{
				cursor.ResetFaces();
			}
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		// The enabled state is re-applied on every update, so the button follows the fishing UI
		// flag as it changes.
		if (owner != null && owner is UIButton)
		{
			((UIButton)owner).SetState(UIButton.State.Enabled, !FishingGameState.fishingUIActive);
		}
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		// Resets only on release, because OnHover(false) may not fire when the pointer leaves
		// while the button is held.
		if (!isDown)
		{
			// In case where the mouse is released while hovering away, we want to restore mouse graphic.
			USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
			if (cursor != null)
			{
				cursor.ResetFaces();
			}
		}

		base.OnMouseButton(key, pos, isDown);
	}

	public void QuitOrStartRewardSequence()
	{
		// An active task is quit rather than rewarded. Missions quit the player's task. Other
		// tasks quit the current task, and in a minigame the player is then sent back to the
		// viewed task's NPC if that NPC is known.
		if (TaskController.Instance.currentPlayerTask.Status == Task.StatusType.Active)
		{
			if(TaskController.Instance.currentPlayerTask.taskCategory == Task.TaskCategory.Mission)
			{
				TaskController.Instance.QuitTask(TaskController.Instance.currentPlayerTask);
			}
			else
			{
				TaskController.Instance.QuitTask(TaskController.Instance.currentTask);


				if (MiniGameManager.Instance.isInMinigame && TaskController.Instance.viewingTask.NpcController != null
					&& TaskController.Instance.viewingTask.NpcController.currentNpc != null &&
				   NPCManager.Instance.npcMap.ContainsKey(TaskController.Instance.viewingTask.NpcController.currentNpc))
					{

					// The teleport works by setting the static target and simulating a click on a
					// new USTeleport.
					USTeleport.npc = NPCManager.Instance.npcMap[TaskController.Instance.viewingTask.NpcController.currentNpc];
					USTeleport script = new USTeleport();
					script.OnMouseClick(KeyCode.None, Vector2.zero);
				}
			}

			return;
		}

		// The task is no longer active, so player interaction stops and any open task chat is
		// closed before rewards.
		LDScriptManager.Instance.StopPlayerInteraction();

		UIWidget taskChatWindow = UIManager.Instance.root.FindWidget("root uiwidget TaskChatLayout");
		if (taskChatWindow != null)
		{
			RadialMenuManager.Instance.DeactivateCamera(true);
			taskChatWindow.DestroySelf();
		}

		HUDManager.Instance.SetMultiPlayerQuestVisibility(false);

		if (TaskController.Instance.viewingTask.TeleportBackForReward)
		{
			TaskGUI.Instance.HideUI();
			teleportTask = TaskController.Instance.viewingTask;
			// The listener is added before the request, so a reply raised during the call still
			// reaches OnNPCsLoaded.
			NotificationService<List<GSFNPC>>.AddListener("PlayerNPCsEvent", OnNPCsLoaded);
			NPCManager.Instance.GetPlayerNPCs(ZoneManager.Instance.CurrentID, null);
		}
		else
		{
			RewardSequenceManager.Instance.Begin();
		}
	}

	/// <summary>
	/// This variant works on a given task and has no mission or minigame branch. Unlike the
	/// parameterless version, it does not hide the multiplayer quest display.
	/// </summary>
	public void QuitOrStartRewardSequence(Task task)
	{
		if (task.Status == Task.StatusType.Active)
		{
			TaskController.Instance.QuitTask(task);

			return;
		}

		LDScriptManager.Instance.StopPlayerInteraction();

		UIWidget taskChatWindow = UIManager.Instance.root.FindWidget("root uiwidget TaskChatLayout");
		if (taskChatWindow != null)
		{
			RadialMenuManager.Instance.DeactivateCamera(true);
			taskChatWindow.DestroySelf();
		}

		if (task.TeleportBackForReward)
		{
			TaskGUI.Instance.HideUI();
			teleportTask = task;
			NotificationService<List<GSFNPC>>.AddListener("PlayerNPCsEvent", OnNPCsLoaded);
			NPCManager.Instance.GetPlayerNPCs(ZoneManager.Instance.CurrentID, null);
		}
		else
		{
			RewardSequenceManager.Instance.Begin();
		}
	}

	private void OnNPCsLoaded(List<GSFNPC> npcs)
	{
		// The listener is removed first, so later NPC events do not repeat the teleport.
		NotificationService<List<GSFNPC>>.RemoveListener("PlayerNPCsEvent", OnNPCsLoaded);
		GSFNPC targetNPC = null;
		// The lookup uses the stored task's NPCId in the manager's player NPC map. On a miss, the
		// error is logged and rewards still begin.
		if (NPCManager.Instance.playerNpcMap.TryGetValue(teleportTask.NPCId, out targetNPC))
		{
			USTeleport.npc = targetNPC;
			USTeleport script = new USTeleport();
			script.OnMouseClick(KeyCode.None, Vector2.zero);
		}
		else
		{
			Debug.LogError("Failed to find NPC for teleportation");
			RewardSequenceManager.Instance.Begin();
		}
	}
}

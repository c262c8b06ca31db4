/*
 * When clicked while the HUD is in the Task, Microgame or Minigame state, this UI script opens the
 * description window for the current mission, or else for the current building task. Before the
 * window opens, it pauses the player and the minigame. Hovering in those states shows the button
 * cursor faces; otherwise the faces are reset.
 */
using UnityEngine;

class TriggerTaskDiscriptionWindow : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
		base.OnMouseClick(key, pos);

		if (!CanTrigger())
			return;
		
		// If neither a mission nor a building task is set, viewingTask keeps its earlier value,
		// and that value is still shown if it is non-null.
		if (TaskController.Instance.currentMission != null)
        {
			TaskController.Instance.viewingTask = TaskController.Instance.currentMission;
        }
		else if (TaskController.Instance.currentBuildingTask != null)
        {
			TaskController.Instance.viewingTask = TaskController.Instance.currentBuildingTask;
        }
		
		if (TaskController.Instance.viewingTask != null)
		{
			USPausePlayer.PausePlayer();
	        PlayerController.Instance.Update();
	        MiniGameManager.Instance.PauseGame();
                
			TaskWindow.Instance.ShowTaskDescription(TaskController.Instance.viewingTask.Descriptions, TaskController.Instance.viewingTask.TaskTitle,
				TaskController.Instance.viewingTask.TaskObjective, null, null, false);
		}
    }

    public override void OnHover(bool isOverWidget)
    {
		// The cursor script is fetched on every hover call, and the null checks skip the face
		// changes when it is absent.
		USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
    	if(isOverWidget && CanTrigger())
		{
			if(cursor != null)
			{
		        cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
			}
		}
		else
		{
			if(cursor != null)
			{
				cursor.ResetFaces();
			}
		}
	}

	private bool CanTrigger()
	{
		HUDManager.MenuState currentMenu = HUDManager.Instance.GetCurrentMenu();
		return currentMenu == HUDManager.MenuState.Task || 
			currentMenu == HUDManager.MenuState.Microgame || 
			currentMenu == HUDManager.MenuState.Minigame;
	}
}

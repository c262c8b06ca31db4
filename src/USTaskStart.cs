/*
 * Clicking starts the task controller's current task.
 */
using UnityEngine;

public class USTaskStart : UIScript
{
	public USTaskStart() { }

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		TaskController.Instance.StartTask(TaskController.Instance.currentTask);
	}
}

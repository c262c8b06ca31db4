using UnityEngine;

/// <summary>
/// The accept button of an offered task's description: closes the dialog as its close button
/// does, then has the server create the viewed task, which TaskController accepts and starts.
/// </summary>
class USAcceptTask : USCloseTaskDescriptionDialog
{
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		base.OnMouseClick(key, pos);

		TaskController.Instance.CreateTask(TaskController.Instance.viewingTask);
	}
}

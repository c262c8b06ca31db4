using UnityEngine;

/// <summary>
/// Base of the scripts that host a mini-game inside a quest: on Start it follows the player's
/// current task and ends once that task is completed (End runs once; it is also called when the
/// host goes away).
/// </summary>
public class MiniGameScript : MonoBehaviour
{
	protected Task mTask;

	protected virtual void Start()
	{
		Unsubscribe();
		mTask = TaskController.Instance.currentPlayerTask;
		if (mTask != null)
		{
			mTask.OnChangeStatus += OnTaskStatusChanged;
		}
	}

	private void OnTaskStatusChanged(Task pTask)
	{
		if (pTask.Status == Task.StatusType.Completed)
		{
			End(pTask);
		}
	}

	protected virtual void End(Task pTask)
	{
		Unsubscribe();
	}

	private void Unsubscribe()
	{
		if (mTask != null)
		{
			mTask.OnChangeStatus -= OnTaskStatusChanged;
			mTask = null;
		}
	}
}

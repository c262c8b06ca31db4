using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Task step of a mini game task: the items to collect are placed like a collect task's, in the
/// mini game's scene. A restart of the mini game puts every kind back (Respawn); leaving the task
/// removes what was placed (CleanUp).
/// </summary>
public class MinigameTaskAction : CollectItemsTaskAction
{
	public MinigameTaskAction(Task task, TaskFinishCondition finishCondition, List<TaskObjectInfo> items)
		: base(task, finishCondition, items)
	{
	}

	/// <summary>
	/// Places again every copy that is gone.
	/// </summary>
	public void Respawn()
	{
		foreach (TaskObject taskObject in taskObjects)
		{
			FreeCollectedPoints(taskObject);
			SpawnMissing(taskObject);
		}
	}

	public override void CleanUp(Task.TaskCategory category)
	{
		foreach (TaskObject taskObject in taskObjects)
		{
			foreach (GameObject go in taskObject.objects)
			{
				if (go != null)
				{
					ActionObjects.Remove(go);
					Object.Destroy(go);
				}
			}
			taskObject.objects.Clear();
			FreeCollectedPoints(taskObject);
		}
		base.CleanUp(category);
	}
}

using System.Collections.Generic;

/// <summary>
/// Task step "deliver to these targets": the delivery items of each target (TaskObjectInfo from
/// DeliveryTargetsParser) are placed and counted like a collect task's.
/// </summary>
public class DeliveryTaskAction : CollectItemsTaskAction
{
	public DeliveryTaskAction(Task task, TaskFinishCondition finishCondition, List<TaskObjectInfo> targets)
		: base(task, finishCondition, targets)
	{
	}
}

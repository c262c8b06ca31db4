/*
 * Counts down the items a task still needs per item id. Every instance listens for
 * "TaskItemPushed" from construction until CleanUp is called. A push decrements its id's count,
 * and "TaskItemConditionCompleted" is raised when a count is at zero. Counts come from a rule
 * tree, parsed items or a subclass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TaskFinishCondition
{
    public Dictionary<string, int> itemsLeftForType = new Dictionary<string, int>();
    public TaskAction TaskAction;
    public int TimeLimit = 0;

    /// <summary>
    /// An empty dictionary also counts as completed, because All returns true with no entries.
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            //Each item was removed. The count is 0 for each of the types
            return itemsLeftForType.All(currentAction => currentAction.Value == 0);
        }
    }

    /// <summary>
    /// Every other constructor chains here, so each instance registers the listener. CleanUp
    /// removes the same handler.
    /// </summary>
    public TaskFinishCondition()
    {
        NotificationService<TaskPushInfo>.AddListener("TaskItemPushed", ItemPushed);
    }

    public void CleanUp()
    {
        NotificationService<TaskPushInfo>.RemoveListener("TaskItemPushed", ItemPushed);
    }

    /// <summary>
    /// The virtual ParseJson call reaches subclass overrides even from this base constructor.
    /// </summary>
    public TaskFinishCondition(TreeNode pNode):this()
    {
        ParseJson(pNode);
    }

    public TaskFinishCondition(TaskItemsParser items, int timeLimit):this()
    {
        TimeLimit = timeLimit;
        foreach (var lTask in items.Items)
        {
            itemsLeftForType.Add(lTask.Id, lTask.CollectAmount);
        }
    }

    protected virtual void ParseJson(TreeNode pNode)
    {
        List<TreeNode> lRules = pNode.GetChildsByTagName("Rule");

        foreach (var lRule in lRules)
        {
            string lTaskId = lRule.FindChild<string>("ItemId");
            int lAmount = lRule.FindChild<int>("Amount");
            // A repeated ItemId makes Dictionary.Add throw.
            itemsLeftForType.Add(lTaskId, lAmount);
        }

        TreeNode lTimeLimitNode = pNode.FindChild("Time_Limit");

        if (lTimeLimitNode != null)
            TimeLimit = (int) lTimeLimitNode.value;
    }

    private void ItemPushed(TaskPushInfo info)
    {
        // Pushes for another task action or an untracked item id are ignored.
        if (info.taskAction != TaskAction || !itemsLeftForType.ContainsKey(info.pushedItemId))
            return;
        
        var lValue = itemsLeftForType[info.pushedItemId];

        // Each push subtracts one, whatever info.amount says, and the count never goes below zero.
        if (lValue > 0)
            lValue--;
        itemsLeftForType[info.pushedItemId] = lValue;

        // A push on a count that is already zero raises the completion notification again.
        if (lValue <= 0)
        {
            //notify to complete
            NotificationService<TaskPushInfo>.Notify("TaskItemConditionCompleted", info);
        }

    }

}

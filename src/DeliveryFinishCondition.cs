/*
 * Tracks how many items a delivery task still needs per target, and is filled either from parsed
 * delivery targets or from a rule tree. Both constructors run the base constructor, which
 * registers the shared "TaskItemPushed" listener that counts each push down. When built from a
 * tree, the base constructor calls the override of ParseJson below.
 */
using System.Collections.Generic;

public class DeliveryFinishCondition : TaskFinishCondition
{
    public DeliveryFinishCondition(TreeNode pNode) : base(pNode) { }

    /// <summary>
    /// Keys each target by its Id and starts it at the requiredCount of the entry matched by the
    /// target's GSFOid text. Targets with no entry are skipped. A repeated target Id makes
    /// Dictionary.Add throw.
    /// </summary>
    public DeliveryFinishCondition(DeliveryTargetsParser targetParser, Dictionary<string, Task.Counts> itemsOIDAmount, int timeLimit):base()
    {
        TimeLimit = timeLimit;

        foreach (var lTask in targetParser.Targets)
        {
            Task.Counts count = null;
            if (itemsOIDAmount.TryGetValue(lTask.GSFOid.ToString(), out count))
            {
                itemsLeftForType.Add(lTask.Id, count.requiredCount);
            }
        }
    }

    /// <summary>
    /// Runs from the base constructor through the tree constructor, so the base field initializer
    /// has already created itemsLeftForType.
    /// </summary>
    protected override void ParseJson(TreeNode pNode)
    {
        List<TreeNode> lRules = pNode.GetChildsByTagName("Rule");

        foreach (var lRule in lRules)
        {
            string lTargetId = lRule.FindChild<string>("TargetName");
            List<TreeNode> lItems = lRule.GetChildsByTagName("Items");

            foreach (var lItem in lItems)
            {
                foreach (var item in lItem.children)
                {
                    // The tag check ignores case, so "Item" and "ITEM" both count.
                    if (item.tag.ToLower() == "item")
                    {
                        int lAmount = item.FindChild<int>("ItemAmount");
                        // Counts are summed per TargetName. For example, two items of amounts 2
                        // and 3 under target "A" give A = 5.
                        if (!itemsLeftForType.ContainsKey(lTargetId))
                        {
                            itemsLeftForType.Add(lTargetId, 0);
                        }
                        itemsLeftForType[lTargetId] += lAmount; //the target could refer to a several outcommings, and each outcomming is composed of ilmost one item type
                    }
                }
            }
        }

        // TimeLimit keeps its earlier value when the node is absent.
        TreeNode lTimeLimitNode = pNode.FindChild("Time_Limit");

        if (lTimeLimitNode != null)
            TimeLimit = (int)lTimeLimitNode.value;

    }

}

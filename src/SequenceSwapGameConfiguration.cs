/*
 * Reads a microgame configuration node and, for each child tagged "items" in any letter case,
 * builds mItems as generated names "Item0" up to "Item{n-1}". If the count does not parse it
 * counts as 0, which gives an empty list, and a later "items" child replaces an earlier list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequenceSwapGameConfiguration : MicrogameConfiguration
{
    public List<string> mItems;

    public override void Serialize(TreeNode pConfigNode)
    {
        if (pConfigNode != null)
        {
            base.Serialize(pConfigNode);
            #region Graph Configuration
            foreach (TreeNode child in pConfigNode.children)
            {
                if (child.tag.ToLower() == "items")
                {
                    mItems = new List<string>();
                    int itemCount;
                    int.TryParse(child.value.ToString(), out itemCount);
                    for (int i = 0; i < itemCount; i++)
                    {
                        mItems.Add("Item" + i.ToString());
                    }
                }
            }
            #endregion
        }
    }
}

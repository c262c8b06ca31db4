/*
 * Stores per-button screen regions for each button count, read from NumBtnsScenario nodes, and
 * returns them by 1-based button id.
 */
using System.Collections.Generic;
using UnityEngine;

public class USInputBtnCoords : UIScript
{
    public struct Region
    {
        public Vector2 left;
        public Vector2 right;
        public Vector2 top;
        public Vector2 bottom;
    }

    private Dictionary<int, List<Region>> mCoords = new Dictionary<int, List<Region>>();

    public USInputBtnCoords() : base()
    { }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("NumBtnsScenario"))
        {
            // The node's value is the button count and keys the map. A repeated count replaces the
            // earlier list, and the count only sets the list's capacity.
            int numBtns = node.AsInt();
            List<Region> regions = new List<Region>(numBtns);

            if (mCoords.ContainsKey(numBtns))
            {
                mCoords[numBtns] = regions;
            }
            else
            {
                mCoords.Add(numBtns, regions);
            }

            if (node.hasChildren)
            {
                foreach (TreeNode child in node.children)
                {
                    // Each child that has children becomes one Region, in order. Any of Left,
                    // Right, Top or Bottom not given stays at zero.
                    if (child.hasChildren)
                    {
                        Region reg;
                        reg = new Region();

                        foreach (TreeNode subChild in child.children)
                        {
                            if (subChild.TagIs("Left"))
                            {
                                reg.left = subChild.AsVector2();
                            }
                            else if (subChild.TagIs("Right"))
                            {
                                reg.right = subChild.AsVector2();
                            }
                            else if (subChild.TagIs("Top"))
                            {
                                reg.top = subChild.AsVector2();
                            }
                            else if (subChild.TagIs("Bottom"))
                            {
                                reg.bottom = subChild.AsVector2(); ;
                            }
                        }
                        regions.Add(reg);
                    }
                }
            }
        }
    }

    public Region GetCoords(int numBtnsTotal, int btnId)
    {
        List<Region> btnRegions = null;
        // btnId is 1-based: in a 5-button scenario, ids 1 to 5 map to entries 0 to 4. An unknown
        // count or an out-of-range id returns a Region of zero vectors.
        if (mCoords.TryGetValue(numBtnsTotal, out btnRegions) && btnRegions.Count >= btnId && btnId > 0)
        {
            return btnRegions[btnId - 1];
        }

        return default(Region);
    }
}

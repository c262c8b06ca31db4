/*
 * Reads the FreePlayImage tag while a UI tree is serialized and keeps its text in a static field,
 * exposed read-only through freePlayImage.
 */
using UnityEngine;

public class USFreePlaySettings : UIScript
{
    private static string mFreePlayImage = string.Empty;

    public static string freePlayImage
    {
        get
        {
            return mFreePlayImage;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("FreePlayImage"))
        {
            mFreePlayImage = node.AsString();
        }
    }

}

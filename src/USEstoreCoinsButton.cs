/*
 * On click, this button opens the estore through OutsideLinkHandler, passing the localized text
 * read from the SkipLinkText tag, and then asks DownloadManager to unload unused resources.
 */
using UnityEngine;

public class USEstoreCoinsButton : UIScript 
{
    string mSkipText = string.Empty;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        OutsideLinkHandler.OpenEstore(mSkipText, "estorepoints_button");
        DownloadManager.Instance.UnloadUnusedResources();
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("SkipLinkText"))
        {
            mSkipText = Localization.Instance.Get(node.AsString());
        }
    }
}

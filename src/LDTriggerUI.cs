/*
 * When the script starts, loads the layout asset at LayoutPath and passes the loaded TreeNode to
 * UIManager to rebuild the interface.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Trigger UI")]
public class LDTriggerUI : LDScript
{
    public string LayoutPath = string.Empty;

    public override void StartScript()
    {
        DownloadManager.LoadAsset(LayoutPath, OnLayoutLoaded, typeof(TreeNode));
    }

    public override void EndScript()
    {
    }

    private void OnLayoutLoaded(string path, object node, object param)
    {
        // If the loaded object is not a TreeNode, null is passed.
        UIManager.Instance.SerializeFrom(node as TreeNode);
    }
}

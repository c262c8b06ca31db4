/*
 * On click, loads the layout asset named by the "Layout" setting asynchronously, then passes the
 * loaded tree to the UI manager to be built.
 */
using UnityEngine;
public class USShowWindow : UIScript
{
    public string layout = string.Empty;

    public USShowWindow()
		: base()
	{
	}
	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        // With no layout set, the click does nothing beyond the base handler.
        if (string.IsNullOrEmpty(layout))
            return;
		
		DownloadManager.LoadAsset(layout, LayoutLoaded, typeof(TreeNode));
	}
	
	void LayoutLoaded(string path, object treeNode, object param)
	{
		// Runs later, from the download callback; the loaded object is cast to TreeNode before
		// being handed to the UI manager.
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
	}
	
    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
        if (node.TagIs("Layout"))
            layout = node.value.ToString();
    }
}

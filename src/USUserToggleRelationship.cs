using UnityEngine;

/// <summary>
/// Relationship user toggle.
/// 
/// Used on the button that brings up the relationship tracker, this behavior will toggle
/// the relationship panel on or off.
/// </summary>
public class USUserToggleRelationship : UIScript
{
    private string _layout = null;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        UIWidget widget = UIManager.Instance.root.FindWidget("SPTrackerArrow",true);
        if (widget != null)
        {
            widget.visible = false;
        }

        // Load the freeplay relationship panel
        bool inFreeplay = USRelationshipPanel.Instance != null;
        // The layout is loaded once, since after loading the panel instance exists; no layout with
        // no panel calls into a null Instance.
        if (!inFreeplay && !string.IsNullOrEmpty(_layout))
        {
            DownloadManager.LoadAsset(_layout, OnLayoutLoaded, typeof(TreeNode));
            return;
            
        }

        USRelationshipPanel.Instance.TogglePanelVisible();
    }

    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        // Serialize the node onto existing UI.
        UIManager.Instance.SerializeFrom(treenode as TreeNode);

        // A reward popup is stopped so it does not overlap the freshly loaded panel.
        if (RewardSequenceAsyncManager.Instance.popupOpen)
        {
            RewardSequenceAsyncManager.Instance.StopSequence();
        }

        USRelationshipPanel.Instance.TogglePanelVisible();
    }

    /// <summary>
    /// Reads data for this script off a TreeNode.
    /// </summary>
    public override void OnSerializeFrom (TreeNode node)
    {
        if (node.TagIs ("Layout"))
        {
            _layout = node.AsString();
        }
    }   
}

/*
 * Remembers an "Overlay Region" child node during deserialization and, when fired, feeds each of
 * its children into the owning widget's region.
 */
using UnityEngine;

public class USClosetOverlay : GameEvents {
	private TreeNode mTreeNode;
	
	public override void FireEvent(object param) {
		if(mTreeNode == null) return;
		UIWidget widget = owner;
		if (widget != null) {
			foreach(TreeNode child in mTreeNode.children){
				widget.region.SerializeFrom(child);
			}
		}
	}	
	
	public override void OnSerializeFrom(TreeNode node) {
		base.OnSerializeFrom(node);
		
		if(node.hasChildren) {
			foreach(TreeNode child in node.children) {
				// With several matching children, the last one found wins.
				if(child.TagIs("Overlay Region")) {
					mTreeNode = child;
				}
			}
		}	
	}
}

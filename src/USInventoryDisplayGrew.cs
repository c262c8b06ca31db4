/*
 * When fired, enlarges the inventory grid's display capacity by the "Grow By" amount read at load
 * time, then redraws with zero shift.
 */
using UnityEngine;

public class USInventoryDisplayGrew : GameEvents {
	
	private int mGrowBy;
	
	public override void FireEvent (object param){
		USPopulateInventoryGrid.Instance.GrowDisplayCapacity(mGrowBy);
		USPopulateInventoryGrid.Instance.UpdateGrid(0);
	}
	
	public override void OnSerializeFrom(TreeNode node){
		base.OnSerializeFrom(node);
		foreach( TreeNode childNode in node.children ) {
			if (childNode.TagIs( "Grow By" )) {
				mGrowBy = childNode.AsInt();
			}
		}
	}
}

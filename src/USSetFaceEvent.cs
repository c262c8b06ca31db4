/*
 * Sets the face shown by an owning UISubPicture when the event fires. An int parameter picks the
 * selected face if it equals the stored index, otherwise the deselected face. A string parameter
 * is shown as the face directly. The index and both face names come from child nodes during
 * deserialization.
 */
using UnityEngine;
using System;

public class USSetFaceEvent : GameEvents
{
	private int mIndex;
	private string mSelectedFace;
	private string mDeselectedFace;

	public USSetFaceEvent()
	{	
	}
	
	public override void FireEvent(object param)
	{
		// If either face name is unset, an int parameter does nothing.
		if(param is int && owner != null && owner is UISubPicture && mSelectedFace != null && mDeselectedFace != null)
		{	
			if((int)param == mIndex)
				((UISubPicture)owner).SetFace(mSelectedFace, true);
			else	
				((UISubPicture)owner).SetFace(mDeselectedFace, true);
		}
		else if(param is string && owner != null && owner is UISubPicture)
		{
			((UISubPicture)owner).SetFace((string)param, true);
		}
	}
	
	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		
		if (node.children == null)
			return;
		
		// Unknown tags are ignored, and a repeated tag overwrites the earlier value.
		foreach (TreeNode childNode in node.children)
		{
			if(childNode.TagIs("Index"))
			{
				mIndex = childNode.AsInt();
			}
			else if(childNode.TagIs("SelectedFace"))
			{
				mSelectedFace = childNode.AsString();
			}
			else if(childNode.TagIs("DeselectedFace"))
			{
				mDeselectedFace = childNode.AsString();
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button showing one entry of a list of choices; each click moves on to the next entry and
/// tells the scripts of the change (OnValueChange).
/// </summary>

public class UIList : UIButton
{
	protected List<string> mItems = new List<string>();
	protected int mSelected = 0;

	public override bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (mItems.Count > 0 && key == KeyCode.Mouse0)
		{
			mSelected = (mSelected + 1) % mItems.Count;
			text = mItems[mSelected];
			OnValueChange();
		}
		return base.OnMouseClick(key, pos);
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Item"))
		{
			mItems.Add(node.AsString());
			if (mItems.Count == 1) text = mItems[0];
			return true;
		}
		if (node.TagIs("Selected"))
		{
			int i = node.AsInt();
			if (i >= 0 && i < mItems.Count)
			{
				mSelected = i;
				text = mItems[i];
			}
			return true;
		}
		return base.OnSerializeFrom(node);
	}

	public override void OnSerializeTo(TreeNode node)
	{
		base.OnSerializeTo(node);
		foreach (string item in mItems) node.AddChild("Item", item);
		node.AddChild("Selected", mSelected);
	}
}

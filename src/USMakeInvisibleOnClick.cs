/*
 * On click, hides the ancestor or owner whose name equals parentName, which is saved and loaded
 * under the ParentName tag. If no match is found before the root, the root widget is hidden
 * instead.
 */
using UnityEngine;

public class USMakeInvisibleOnClick : UIScript
{
	public string parentName = string.Empty;

	public UIWidget parentFrame
	{
		get
		{
			UIWidget widget = owner;
			do
			{
				if (widget.name == parentName)
				{
					return widget;
				}
				widget = widget.parent;
			}
			while (widget != null && widget.parent != null);
			return widget;
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (parentFrame != null)
		{
			parentFrame.visible = false;
		}
	}

	public override void OnSerializeTo(TreeNode root)
	{
		root.AddChild("ParentName", parentName);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("ParentName"))
		{
			parentName = node.AsString();
		}
	}
}

using UnityEngine;

public class USMakeInvisibleOnClick : UIScript
{
	public string parentName = string.Empty;

	/// <summary>
	/// Returns the nearest widget, starting from the owner, whose name matches parentName. If there
	/// is no match, it returns the root widget, so a click would hide the root.
	/// </summary>
	public UIWidget parentFrame
	{
		get
		{
			UIWidget uIWidget = owner;
			do
			{
				if (uIWidget.name == parentName)
				{
					return uIWidget;
				}
				uIWidget = uIWidget.parent;
			}
			while (uIWidget != null && uIWidget.parent != null);
			return uIWidget;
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

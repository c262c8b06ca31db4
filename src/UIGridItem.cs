using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of a grid, read from the grid's item template. The grid places it by its
/// gridItemSize; it fills its own children, and only while the grid shows it.
/// </summary>

public class UIGridItem : UIWidget
{
	// Size of the cell this item takes in its grid
	public Vector2 _gridItemSize = Vector2.zero;

	// Whether the item has been filled from the full (popped up) template
	public bool isSerialPopup = false;

	public Vector2 gridItemSize
	{
		get { return _gridItemSize; }
		set
		{
			if (_gridItemSize != value)
			{
				_gridItemSize = value;
				if (parent != null) parent.SetDirty();
			}
		}
	}

	/// <summary>
	/// Without a size of its own, the item takes the size its template's region gives it.
	/// </summary>

	protected override void OnInitWithChildren()
	{
		if (_gridItemSize == Vector2.zero)
		{
			Rect r = relativeRect;
			_gridItemSize = new Vector2(r.width, r.height);
		}
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Grid Item Size") || node.TagIs("Size")) { gridItemSize = node.AsVector2(); return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		node.AddChild("Grid Item Size", _gridItemSize);
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (region.visible) FillChildren(this, currentLayer, tex, verts);
	}

	public override void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		if (region.visible) FillChildren(this, currentLayer, font, entries);
	}

	static void FillChildren(UIWidget widget, int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (widget.children == null) return;

		foreach (UIWidget child in widget.children)
		{
			if (child is UIFrame || !child.region.visible) continue;
			child.OnFill(currentLayer, tex, verts);
			if (!(child is UIGridItem)) FillChildren(child, currentLayer, tex, verts);
		}
	}

	static void FillChildren(UIWidget widget, int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		if (widget.children == null) return;

		foreach (UIWidget child in widget.children)
		{
			if (child is UIFrame || !child.region.visible) continue;
			child.OnFill(currentLayer, font, entries);
			if (!(child is UIGridItem)) FillChildren(child, currentLayer, font, entries);
		}
	}
}

/*
 * Draws one solid-coloured quad over the widget's region on the widget's own layer, faded by the
 * region's calculated alpha, and saves its colour as a Color child. Setting the colour marks the
 * layer dirty so it is filled again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain block of colour over the widget's region (item highlights, tooltip backgrounds).
/// </summary>

public class UIHighlight : UIWidget
{
	protected Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; SetDirty(); }
	}

	public override void SetDirty()
	{
		OnDirty(layer, (Texture)null);
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		// Only the untextured pass of its own layer draws, and an empty or inverted rect adds no
		// vertices.
		if (tex != null || currentLayer != layer) return;

		Rect r = region.rect;
		if (r.xMin >= r.xMax || r.yMin >= r.yMax) return;

		UIQueue.Vertex v = new UIQueue.Vertex();
		v.color = mColor;
		// For example, a colour alpha of 0.5 with a region alpha of 0.4 draws at 0.2.
		v.color.a *= region.calculatedAlpha;

		v.pos = new Vector3(r.xMin, r.yMin, 0f);
		verts.Add(v);
		v.pos = new Vector3(r.xMin, r.yMax, 0f);
		verts.Add(v);
		v.pos = new Vector3(r.xMax, r.yMax, 0f);
		verts.Add(v);
		v.pos = new Vector3(r.xMax, r.yMin, 0f);
		verts.Add(v);
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Color")) { color = node.AsColor(); return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		node.AddChild("Color", mColor);
	}
}

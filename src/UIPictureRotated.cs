/*
 * Lets UIPicture fill its vertices, then turns only the ones it added about the centre of the
 * region. The angle is saved as a Rotation child after the base picture's fields. When reading,
 * Rotation is checked before the base tags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picture turned by rotation degrees about the centre of its region.
/// </summary>

public class UIPictureRotated : UIPicture
{
	protected float mRotation = 0f;

	public float rotation
	{
		get { return mRotation; }
		set
		{
			if (mRotation != value)
			{
				mRotation = value;
				SetDirty();
			}
		}
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		// first marks where this picture's vertices begin, so vertices already in the list from
		// earlier widgets are left untouched.
		int first = verts.Count;
		base.OnFill(currentLayer, tex, verts);

		// No turn is applied at an angle of 0, or when the base picture added no vertices.
		if (mRotation == 0f || verts.Count == first) return;

		Rect r = region.rect;
		Vector3 center = new Vector3(r.xMin + r.xMax, r.yMin + r.yMax, 0f) * 0.5f;
		Quaternion quat = Quaternion.AngleAxis(mRotation, Vector3.forward);

		for (int i = first; i < verts.Count; ++i)
		{
			UIQueue.Vertex v = verts[i];
			v.pos = center + (quat * (v.pos - center));
			verts[i] = v;
		}
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Rotation")) { rotation = node.AsFloat(); return true; }
		return base.OnSerializeFrom(node);
	}

	public override void OnSerializeTo(TreeNode node)
	{
		base.OnSerializeTo(node);
		node.AddChild("Rotation", mRotation);
	}
}

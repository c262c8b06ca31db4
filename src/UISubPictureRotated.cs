/*
 * Reuses the base picture's geometry and turns it about the Z axis by rotation degrees, around the
 * region's center plus centerOffset.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISubPictureRotated : UISubPicture
{
	protected float _rotation = 0f;
	public Vector3 centerOffset = Vector3.zero;

	public float rotation
	{
		get
		{
			return _rotation;
		}
		set
		{
			if (_rotation != value)
			{
				SetDirty();
				_rotation = value;
			}
		}
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (mSkin == null || mFace == null) return;
		if (tex == null || tex != mSkin.texture || layer != currentLayer) return;

		// Only vertices appended after this index are rotated, so entries already in the shared
		// list stay where they are.
		int first = verts.Count;
		base.OnFill(currentLayer, tex, verts);
		UIQueue.Vertex v;

		Rect rect = region.rect;

		if (_rotation != 0f)
		{
			Quaternion quat = Quaternion.AngleAxis(_rotation, Vector3.forward);
			Vector3 vCenter = new Vector3(rect.xMax + rect.xMin, rect.yMax + rect.yMin, 0f) * 0.5f;
			vCenter += centerOffset;

			for (int i = first; i < verts.Count; i++)
			{
				v = verts[i];
				// For a 0..100 by 0..50 rect at 90 degrees, the center is (50,25) and the vertex
				// (100,25) becomes (50,75).
				v.pos = vCenter + (quat * (v.pos - vCenter));
				verts[i] = v;
			}
		}
	}
}

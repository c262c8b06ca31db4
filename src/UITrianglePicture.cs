using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picture drawn as a triangle whose apex is the midpoint of the top edge, rotated about the
/// bottom-centre of its rect.
/// </summary>
class UITrianglePicture : UIPicture
{
	/// <summary>
	/// Rotates vertices by 5.5 degrees around the z axis.
	/// </summary>
	public Matrix4x4 mTransformMatrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.Euler(0,0,5.5f), new Vector3(1,1,1));
	
	private UIQueue.Vertex TransformVertex(UIQueue.Vertex v)
	{
		Rect dimensions = region.rect;
		// The pivot is the horizontal centre at yMin, so rotation turns the shape about that
		// point.
		Vector3 pivot = new Vector3(dimensions.xMin + 0.5f*dimensions.width, dimensions.yMin);

		// Translate to pivot
		v.pos -= pivot;

		// Rotate
		v.pos = mTransformMatrix*v.pos;

		// Adjust pivot back
		v.pos += pivot;

		return v;
	}
	
	private void CalculateTriangle (List<UIQueue.Vertex> result, List<UIQueue.Vertex> input)
	{
		// Compute the vector going from 1---+
		//                                 | |
		//                                 | |
		//                                 2-3

		UIQueue.Vertex v1 = input[0];
		UIQueue.Vertex v2 = input[1];

		// Newly computed vertex
		UIQueue.Vertex v12 = new UIQueue.Vertex();
		// The apex position and texture coordinate are the average of the two top corners.
		v12.pos = v1.pos + v2.pos;
		v12.pos.Scale(new Vector3(0.5f, 0.5f, 0.5f));
		v12.tc = v1.tc + v2.tc;
		v12.tc.Scale(new Vector3(0.5f, 0.5f, 0.5f));

		// Output the top vertex twice, followed by the two bottom corners
		result.Add(TransformVertex(v12));
		result.Add(TransformVertex(v12));
		result.Add(TransformVertex(input[2]));
		result.Add(TransformVertex(input[3]));
	}
	
	// Picture will be drawn -- queue the triangles
	public override void OnFill (int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (tex != null && tex == mTexture && currentLayer == layer)
		{
			Rect r = region.rect;

			UIQueue.Vertex v = new UIQueue.Vertex();
			v.color = mColor;
			v.color.a *= region.calculatedAlpha;

			List<UIQueue.Vertex> list = new List<UIQueue.Vertex>();

			if (mTiled)
			{
				// Top-Right corner
				v.pos = new Vector3(r.xMax, r.yMin, 0f);
				// Tiled mode samples only the upper half of the texture: v goes from 0.5 down by
				// height / (half texture height).
				v.tc = new Vector2((r.xMin + region.calculatedWidth) / tex.width, 0.5f);
				list.Add(v);

				// Top-Left corner
				v.pos = new Vector3(r.xMin, r.yMin, 0f);
				v.tc = new Vector2(r.xMin / tex.width, 0.5f);
				list.Add(v);

				// Bottom-Left corner
				v.pos = new Vector3(r.xMin, r.yMax, 0f);
				v.tc = new Vector2(r.xMin / tex.width, 0.5f - region.calculatedHeight / ((tex.height * 0.5f)));
				list.Add(v);

				// Bottom-Right corner
				v.pos = new Vector3(r.xMax, r.yMax, 0f);
				v.tc = new Vector2((r.xMin + region.calculatedWidth) / tex.width, 0.5f - region.calculatedHeight / ((tex.height * 0.5f)));
				list.Add(v);
			}
			else
			{
				// Top-Right corner
				v.pos = new Vector3(r.xMax, r.yMin, 0f);
				v.tc = new Vector2(1f, 1f);
				list.Add(v);

				// Top-Left corner
				v.pos = new Vector3(r.xMin, r.yMin, 0f);
				v.tc = new Vector2(0f, 1f);
				list.Add(v);

				// Bottom-Left corner
				v.pos = new Vector3(r.xMin, r.yMax, 0f);
				v.tc = new Vector2(0f, 0f);
				list.Add(v);

				// Bottom-Right corner
				v.pos = new Vector3(r.xMax, r.yMax, 0f);
				v.tc = new Vector2(1f, 0f);
				list.Add(v);
			}

			// Calculate the triangle for this polygon
			CalculateTriangle(verts, list);
		}
	}
};

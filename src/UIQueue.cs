using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draw queue of one texture on one layer: the widgets fill it with quads (four vertices each),
/// and it is drawn until one of them marks it dirty again.
/// </summary>

public class UIQueue
{
	public struct Vertex
	{
		public Vector3 pos;
		public Vector2 tc;
		public Color color;
	}

	static Material mDefaultMaterial;

	Texture mTexture;
	List<Vertex> mVerts = new List<Vertex>();
	bool mDirty = true;

	public UIQueue(Texture tex)
	{
		mTexture = tex;
	}

	public Texture texture { get { return mTexture; } }

	public List<Vertex> verts { get { return mVerts; } }

	public bool isDirty { get { return mDirty; } }

	public void SetDirty()
	{
		mDirty = true;
	}

	/// <summary>
	/// Refill the vertices if the queue is dirty.
	/// </summary>

	public void Fill(int currentLayer, UILayer.FillTexture fill)
	{
		if (mDirty)
		{
			mDirty = false;
			mVerts.Clear();
			fill(currentLayer, mTexture, mVerts);
		}
	}

	/// <summary>
	/// Draw the queued quads in pixel coordinates, with the given material or the default UI one.
	/// </summary>

	public void Draw(Material mat)
	{
		if (mVerts.Count < 4) return;

		if (mat == null)
		{
			if (mDefaultMaterial == null) mDefaultMaterial = new Material(Shader.Find("UI2DShader"));
			mat = mDefaultMaterial;
		}

		mat.mainTexture = mTexture;
		mat.SetPass(0);

		GL.Begin(GL.QUADS);

		foreach (Vertex v in mVerts)
		{
			GL.Color(v.color);
			GL.TexCoord2(v.tc.x, v.tc.y);
			GL.Vertex3(v.pos.x, v.pos.y, v.pos.z);
		}
		GL.End();
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One draw layer of a frame: a vertex queue per texture and a text queue per font. Queues are
/// created when a widget first marks them dirty and are refilled only while dirty.
/// </summary>

public class UILayer
{
	public delegate void FillTexture(int currentLayer, Texture tex, List<UIQueue.Vertex> verts);
	public delegate void FillLabels(int currentLayer, UIFont font, List<UITextQueue.Entry> entries);
	public delegate void FillShader(int currentLayer, ref Material mat);

	// Untextured quads (selection and cursor highlights) go into a queue of their own
	UIQueue mUntextured;
	Dictionary<Texture, UIQueue> mQueues = new Dictionary<Texture, UIQueue>();
	Dictionary<UIFont, UITextQueue> mTextQueues = new Dictionary<UIFont, UITextQueue>();

	public void SetDirty()
	{
		if (mUntextured != null) mUntextured.SetDirty();
		foreach (UIQueue q in mQueues.Values) q.SetDirty();
		foreach (UITextQueue q in mTextQueues.Values) q.SetDirty();
	}

	/// <summary>
	/// Mark the queue of the given texture as dirty, creating it if needed.
	/// </summary>

	public void SetDirty(Texture tex)
	{
		if (tex == null)
		{
			if (mUntextured == null) mUntextured = new UIQueue(null);
			mUntextured.SetDirty();
			return;
		}

		UIQueue q;

		if (!mQueues.TryGetValue(tex, out q))
		{
			q = new UIQueue(tex);
			mQueues.Add(tex, q);
		}
		q.SetDirty();
	}

	/// <summary>
	/// Mark the text queue of the given font as dirty, creating it if needed.
	/// </summary>

	public void SetDirty(UIFont font)
	{
		if (font == null) return;

		UITextQueue q;

		if (!mTextQueues.TryGetValue(font, out q))
		{
			q = new UITextQueue(font);
			mTextQueues.Add(font, q);
		}
		q.SetDirty();
	}

	/// <summary>
	/// Refill what is dirty, then draw the textured quads, the untextured ones and the text.
	/// </summary>

	public void Draw(int layer, FillTexture fillTexture, FillLabels fillLabels, FillShader fillShader)
	{
		Material mat = null;
		fillShader(layer, ref mat);

		foreach (UIQueue q in mQueues.Values)
		{
			q.Fill(layer, fillTexture);
			q.Draw(mat);
		}

		if (mUntextured != null)
		{
			mUntextured.Fill(layer, fillTexture);
			mUntextured.Draw(mat);
		}

		foreach (UITextQueue q in mTextQueues.Values)
		{
			q.Fill(layer, fillLabels);
			q.Draw();
		}
	}

	/// <summary>
	/// Draw a line in pixel coordinates (used by the widgets' debug outlines).
	/// </summary>

	public static void DrawDebugLine(Vector3 start, Vector3 end, Color color, float width)
	{
		GL.Begin(GL.LINES);
		GL.Color(color);
		GL.Vertex3(start.x, start.y, start.z);
		GL.Vertex3(end.x, end.y, end.z);
		GL.End();
	}
}

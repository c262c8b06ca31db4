/*
 * Draws a RenderTexture as one quad covering the widget's region, tinted by color and faded by the
 * region's effective alpha. Dirtiness is reported per texture through OnDirty.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRenderTexture : UIWidget
{
	protected RenderTexture mTexture;

	protected Color mColor = Color.white;

	public Color color
	{
		get
		{
			return this.mColor;
		}
		set
		{
			this.mColor = value;
			this.SetDirty();
		}
	}

	public RenderTexture texture
	{
		get
		{
			return this.mTexture;
		}
		set
		{
			if (this.mTexture != value)
			{
				// Dirtied before and after the swap so that both the old and the new texture are
				// reported.
				this.SetDirty();
				this.mTexture = value;
				this.SetDirty();
			}
		}
	}

	public override void SetDirty()
	{
		if (this.mTexture != null)
		{
			base.OnDirty(this.mTexture);
		}
	}

	public override void OnTextureChanged(Texture tex)
	{
		if (tex == this.texture)
		{
			this.SetDirty();
		}
		base.OnTextureChanged(tex);
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (tex != null && tex == this.mTexture && currentLayer == base.layer)
		{
			Rect rect = base.region.rect;
			UIQueue.Vertex vertex = new UIQueue.Vertex();
			vertex.color = this.mColor;
			vertex.color.a = vertex.color.a * base.region.calculatedAlpha;
			// Corners go top-left, bottom-left, bottom-right, top-right. The top edge (yMin, since
			// y grows downward) samples v = 1, so the image appears upright.
			vertex.pos = new Vector3(rect.xMin, rect.yMin, 0f);
			vertex.tc = new Vector2(0f, 1f);
			verts.Add(vertex);
			vertex.pos = new Vector3(rect.xMin, rect.yMax, 0f);
			vertex.tc = new Vector2(0f, 0f);
			verts.Add(vertex);
			vertex.pos = new Vector3(rect.xMax, rect.yMax, 0f);
			vertex.tc = new Vector2(1f, 0f);
			verts.Add(vertex);
			vertex.pos = new Vector3(rect.xMax, rect.yMin, 0f);
			vertex.tc = new Vector2(1f, 1f);
			verts.Add(vertex);
			// Marks the texture dirty again after every fill this widget contributes to.
			this.SetDirty();
		}
	}
}

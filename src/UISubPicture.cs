using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets you draw a scaled sub-portion of the specified texture.
/// </summary>

public class UISubPicture : UIWidget
{
	/// <summary>
	/// Each value selects a rotation of the corner order in CalculateTC.
	/// </summary>
	public enum ImageDirection
	{
		Up		= 0,
		Right	= 1,
		Down	= 2,
		Left	= 4,
	};

	protected UISkin mSkin;
	protected UIFace mFace;
	protected int mBorder = 0;
	protected Color mColor = Color.white;
	protected ImageDirection mDir = ImageDirection.Up;
	protected UIRegion mSubRegion = new UIRegion();

	public Texture2D texture { get { return (mSkin != null) ? mSkin.texture : null; } }

	public Color backColor
	{
		get { return mColor; }
		// This always marks the widget dirty, even when the colour is unchanged.
		set { mColor = value; SetDirty(); }
	}

	/// <summary>
	/// Which direction should be considered the 'top' of the image.
	/// </summary>

	public ImageDirection dir
	{
		get
		{
			return mDir;
		}
		set
		{
			if (mDir != value)
			{
				mDir = value;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Face that will be used by this widget.
	/// </summary>

	public UIFace face { get { return mFace; } }

	/// <summary>
	/// Returns the 'sub-region'.
	/// </summary>

	public override UIRegion subRegion { get { return mSubRegion; } }

	/// <summary>
	/// Clear the cached vertices.
	/// </summary>

	public override void SetDirty()
	{
		if (texture != null)
		{
			OnDirty(texture);
		}
	}

	/// <summary>
	/// Skin used by this widget.
	/// </summary>

	public UISkin skin
	{
		get
		{
			return mSkin;
		}
		set
		{
			// Dirty is set before the swap so that the old texture's cache is cleared.
			SetDirty();
			mSkin = value;

			// The current face name is looked up again in the new skin. If no face was set, the
			// face stays null.
			if (mSkin != null && mFace != null)
			{
				mFace = mSkin.GetFace(mFace.name);
				SetDirty();
			}
			else mFace = null;
		}
	}

	/// <summary>
	/// Set both at once, saving some time by doing it in one step instead of two.
	/// </summary>

	public void Set (UISkin newSkin, string newFace)
	{
		// Nothing is done when the skin and the face name are both unchanged.
		if (mSkin != newSkin || mFace == null || mFace.name != newFace)
		{
			SetDirty();
			mSkin = newSkin;

			if (mSkin != null)
			{
				mFace = mSkin.GetFace(newFace);
				SetDirty();
			}
			else mFace = null;
		}
	}

	/// <summary>
	/// Assign a new face to use.
	/// </summary>

	public void SetFace (string face) { SetFace(face, true); }

	public void SetFace (string face, bool setDirty)
	{
		// Falls back to the default skin when none has been assigned yet.
		if (mSkin == null) mSkin = UIManager.Instance.defaultSkin;

		if (mSkin != null)
		{
			// A null or empty name clears the face.
			if (string.IsNullOrEmpty(face))
			{
				if (mFace != null && setDirty) SetDirty();
				mFace = null;
			}
			else if (mFace == null || mFace.name != face)
			{
				mFace = mSkin.GetFace(face);

				if (setDirty)
				{
					SetDirty();
				}
			}
		}
	}

	/// <summary>
	/// Event notification setup to capture when the texture changes.
	/// </summary>

	public override void OnTextureChanged(Texture tex)
	{
		if (tex == texture) SetDirty();
		base.OnTextureChanged(tex);
	}

	/// <summary>
	/// Update functionality.
	/// </summary>

	public override bool OnUpdate(bool dimensionsChanged)
	{
		// See if we need to update the sub-region
		int border = (mFace != null) ? mFace.border : 0;

		// The sub-region is rebuilt only when the face border changes. mBorder keeps the raw
		// value, but the insets use it clamped to 0. For example, a border of 8 insets every side
		// by 8 pixels.
		if (mBorder != border)
		{
			mBorder = border;

			if (border < 0) border = 0;

			mSubRegion.SetLeft(0f, border);
			mSubRegion.SetRight(1f, -border);
			mSubRegion.SetTop(0f, border);
			mSubRegion.SetBottom(1f, -border);
			dimensionsChanged = true;
		}

		if (dimensionsChanged)
		{
			// We always want to update the region reference, if it exists
			mSubRegion.Update(region, true, true);
		}
		return dimensionsChanged;
	}

	/// <summary>
	/// Calculate scaled texture coordinates.
	/// </summary>

	protected List<Vector2> CalculateTC(Rect tempFace)
	{
		// Corners are returned in the order OnFill places them: (min,min), (min,max), (max,max),
		// (max,min). Each direction starts one corner further around.
		List<Vector2> list = new List<Vector2>();

		if (dir == ImageDirection.Up)
		{
			list.Add(new Vector2(tempFace.xMin, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMin));
		}
		else if (dir == ImageDirection.Right)
		{
			list.Add(new Vector2(tempFace.xMin, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMin));
		}
		else if (dir == ImageDirection.Down)
		{
			list.Add(new Vector2(tempFace.xMax, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMax));
		}
		else if (dir == ImageDirection.Left)
		{
			list.Add(new Vector2(tempFace.xMax, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMin));
			list.Add(new Vector2(tempFace.xMin, tempFace.yMax));
			list.Add(new Vector2(tempFace.xMax, tempFace.yMax));
		}
		return list;
	}

	/// <summary>
	/// Append new values to be drawn.
	/// </summary>
	
	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		if (mSkin == null || mFace == null) return;
		// Vertices are emitted only for this skin's texture on this widget's layer.
		if (tex == null || tex != mSkin.texture || layer != currentLayer) return;

		Rect rect = region.rect;

		// Nothing to draw if the region is empty
		if (rect.yMin >= rect.yMax || rect.xMin >= rect.xMax) return;

		// Used to avoid future allocations
		UIQueue.Vertex v = new UIQueue.Vertex();
		v.color = mColor;
		// The tint alpha is scaled by the region's alpha.
		v.color.a *= region.calculatedAlpha;

		// Calculate the accurate UV coordinates
		Vector2 pixelSize = new Vector2(tex.width, tex.height);
		Rect tempFace = face.GetRect(pixelSize);

		// With no border the whole face is drawn as a single quad.
		if (face.border == 0)
		{
			List<Vector2> list = CalculateTC(tempFace);
			// Draw everything as 1 image
			v.tc = list[0];
			v.pos = new Vector3(rect.xMin, rect.yMin, 0f);
			verts.Add(v);

			v.tc = list[1];
			v.pos = new Vector3(rect.xMin, rect.yMax, 0f);
			verts.Add(v);

			v.tc = list[2];
			v.pos = new Vector3(rect.xMax, rect.yMax, 0f);
			verts.Add(v);

			v.tc = list[3];
			v.pos = new Vector3(rect.xMax, rect.yMin, 0f);
			verts.Add(v);
		}
		else
		{
			// Draw the face sliced into nine parts along its border
			float left = face.border;
			// The border is converted from pixels to a texture fraction. For example, 8 pixels on
			// a 256-wide texture gives 0.03125.
			float sideX = left / pixelSize.x;
			float sideY = left / pixelSize.y;

			// Scaled sizes
			float[] x = new float[4];
			float[] y = new float[4];

			// Texture coordinates
			float[] u = new float[4];
			float[] v2 = new float[4];

			// A negative border swaps the inner and outer rows and columns.
			if (left > 0f)
			{
				x[0] = rect.xMin;
				y[0] = rect.yMin;
				u[0] = tempFace.xMin;
				v2[0] = tempFace.yMin;

				x[1] = rect.xMin + left;
				y[1] = rect.yMin + left;
				u[1] = tempFace.xMin + sideX;
				v2[1] = tempFace.yMin - sideY;

				x[2] = rect.xMax - left;
				y[2] = rect.yMax - left;
				u[2] = tempFace.xMax - sideX;
				v2[2] = tempFace.yMax + sideY;

				x[3] = rect.xMax;
				y[3] = rect.yMax;
				u[3] = tempFace.xMax;
				v2[3] = tempFace.yMax;
			}
			else
			{
				x[0] = rect.xMin + left;
				y[0] = rect.yMin + left;
				u[0] = tempFace.xMin + sideX;
				v2[0] = tempFace.yMin - sideY;

				x[1] = rect.xMin;
				y[1] = rect.yMin;
				u[1] = tempFace.xMin;
				v2[1] = tempFace.yMin;

				x[2] = rect.xMax;
				y[2] = rect.yMax;
				u[2] = tempFace.xMax;
				v2[2] = tempFace.yMax;

				x[3] = rect.xMax - left;
				y[3] = rect.yMax - left;
				u[3] = tempFace.xMax - sideX;
				v2[3] = tempFace.yMax + sideY;
			}

			// Three rows
			for (int y0 = 0; y0 < 3; ++y0)
			{
				int y1 = y0 + 1;

				// Three columns
				for (int x0 = 0; x0 < 3; ++x0)
				{
					int x1 = x0 + 1;

					v.tc = new Vector2(u[x0], v2[y0]);
					v.pos = new Vector3(x[x0], y[y0], 0f);
					verts.Add(v);

					v.tc = new Vector2(u[x0], v2[y1]);
					v.pos = new Vector3(x[x0], y[y1], 0f);
					verts.Add(v);

					v.tc = new Vector2(u[x1], v2[y1]);
					v.pos = new Vector3(x[x1], y[y1], 0f);
					verts.Add(v);

					v.tc = new Vector2(u[x1], v2[y0]);
					v.pos = new Vector3(x[x1], y[y0], 0f);
					verts.Add(v);
				}
			}
		}
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Skin")) { skin = UIManager.Instance.GetSkin(node.AsString(), true); return true; }
		if (node.TagIs("Face")) { SetFace(node.AsString(), true); return true; }

		if (node.TagIs("Direction"))
		{
			string s = node.AsString();

			// An unrecognised name leaves dir unchanged, but the tag is still consumed.
			if (StringUtility.Equals(s, "Up")) dir = ImageDirection.Up;
			else if (StringUtility.Equals(s, "Down")) dir = ImageDirection.Down;
			else if (StringUtility.Equals(s, "Left")) dir = ImageDirection.Left;
			else if (StringUtility.Equals(s, "Right")) dir = ImageDirection.Right;
			return true;
		}

		if (node.TagIs("Back Color") || node.TagIs("Color")) { backColor = node.AsColor(); return true; }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		if (skin != null) node.AddChild("Skin", skin.name);
		if (mFace != null) node.AddChild("Face", mFace.name);
		node.AddChild("Back Color", backColor);
		// The enum names written here match the strings the loader compares against.
		node.AddChild("Direction", dir.ToString());
	}

	/// <summary>
	/// Draw a fancy border around the widget.
	/// </summary>

	public override void DebugDraw()
	{
		// This local shadows the region member and is used only for the outline.
		Rect region = new Rect(mRegion.calculatedLeft, mRegion.calculatedTop, mRegion.calculatedWidth, mRegion.calculatedHeight);
		UILayer.DrawDebugLine(new Vector3(region.xMin, region.yMin, 0f), new Vector3(region.xMin, region.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
		UILayer.DrawDebugLine(new Vector3(region.xMin, region.yMax, 0f), new Vector3(region.xMax, region.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
		UILayer.DrawDebugLine(new Vector3(region.xMax, region.yMin, 0f), new Vector3(region.xMax, region.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
		UILayer.DrawDebugLine(new Vector3(region.xMin, region.yMin, 0f), new Vector3(region.xMax, region.yMin, 0f), new Color(1f, 0f, 1f, 1f), 1f);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slider-type widget -- think Scroll View scrollbar.
/// </summary>

public class UISlider : UIWidget
{
	/// <summary>
	/// Ok, let me explain this through a notion. Say you have 2 states: Disabled and Enabled.
	/// You can then say that the widget can be both disabled and enabled, only disabled.
	/// In order to do this, you would addthe Enabled flag. If later you wish to enable
	/// hover functionality, you would add the Highlighted flag. These three states
	/// are:
	///  Disabled = 0000 0000.
	///  Enabled  = 0000 0001.
	///  Hover    = 0000 0011.
	///  
	/// So, you see, Hover includes Enabled, but you can be Enabled alone.
	/// 
	/// Now, some widgets only support 1 or 2 states. For example, maybe you only have
	/// the enabled and disabled states drawn. Then you would add only the Enabled flag.
	/// But as soon as you wanted to use Highlighted, you would add that flag as well.
	/// 
	/// The idea is that it's up to the widget to handle all cases. If the Highlighted
	/// state is absent, you would not draw a different picture but could instead say:
	/// 
	/// if ((mState & State.Highlighted) != 0) { do-something-different; }
	/// 
	/// As with all widgets, you need to override OnUpdateState to get the state.
	/// There is no local variable that you can reference that would tell you this
	/// information, it gets sources from the container, which isn't always the widget.
	/// </summary>

	public enum State
	{
		Enabled		= (1 << 0),
		Highlighted	= (1 << 1),
		Pressed		= (1 << 2),
	};

	/// <summary>
	/// Indexed by state: 0 is Disabled, 1 Enabled, 2 Highlighted, 3 Pressed. SetThumbFace picks
	/// faces by these positions, so the order must stay fixed.
	/// </summary>
	public static readonly string[] suffix = new string[] { ": Disabled", ": Enabled", ": Highlighted", ": Pressed", };

	protected UISkin mSkin;
	protected UIFace mFull;
	protected UIFace mEmpty;
	protected UIFace mKnob;
	protected float mValue = 0f;
	protected Color mColor = Color.white;
	protected string mPrefix = "Slider";
	protected uint mState = (uint)State.Enabled;
	protected float mKnobWidth = -1f;

	public Texture2D texture { get { return (mSkin != null) ? mSkin.texture : null; } }
	public uint state { get { return mState; } }
	/// <summary>
	/// True only when strictly taller than wide, so a square region reports false.
	/// </summary>
	public bool isVertical { get { float w = region.calculatedWidth; float h = region.calculatedHeight; return w < h; } }

	/// <summary>
	/// Value associated with this slider, going from 0 to 1.
	/// </summary>

	public virtual float value
	{
		get
		{
			return mValue;
		}
		set
		{
			float fVal = Mathf.Clamp(value, 0f, 1f);

			if (mValue != fVal)
			{
				mValue = fVal;
				OnValueChange();
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Set the current state, returning 'true' if the state was changed.
	/// </summary>

	public virtual bool SetState (uint state, bool value)
	{
		// Setting ORs the bits in and clearing masks only those bits out. For example, mState 1
		// (Enabled) with SetState(Highlighted|Pressed, true) gives 7, and clearing Pressed
		// afterwards gives 3.
		uint after = value ? mState | state : mState & ~state;

		if (mState != after)
		{
			mState = after;
			SetThumbFace();
			OnStateChange(state, value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Update the slider's thumb face.
	/// </summary>

	private void SetThumbFace ()
	{
		if (mSkin != null)
		{
			if ((mState & (uint)State.Enabled) != 0)
			{
				mKnob = mSkin.GetFace(prefix + suffix[1], false);

				// Later checks overwrite earlier ones, so Pressed wins over Highlighted and
				// Highlighted wins over Enabled.
				if ((mState & (uint)State.Highlighted) != 0) mKnob = mSkin.GetFace(prefix + suffix[2], false);
				if ((mState & (uint)State.Pressed) != 0) mKnob = mSkin.GetFace(prefix + suffix[3], false);
			}
			else
			{
				mKnob = mSkin.GetFace(prefix + suffix[0], false);
			}

			SetDirty();
		}
	}

	/// <summary>
	/// Set the value from a position, such as the mouse cursor.
	/// </summary>

	public void SetValue (Vector2 pos)
	{
		float left = region.calculatedLeft;
		float bottom = region.calculatedBottom;
		float width = region.calculatedWidth;
		float height = region.calculatedHeight;

		// Only a region strictly wider than tall is horizontal. The result goes through the value
		// setter, so positions outside the region pin to 0 or 1. For example, left 100, width 200
		// and pos.x 150 gives 0.25.
		if (width > height) value = (pos.x - left) / width;
		else value = (bottom - pos.y) / height;
	}

	/// <summary>
	/// Skin that will be used for drawing this progress bar.
	/// </summary>

	public UISkin skin
	{
		get
		{
			return mSkin;
		}
		set
		{
			if (mSkin != value)
			{
				// The first SetDirty clears the cache for the old skin's texture, and the one
				// after the swap clears it for the new one.
				SetDirty();
				mSkin = value;

				if (mSkin != null)
				{
					mFull = mSkin.GetFace(mPrefix + ": Full");
					mEmpty = mSkin.GetFace(mPrefix + ": Empty");
					SetThumbFace();
					SetDirty();
				}
			}
		}
	}

	/// <summary>
	/// Prefix used to load all of the faces for this type of widget. Changing this retrieves a new set of faces from the skin.
	/// </summary>

	public string prefix
	{
		get
		{
			return mPrefix;
		}
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;

				if (mSkin != null)
				{
					mFull = mSkin.GetFace(mPrefix + ": Full");
					mEmpty = mSkin.GetFace(mPrefix + ": Empty");
					SetThumbFace();
				}
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Color of the filled portion of the progress bar.
	/// </summary>

	public Color backColor
	{
		get
		{
			return mColor;
		}
		set
		{
			if (mColor != value)
			{
				mColor = value;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Width of the slider knob.
	/// </summary>

	public float knobWidth
	{
		get
		{
			return mKnobWidth;
		}
		set
		{
			if (mKnobWidth != value)
			{
				mKnobWidth = value;
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Clear the cached vertices.
	/// </summary>

	public override void SetDirty ()
	{
		// Without a texture there is nothing queued to invalidate, so this does nothing.
		if (texture != null)
		{
			OnDirty(texture);
		}
	}

	/// <summary>
	/// Event notification setup to capture when the texture changes.
	/// </summary>

	public override void OnTextureChanged (Texture tex)
	{
		// Only a change to this widget's own texture invalidates its geometry.
		if (tex == texture) SetDirty();
		base.OnTextureChanged(tex);
	}

	/// <summary>
	/// Append new values to be drawn.
	/// </summary>

	public override bool OnUpdate (bool dimensionsChanged)
	{
		// Fall back to the default skin if none has been assigned
		if (skin == null) skin = UIManager.Instance.defaultSkin;
		// The slider never reports a change of dimensions.
		return false;
	}

	/// <summary>
	/// Support highlighting the separator.
	/// </summary>

	public override bool OnHover (bool isOverWidget)
	{
		// A disabled slider ignores hover, but the event is still reported as handled.
		if ((mState & ((uint)State.Enabled)) == (uint)State.Enabled)
		{
			SetState((uint)State.Highlighted, isOverWidget);
			base.OnHover(isOverWidget);
		}
		return true;
	}

	/// <summary>
	/// Update the scroll texture if we're being dragged around.
	/// </summary>

	public override bool OnMouseMove (Vector2 pos, Vector2 delta, bool dragging)
	{
		if ((mState & ((uint)State.Enabled)) == (uint)State.Enabled)
		{
			if (dragging) SetValue(pos);
			base.OnMouseMove(pos, delta, dragging);
		}
		return true;
	}

	/// <summary>
	/// Pass focus changes on to the base widget.
	/// </summary>

	public override bool OnFocus (bool hasFocus)
	{
		base.OnFocus(hasFocus);
		return true;
	}

	/// <summary>
	/// Mouse input events.
	/// </summary>

	public override bool OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		// Only the left button acts. A press sets both Highlighted and Pressed. A release inside
		// the region keeps the highlight, and a release outside clears both.
		if ((mState & ((uint)State.Enabled)) == (uint)State.Enabled && key == KeyCode.Mouse0)
		{
			if (isDown)
			{
				SetValue(pos);
				SetState((uint)(State.Highlighted | State.Pressed), true);
			}
			else if (region.Contains(pos))
			{
				SetState((uint)State.Pressed, false);
			}
			else
			{
				SetState((uint)(State.Highlighted | State.Pressed), false);
			}
		}
		return true;
	}

	/// <summary>
	/// Fill the geometry for the slider.
	/// </summary>

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		// Fill is called once per layer and texture, and this widget only emits vertices for its
		// own pair.
		if (layer != currentLayer) return;
		if (texture == null) return;
		if (texture != tex) return;

		UIQueue.Vertex v = new UIQueue.Vertex();
		float xl = region.calculatedLeft;
		float yt = region.calculatedTop;
		float xr = region.calculatedRight;
		float yb = region.calculatedBottom;
		float width = region.calculatedWidth;
		float height = region.calculatedHeight;

		Color solidolor = Color.white;
		// The empty part and the knob are drawn untinted white and take only the alpha from
		// mColor.
		solidolor.a = mColor.a * region.calculatedAlpha;

		Color col = mColor;
		col.a *= region.calculatedAlpha;

		Vector2 pixelSize = new Vector2(tex.width, tex.height);
		// A missing face gives a zero rect, so every texture coordinate for that quad becomes 0.
		Rect rectFull = (mFull != null) ? mFull.GetRect(pixelSize) : new Rect(0f, 0f, 0f, 0f);
		Rect rectEmpty = (mEmpty != null) ? mEmpty.GetRect(pixelSize) : new Rect(0f, 0f, 0f, 0f);
		Rect rectKnob = (mKnob != null) ? mKnob.GetRect(pixelSize) : new Rect(0f, 0f, 0f, 0f);

		if (width > height)
		{
			// The fill is snapped to whole pixels. For example, width 200 and value 0.333 give
			// filled 67 and pctFull 0.335.
			float filled = Mathf.Round(mValue * width);
			float pctFull = filled / width;
			float pctEmpty = 1f - pctFull;

			// Each quad is defined by minx, miny, maxx, maxy
			float fl = xl + filled;
			float fr = xr - (width - filled);
			float ks, ke;

			if (mKnobWidth < 0f)
			{
				// The knob centre travels from half a height in to half a height short of the end,
				// so the knob stays inside the bar. For example, width 200, height 20 and value
				// 0.5 give a buffer of round(90 + 10) = 100.
				float fKnobBuffer = Mathf.Round(mValue * (width - height) + (0.5f * height));
				ks = xl + fKnobBuffer - Mathf.Round(height * 0.5f);
				ke = ks + height;
			}
			else
			{
				float fKnobBuffer = -Mathf.Round(mValue * (width - mKnobWidth) + (0.5f * mKnobWidth));
				ks = xl - fKnobBuffer - Mathf.Round(mKnobWidth * 0.5f);
				ke = ks + mKnobWidth;
			}

			// Texture coordinates for the fill
			float fluvw = rectFull.xMin + (rectFull.xMax - rectFull.xMin) * pctFull;
			// This is the texture coordinate where the empty part starts, so the empty texture is
			// cropped rather than stretched.
			float fruvw = rectEmpty.xMax - (rectEmpty.xMax - rectEmpty.xMin) * pctEmpty;

			// Top-left corner of the filled portion (Faces[0])
			v.color = col;
			// Twelve vertices are emitted as three quads of four corners each: fill, empty, then
			// knob. Consumers rely on this count and order.
			v.pos = new Vector3(xl, yt, 0f);
			v.tc = new Vector2(rectFull.xMin, rectFull.yMin);
			verts.Add(v);

			// Lower-left corner of the filled portion (Faces[0])
			v.pos = new Vector3(xl, yb, 0f);
			v.tc = new Vector2(rectFull.xMin, rectFull.yMax);
			verts.Add(v);

			// Lower-right corner of the filled portion (Faces[0])
			v.pos = new Vector3(fl, yb, 0f);
			v.tc = new Vector2(fluvw, rectFull.yMax);
			verts.Add(v);

			// Upper-right corner of the filled portion (Faces[0])
			v.pos = new Vector3(fl, yt, 0f);
			v.tc = new Vector2(fluvw, rectFull.yMin);
			verts.Add(v);

			// NOTE: We could have done rectEmpty.yMin and yMax up above and saved some computation time here,
			//		 however it's more likely that the widget will be used to represent healthbars, in which
			//		 case the mEmpty face will often be just a colored square, thus no rect setup will be
			//		 needed. The same holds true of the 'thumb' -- the mKnob face.

			// Upper-left corner of the empty portion (Faces[1])
			v.color = solidolor;
			v.pos = new Vector3(fr, yt, 0f);
			v.tc = new Vector2(fruvw, rectEmpty.yMin);
			verts.Add(v);

			// Lower-left corner of the empty portion (Faces[1])
			v.pos = new Vector3(fr, yb, 0f);
			v.tc = new Vector2(fruvw, rectEmpty.yMax);
			verts.Add(v);

			// Lower-right corner of the empty portion (Faces[1])
			v.pos = new Vector3(xr, yb, 0f);
			v.tc = new Vector2(rectEmpty.xMax, rectEmpty.yMax);
			verts.Add(v);

			// Upper-right corner of the empty portion (Faces[1])
			v.pos = new Vector3(xr, yt, 0f);
			v.tc = new Vector2(rectEmpty.xMax, rectEmpty.yMin);
			verts.Add(v);

			// Upper-left corner of the thumb (Faces[2])
			v.pos = new Vector3(ks, yt, 0f);
			v.tc = new Vector2(rectKnob.xMin, rectKnob.yMin);
			verts.Add(v);

			// Lower-left corner of the thumb (Faces[2])
			v.pos = new Vector3(ks, yb, 0f);
			v.tc = new Vector2(rectKnob.xMin, rectKnob.yMax);
			verts.Add(v);

			// Lower-right corner of the thumb (Faces[2])
			v.pos = new Vector3(ke, yb, 0f);
			v.tc = new Vector2(rectKnob.xMax, rectKnob.yMax);
			verts.Add(v);

			// Upper-right corner of the thumb (Faces[2])
			v.pos = new Vector3(ke, yt, 0f);
			v.tc = new Vector2(rectKnob.xMax, rectKnob.yMin);
			verts.Add(v);
		}
		else
		{
			// This will most likely be a player healthbar, so we want the rectangles to
			// fill in from bottom to top. Slightly awkward.

			float filled = Mathf.Round(mValue * height);
			// The vertical bar fills from the bottom edge upwards by the rounded pixel count.
			float pctFull = filled / height;
			float pctEmpty = 1f - pctFull;

			// Each quad is defined by minx, miny, maxx, maxy
			float fb = yb - filled;
			float fe = yt + (height - filled);
			float ks, ke;

			if (mKnobWidth < 0f)
			{
				float fKnobBuffer = Mathf.Round(mValue * (height - width) + (0.5f * width));
				ks = yb - fKnobBuffer - Mathf.Round(width * 0.5f);
				ke = ks + width;
			}
			else
			{
				// Same centring as the horizontal case, but the travel is measured along the
				// height, using the explicit knob width.
				float fKnobBuffer = Mathf.Round(mValue * (height - mKnobWidth) + (0.5f * mKnobWidth));
				ks = yb - fKnobBuffer - Mathf.Round(mKnobWidth * 0.5f);
				ke = ks + mKnobWidth;
			}

			// Texture coordinates for the fill
			float fluvw = rectFull.xMin + (rectFull.xMax - rectFull.xMin) * pctFull;
			float fruvw = rectEmpty.xMax - (rectEmpty.xMax - rectEmpty.xMin) * pctEmpty;

			// Top-left corner of the filled portion (Faces[0])
			v.color = col;
			v.pos = new Vector3(xl, fb, 0f);
			v.tc = new Vector2(fluvw, rectFull.yMin);
			verts.Add(v);

			// Lower-left corner of the filled portion (Faces[0])
			v.pos = new Vector3(xl, yb, 0f);
			v.tc = new Vector2(rectFull.xMin, rectFull.yMin);
			verts.Add(v);

			// Lower-right corner of the filled portion (Faces[0])
			v.pos = new Vector3(xr, yb, 0f);
			v.tc = new Vector2(rectFull.xMin, rectFull.yMax);
			verts.Add(v);

			// Upper-right corner of the filled portion (Faces[0])
			v.pos = new Vector3(xr, fb, 0f);
			v.tc = new Vector2(fluvw, rectFull.yMax);
			verts.Add(v);

			// NOTE: We could have done rectEmpty.yMin and yMax up above and saved some computation time here,
			//		 however it's more likely that the widget will be used to represent healthbars, in which
			//		 case the mEmpty face will often be just a colored square, thus no rect setup will be
			//		 needed. The same holds true of the 'thumb' -- the mKnob face.

			// Upper-left corner of the empty portion (Faces[1])
			v.color = solidolor;
			v.pos = new Vector3(xl, yt, 0f);
			v.tc = new Vector2(rectEmpty.xMax, rectEmpty.yMin);
			verts.Add(v);

			// Lower-left corner of the empty portion (Faces[1])
			v.pos = new Vector3(xl, fe, 0f);
			v.tc = new Vector2(fruvw, rectEmpty.yMin);
			verts.Add(v);

			// Lower-right corner of the empty portion (Faces[1])
			v.pos = new Vector3(xr, fe, 0f);
			v.tc = new Vector2(fruvw, rectEmpty.yMax);
			verts.Add(v);

			// Upper-right corner of the empty portion (Faces[1])
			v.pos = new Vector3(xr, yt, 0f);
			v.tc = new Vector2(rectEmpty.xMax, rectEmpty.yMax);
			verts.Add(v);

			// Upper-left corner of the thumb (Faces[2])
			v.pos = new Vector3(xl, ks, 0f);
			v.tc = new Vector2(rectKnob.xMin, rectKnob.yMin);
			verts.Add(v);

			// Lower-left corner of the thumb (Faces[2])
			v.pos = new Vector3(xl, ke, 0f);
			v.tc = new Vector2(rectKnob.xMin, rectKnob.yMax);
			verts.Add(v);

			// Lower-right corner of the thumb (Faces[2])
			v.pos = new Vector3(xr, ke, 0f);
			v.tc = new Vector2(rectKnob.xMax, rectKnob.yMax);
			verts.Add(v);

			// Upper-right corner of the thumb (Faces[2])
			v.pos = new Vector3(xr, ks, 0f);
			v.tc = new Vector2(rectKnob.xMax, rectKnob.yMin);
			verts.Add(v);
		}
	}

	/// <summary>
	/// Serialization functions.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		// Each recognised tag returns true to mark the node as consumed, and unknown tags return
		// false.
		if (node.TagIs("Skin")) { skin = UIManager.Instance.GetSkin(node.AsString(), true); return true; }
		if (node.TagIs("Prefix")) { prefix = node.AsString(); return true; }
		if (node.TagIs("Value")) { value = node.AsFloat(); return true; }
		if (node.TagIs("Back Color") || node.TagIs("Color")) { backColor = node.AsColor(); return true; }
		if (node.TagIs("Knob Width")) { knobWidth = node.AsFloat(); }
		return false;
	}

	public override void OnSerializeTo(TreeNode node)
	{
		// The skin is stored by name and resolved again through GetSkin when loading.
		if (skin != null) node.AddChild("Skin", skin.name);
		node.AddChild("Prefix", mPrefix);
		node.AddChild("Value", mValue);
		node.AddChild("Back Color", mColor);
		if (mKnobWidth >= 0f) node.AddChild("Knob Width", mKnobWidth);
	}
}

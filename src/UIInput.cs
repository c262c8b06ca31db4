using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single-line text input: a skinned background with an editable label inside it. While it has
/// the focus, typed keys (Input.inputString) and editing keys go to the label.
/// </summary>

public class UIInput : UIWidget
{
	protected UISubPicture mBackground = new UISubPicture();
	protected UIEditableLabel mLabel = new UIEditableLabel();

	// Text shown while nothing has been typed
	protected string mDefaultText = string.Empty;

	public UIInput()
	{
		mBackground.parent = this;
		mLabel.SetParent(this);

		mBackground.SetLayer(0, false);
		mLabel.SetLayer(1, false);
		mLabel.alignment = TextAnchor.MiddleLeft;
	}

	public virtual string text
	{
		get { return mLabel.text; }
		set { mLabel.text = value; }
	}

	/// <summary>
	/// Text the input shows until something else is typed. Setting it also replaces the text.
	/// </summary>

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			text = value;
		}
	}

	public int maxChar
	{
		get { return mLabel.maxChar; }
		set { mLabel.maxChar = value; }
	}

	public Color textColor
	{
		get { return mLabel.textColor; }
		set { mLabel.textColor = value; }
	}

	public Color cursorColor
	{
		get { return mLabel.cursorColor; }
		set { mLabel.cursorColor = value; }
	}

	public Color selectionColor
	{
		get { return mLabel.selectionColor; }
		set { mLabel.selectionColor = value; }
	}

	public float cursorFlashSpeed
	{
		get { return mLabel.cursorFlashSpeed; }
		set { mLabel.cursorFlashSpeed = value; }
	}

	/// <summary>
	/// Whether the text is read without its leading and trailing white space.
	/// </summary>

	public void AllowTrim(bool allow)
	{
		mLabel.AllowTrim(allow);
	}

	public override void SetDirty()
	{
		mBackground.SetDirty();
		mLabel.SetDirty();
	}

	public override void OnLayerChanged()
	{
		mBackground.SetLayer(layer, false);
		mLabel.SetLayer(layer + 1, false);
	}

	public override void OnTextureChanged(Texture tex)
	{
		mBackground.OnTextureChanged(tex);
		base.OnTextureChanged(tex);
	}

	/// <summary>
	/// The label sits inside the background's border and reads the typed keys in its own update.
	/// </summary>

	public override bool OnUpdate(bool dimensionsChanged)
	{
		dimensionsChanged |= mBackground.Update(region, dimensionsChanged);
		mLabel.Update(mBackground.subRegion, dimensionsChanged);
		return false;
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		mBackground.OnFill(currentLayer, tex, verts);
		mLabel.OnFill(currentLayer, tex, verts);
	}

	public override void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		int first = entries.Count;
		mLabel.OnFill(currentLayer, font, entries);

		if (IsMasked())
		{
			for (int i = first; i < entries.Count; ++i)
			{
				UITextQueue.Entry e = entries[i];
				e.text = new string('*', e.text.Length);
				entries[i] = e;
			}
		}
	}

	/// <summary>
	/// Whether the text is drawn as a row of stars.
	/// </summary>

	protected virtual bool IsMasked()
	{
		return false;
	}

	public override bool OnFocus(bool hasFocus)
	{
		mLabel.OnFocus(hasFocus);
		return base.OnFocus(hasFocus);
	}

	public override bool OnKey(KeyCode key, bool isDown)
	{
		mLabel.OnKey(key, isDown);
		base.OnKey(key, isDown);
		return true;
	}

	public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		mLabel.OnMouseButton(key, pos, isDown);
		return base.OnMouseButton(key, pos, isDown);
	}

	public override bool OnDoubleClick(KeyCode key, Vector2 pos)
	{
		mLabel.OnDoubleClick(key, pos);
		return base.OnDoubleClick(key, pos);
	}

	public override bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		mLabel.OnMouseMove(pos, delta, dragging);
		return base.OnMouseMove(pos, delta, dragging);
	}

	/// <summary>
	/// Serialization: skin and face go to the background, "Default Text" and the text settings to
	/// the label.
	/// </summary>

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Default Text")) { defaultText = node.AsString(); return true; }
		if (node.TagIs("Character Limit")) { maxChar = node.AsInt(); return true; }
		if (mBackground.OnSerializeFrom(node)) return true;
		return mLabel.OnSerializeFrom(node);
	}

	public override void OnSerializeTo(TreeNode node)
	{
		mBackground.OnSerializeTo(node);
		mLabel.OnSerializeTo(node);
		if (!string.IsNullOrEmpty(mDefaultText)) node.AddChild("Default Text", mDefaultText);
		node.AddChild("Character Limit", maxChar);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multi-line text input: a skinned background with an editable, word-wrapped text area inside.
/// The text area is edited through the GUI text editor that the UI manager hands the keyboard
/// to while this input has the focus.
/// </summary>

public class UIMultilineInput : UIWidget
{
	protected UISubPicture mBackground = new UISubPicture();
	protected UIEditableArea mArea = new UIEditableArea();

	public UIMultilineInput()
	{
		mBackground.parent = this;
		mArea.parent = this;

		mBackground.SetLayer(0, false);
		mArea.SetLayer(1, false);
		mArea.wordWrap = true;
	}

	public string text
	{
		get { return mArea.text; }
		set { mArea.text = value; }
	}

	public int maxChar
	{
		get { return mArea.maxChar; }
		set { mArea.maxChar = value; }
	}

	public Color textColor
	{
		get { return mArea.textColor; }
		set { mArea.textColor = value; }
	}

	public Color selectionColor
	{
		get { return mArea.selectionColor; }
		set { mArea.selectionColor = value; }
	}

	public Color cursorColor
	{
		get { return mArea.cursorColor; }
		set { mArea.cursorColor = value; }
	}

	/// <summary>
	/// The input and its text area share one keyboard control ID.
	/// </summary>

	protected override void OnInit()
	{
		controlID = UIManager.Instance.nextControlId;
		mArea.controlID = controlID;
	}

	public override void SetDirty()
	{
		mBackground.SetDirty();
		mArea.SetDirty();
	}

	public override void OnLayerChanged()
	{
		mBackground.SetLayer(layer, false);
		mArea.SetLayer(layer + 1, false);
	}

	public override void OnTextureChanged(Texture tex)
	{
		mBackground.OnTextureChanged(tex);
		base.OnTextureChanged(tex);
	}

	public override bool OnUpdate(bool dimensionsChanged)
	{
		dimensionsChanged |= mBackground.Update(region, dimensionsChanged);
		mArea.Update(mBackground.subRegion, dimensionsChanged);
		return false;
	}

	public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
	{
		mBackground.OnFill(currentLayer, tex, verts);
	}

	public override void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
	{
		mArea.OnFill(currentLayer, font, entries);
	}

	public override bool OnFocus(bool hasFocus)
	{
		mArea.OnFocus(hasFocus);
		return base.OnFocus(hasFocus);
	}

	public override bool OnSerializeFrom(TreeNode node)
	{
		if (mBackground.OnSerializeFrom(node)) return true;
		if (mArea.OnSerializeFrom(node)) return true;

		// The text area takes its own settings without claiming them
		return node.TagIs("Character Limit") || node.TagIs("Selection Color") || node.TagIs("Cursor Color") || node.TagIs("Cursor Flash Speed");
	}

	public override void OnSerializeTo(TreeNode node)
	{
		mBackground.OnSerializeTo(node);
		mArea.OnSerializeTo(node);
	}
}

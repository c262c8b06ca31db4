/*
 * Tab-style button whose SetState replaces the whole state word instead of setting or clearing
 * bits. A left press sets every bit except Highlighted and switches to the pressed text color.
 * OnChangeTabState sets every bit except Pressed and switches to the highlight text color. OnFill
 * draws the pressed face, or the enabled face when only Highlighted is set, and draws nothing
 * otherwise.
 */
using UnityEngine;

public class UIButtonTab : UIButton 
{
	private Color mHighlightFontColor;
	private Color mPressedFontColor;

	public UIButtonTab()
        : base()
	{
	}

	/// <summary>
	/// Hover is ignored, so only the state bits decide how the tab looks.
	/// </summary>
	public override bool OnHover(bool isOverWidget)
	{
		return true;
	}
	
	public override bool SetState(uint state, bool value)
	{
		// The value argument only steers the mouse-key reset and what OnStateChange receives. For
		// example, ~Highlighted stores every bit except bit 2, so Enabled and Pressed are both on.
		uint temp = state;

        if (mState != temp)
        {
            // Reset the mouse key ignore flag so that the button
            // doesn't appear 'stuck'
            if ((state & (uint)State.Pressed) != 0)
            {
                if (!value) mIgnoreMouseKey = false;
            }

			mState = temp;
			
			if (mImage.skin == null) mImage.skin = UIManager.Instance.defaultSkin;
            if (mImage.skin != null) mImage.SetDirty();
			OnStateChange(state, value);
			return true;
		}
		return false;
	}
	
	public override bool OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
    {
        bool retVal = false;

		if ((mState & (uint)State.Enabled) == (uint)State.Enabled)
        {
            if (key == KeyCode.Mouse0)
            {
                retVal = true;

				if (isDown)
				{
					textColor = mPressedFontColor;

					// This sets the Pressed bit, so UIButton.OnStateChange raises ButtonPressed
					// when the state actually changes.
					SetState(~(uint)State.Highlighted, true);

					// A zero position skips forwarding to USPlayOnEvent.
					if (pos != Vector2.zero)
					{
						USPlayOnEvent ev = this.GetScript<USPlayOnEvent>();
						if (ev != null)
						{
							ev.OnMouseButton(key, pos, isDown);
						}
					}
				}
			}
		}

		return retVal;
	}
	
	public override void OnFill(int currentLayer, Texture tex, System.Collections.Generic.List<UIQueue.Vertex> verts)
	{
		if (layer == currentLayer && tex == mImage.texture)
		{
			if ((mState & (uint)State.Pressed) != 0)
			{
				mImage.SetFace(prefix + suffix[3]);
				mImage.OnFill(currentLayer, tex, verts);
			}
			else if ((mState & (uint)State.Highlighted) != 0)
			{
				mImage.SetFace(prefix + suffix[1]);
				mImage.OnFill(currentLayer, tex, verts);
			}
		}
	}
	
	public void OnChangeTabState(object obj, System.EventArgs efa)
	{
		textColor = mHighlightFontColor;

        // Pressed is not among the passed bits, so this raises no ButtonReleased.
        SetState(~(uint)State.Pressed, true);
	}
	
	#region Serializer
    /// <summary>
    /// Serialize this node.
    /// </summary>

    public override bool OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Highlight Font Color"))
        {
			mHighlightFontColor = node.AsColor();
            return true;
        }
        else if (node.TagIs("Pressed Font Color"))
        {
			mPressedFontColor = node.AsColor();
            return true;
        }

        return base.OnSerializeFrom(node);        
    }
	
	#endregion
}

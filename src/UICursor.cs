/*
 * Draws a software cursor image at the mouse position on each pre-update and hides the system
 * cursor. If the image lacks a skin or a named face, the system cursor shows instead. Setting hide
 * hides both.
 */
using UnityEngine;

public class UICursor : UIFrame
{
	UISubPicture	mImage;	
	public bool hide;
	public UICursor()
	{
		mImage = this.AddWidget<UISubPicture>("SoftwareCursor");
	}

	public UISubPicture image { get { return mImage; } set { mImage = value; } }

	public override bool OnPreUpdate (bool dimensionsChanged)
	{
		// Just need to check for the condition where it's not defined in the game defs.
		if (hide)
		{
			Cursor.visible = false;
			visible = false;
		}

		else if (mImage.skin != null && mImage.face != null && !string.IsNullOrEmpty(mImage.face.name))
		{
			// Mouse position is divided by resolutionScale to get UI units, so a mouse x of 800 at
			// scale 2 places the cursor at 400.
			region.SetRect(
				Mouse.Instance.position.x / UIManager.Instance.resolutionScale,
				Mouse.Instance.position.y / UIManager.Instance.resolutionScale,
				mImage.face.size.x, mImage.face.size.y);
			Cursor.visible = false;
			visible = true;
		}
		else
		{
			region.SetRect(0f, 0f, 0f, 0f);
			Cursor.visible = true;
			visible = false;
		}
		return dimensionsChanged;
	}
}

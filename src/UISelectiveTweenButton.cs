/*
 * A tween button that belongs to a selective group. A click shows a background highlight beneath
 * it. A click on a sibling hides the highlight again through OnSelectiveClick and informs its
 * USSelectiveTweenPicuture script.
 */
using System;
using UnityEngine;

public sealed class UISelectiveTweenButton : UiTweenButton
{
	public UISubPicture backGroundHighlight;

	private string mBackgroundSkin = "UI/Skins/Main_Texture2.txt";

	private string mBackgroundFace = "Icon SelectedHighlight";

	protected override void OnInit()
	{
		base.OnInit();
		this.backGroundHighlight = base.AddWidget<UISubPicture>("background", false);
		// The skin may load later. Only when foreGroundHighlight exists does the callback set up
		// the highlight: one layer below the button, ignoring events, alpha 0 and hidden.
		UIManager.Instance.GetSkin(this.mBackgroundSkin, true, delegate(UISkin skin)
		{
			if (this.foreGroundHighlight != null)
			{
				this.backGroundHighlight.skin = skin;
				this.backGroundHighlight.SetFace(this.mBackgroundFace, true);
				this.backGroundHighlight.layer = this.layer - 1;
				this.backGroundHighlight.eventHandling = (uint)EventHandling.None;
				this.backGroundHighlight.alpha = 0f;
				this.backGroundHighlight.SetDirty();
				this.backGroundHighlight.visible = false;
			}
		});
	}

	public void OnSelectiveClick(object obj, EventArgs eas)
	{
		this.backGroundHighlight.visible = false;
		this.GetScript<USSelectiveTweenPicuture>().OnSelectiveClick();
	}

	protected override void OnInitWithChildren()
	{
		if (this.foreGroundHighlight != null)
		{
			this.foreGroundHighlight.relativeRect = this.relativeRect;
			this.foreGroundHighlight.alpha = 0f;
			this.foreGroundHighlight.SetDirty();
		}
		// Moves itself to just before the last sibling. With five children, removal leaves four
		// and insertion at 3 makes it fourth of five; as an only child, index -1 clamps to 0.
		this.parent.children.Remove(this);
		int insertIndex = this.parent.children.Count - 1;
		insertIndex = Mathf.Clamp(insertIndex, 0, this.parent.children.Count);
		this.parent.children.Insert(insertIndex, this);
		USSelectiveTweenPicuture uSSelectiveTweenPicuture = new USSelectiveTweenPicuture();
		uSSelectiveTweenPicuture.isPopup = this.mPopup;
		base.AddExistingScript(uSSelectiveTweenPicuture);
		uSSelectiveTweenPicuture.OnInit();
		// UISelectiveGroup subscribes to this script's ClickEvent, so the script must exist before
		// the group wires its buttons.
		base.AddScript<USEventHandler<string>>();
	}

	public void SetAsSelected()
	{
		// Selects in code by hovering, setting the selected state, then faking a left click at the
		// origin so that the highlight shows.
		this.GetScript<USSelectiveTweenPicuture>().OnHover(true);
		this.GetScript<USSelectiveTweenPicuture>().selectiveState = true;
		this.OnMouseClick(KeyCode.Mouse0, Vector2.zero);
	}

	public override bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		this.backGroundHighlight.visible = true;
		return base.OnMouseClick(key, pos);
	}
}

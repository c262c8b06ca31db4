/*
 * Makes sticky buttons under one parent act as a radio group. Pressing one releases every sibling
 * button that has a USOption and reports the owner's name to the parent's USOptionGroup; releasing
 * one presses it again unless another sibling option is pressed, so one option stays selected.
 */
using System.Collections.Generic;

public class USOption : UIScript
{
	public override void OnInit()
	{
		if (owner is UIButton)
		{
			((UIButton)owner).sticky = true;
		}
	}

	public override void OnStateChange(uint state, bool set)
	{
		if (!(owner is UIButton))
		{
			return;
		}
		UIButton button = (UIButton)owner;
		bool pressed = (state & (uint)UIButton.State.Pressed) != 0;
		if (!pressed)
		{
			return;
		}
		List<UIWidget> children = owner.parent.children;
		// button and pressed are already known true here, so this branch is chosen by set alone.
		if (button != null && set && pressed)
		{
			foreach (UIWidget item in children)
			{
				if (item is UIButton && item != owner)
				{
					UIButton sibling = (UIButton)item;
					if (sibling.GetScript<USOption>() != null)
					{
						sibling.SetState(UIButton.State.Pressed, false);
					}
				}
			}
			USOptionGroup script = owner.parent.GetScript<USOptionGroup>();
			if (script != null)
			{
				script.selection = owner.name;
			}
			return;
		}
		foreach (UIWidget child in children)
		{
			if (child is UIButton && child != owner)
			{
				UIButton sibling = (UIButton)child;
				if (sibling.GetScript<USOption>() != null && (sibling.state & (uint)UIButton.State.Pressed) != 0)
				{
					return;
				}
			}
		}
		((UIButton)owner).SetState(UIButton.State.Pressed, true);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		// Selected restores the pressed state from the saved bool.
		if (node.TagIs("Selected"))
		{
			((UIButton)owner).SetState(UIButton.State.Pressed, node.AsBool());
		}
	}
}

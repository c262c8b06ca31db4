using System.Collections.Generic;

public class USOption : UIScript
{
	/// <summary>
	/// Sticky keeps the button's pressed state after a click, so it behaves like a radio option.
	/// </summary>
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
		UIButton uIButton = (UIButton)owner;
		bool flag = (state & 4) != 0;
		if (!flag)
		{
			return;
		}
		// Selecting one option clears every sibling that also has USOption and reports the name to
		// the parent's USOptionGroup.
		List<UIWidget> children = owner.parent.children;
		if (uIButton != null && set && flag)
		{
			foreach (UIWidget item in children)
			{
				if (item is UIButton && item != owner)
				{
					UIButton uIButton2 = (UIButton)item;
					if (uIButton2.GetScript<USOption>() != null)
					{
						uIButton2.SetState(4u, false);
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
		// This runs for a clear: if no other sibling option is still selected, the state is set
		// back on, so the group is never left empty.
		foreach (UIWidget item2 in children)
		{
			if (item2 is UIButton && item2 != owner)
			{
				UIButton uIButton3 = (UIButton)item2;
				if (uIButton3.GetScript<USOption>() != null && (uIButton3.state & 4) != 0)
				{
					return;
				}
			}
		}
		((UIButton)owner).SetState(4u, true);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		if (node.TagIs("Selected"))
		{
			((UIButton)owner).SetState(4u, node.AsBool());
		}
	}
}

using UnityEngine;

/// <summary>
/// Script of the login screen's "I'm New" button: starts the intro for a new player, with the
/// button disabled until ClientManager re-enables it by the name in disableButton.
/// </summary>
public class USLoadIntro : UIScript
{
	/// <summary>
	/// The button disabled while the intro loads; this one unless the layout names another.
	/// </summary>
	public string disableButton = string.Empty;

	public override void OnInit()
	{
		base.OnInit();
		if (string.IsNullOrEmpty(disableButton))
		{
			disableButton = owner.name;
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("DisableButton"))
		{
			disableButton = node.AsString();
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		UIWidget button = owner.parent != null ? owner.parent.FindWidget(disableButton) : null;
		if (button == null)
		{
			button = owner;
		}
		button.eventHandling = (uint)UIWidget.EventHandling.None;

		IntroManager.destroyed = false;
		IntroManager.Instance.LoadIntro(string.Empty, string.Empty);
	}
}

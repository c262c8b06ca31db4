using UnityEngine;

/// <summary>
/// On a click, hides the frame its widget sits in and shows the frame named by its "Frame"
/// setting instead.
/// </summary>

public class USGoToFrame : USFrameAwareScript
{
	protected string mFrameName;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (string.IsNullOrEmpty(mFrameName) || UIManager.Instance == null) return;

		UIWidget target = UIManager.Instance.root.FindWidget(mFrameName);
		if (target == null)
		{
			Debug.LogError("USGoToFrame: frame '" + mFrameName + "' not found");
			return;
		}

		UIWidget frame = parentFrame;
		if (frame != null && frame != target) frame.visible = false;

		target.visible = true;
		target.BringToFront();
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Frame")) mFrameName = node.AsString();
	}

	public override void OnSerializeTo(TreeNode root)
	{
		if (!string.IsNullOrEmpty(mFrameName)) root.AddChild("Frame", mFrameName);
	}
}

/// <summary>
/// Emote button whose emote name comes from an EmoteName tag. A click resets the cursor faces and
/// plays the emote on the local player as a click by that player, which blocks movement until the
/// emote ends. Hovering swaps the cursor faces.
/// </summary>
public class USPlayEmote : UIScript
{
	public string emoteName = string.Empty;

	public override void OnMouseClick(UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
	{
		USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if (script != null)
		{
			script.ResetFaces();
		}
		PlayerController.Instance.GetComponent<EmoteController>().DoEmote(emoteName, true, -1L);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("EmoteName"))
		{
			emoteName = node.AsString();
		}
		else
		{
			base.OnSerializeFrom(node);
		}
	}

	public override void OnHover(bool isOverWidget)
	{
		base.OnHover(isOverWidget);
		USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
		if (script != null)
		{
			if (isOverWidget)
			{
				script.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
			}
			else
			{
				script.ResetFaces();
			}
		}
	}
}

/*
 * Holds sequence-matching settings; Serialize reads card count and skin file from child tags,
 * matched case-insensitively.
 */
using System;

public class SequenceMatchGameConfiguration : MicrogameConfiguration
{
	public string skin;

	public int numCards = 6;

	public override void Serialize(TreeNode pConfigNode)
	{
		if (pConfigNode == null)
		{
			return;
		}
		base.Serialize(pConfigNode);
		foreach (TreeNode child in pConfigNode.children)
		{
			if (child.tag.ToLower() == "number_cards")
			{
				// Unparsable text sets numCards to 0, which the game clamps to 6.
				int.TryParse(child.value.ToString(), out numCards);
			}
			if (child.tag.ToLower() == "skin_txt_file")
			{
				skin = child.value.ToString();
			}
		}
	}
}

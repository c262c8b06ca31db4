/*
 * Reads a puzzle's configuration: after base parsing it takes GameClassName, comparing the tag
 * case-insensitively, and keeps the whole node so the puzzle class can read its own tags; a null
 * node changes nothing.
 */
using System;

public class PuzzleGameConfiguration : MicrogameConfiguration 
{
	public string	mGameClassName 		= String.Empty;
	
	public TreeNode	mConfigNode			= null;

	public override void Serialize(TreeNode pConfigNode)
	{		
		if(pConfigNode != null)
		{
			base.Serialize(pConfigNode);

			foreach(TreeNode it in pConfigNode.children)
			{
                if (it.tag.ToLower() == "GameClassName".ToLower())
				{
                    mGameClassName 	= it.value.ToString();
					continue;
				}	
			}

			mConfigNode = pConfigNode;
		}
	}
}

/*
 * Reads the gesture direction name from the Direction child, after the base fields.
 */
using UnityEngine;

public class GestureGameConfiguration : MicrogameConfiguration
{
	public string direction;

	public override void Serialize( TreeNode pConfigNode)
	{
		if (pConfigNode == null) return;

		base.Serialize( pConfigNode );
		direction = Utils.FindChild< string >( pConfigNode, "Direction" );
	}
}

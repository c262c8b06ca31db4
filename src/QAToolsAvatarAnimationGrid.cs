/*
 * Dynamic grid whose overrides only defer to the base class; PopulateGrid adds nothing.
 */
using UnityEngine;

public class QAToolsAvatarAnimationGrid : USPopulateDynamicGrid
{
	public override void OnInit ()
	{
		base.OnInit();
	}

	public override void OnDestroy ()
	{
		base.OnDestroy();
	}

    protected override void PopulateGrid()
    {
    }

	public override void OnSerializeFrom (TreeNode node)
	{
		base.OnSerializeFrom (node);
	}
}
